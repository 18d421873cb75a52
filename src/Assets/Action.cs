/*
 * Defines a leaf tree component that carries a name, one string parameter and one float parameter,
 * stored by protobuf-net under field numbers 1 to 3 of its own contract. Each setter returns early
 * on an equal value, and otherwise stores the value and raises IsDirty; only Name goes through
 * Library.CleanName. The copying constructor lets the base constructor attach the copy to the
 * destination tree and clone its parameters, then copies the three fields.
 */
using ProtoBuf;

namespace Behave.Assets
{
    [ProtoContract(Name = @"Action")]
    internal class Action : Component
    {
        [ProtoMember(1, Name = @"Name")]
        internal string m_Name = @"NewAction";

        [ProtoMember(2, Name = @"StringParameter")]
        internal string m_StringParameter = string.Empty;

        [ProtoMember(3, Name = @"FloatParameter")]
        internal float m_FloatParameter = 0.0f;

        internal Action() { }

        public Action(Tree tree)
            : base(tree)
        {
        }

        public Action(Action original, Tree tree)
            : base(original, tree)
        {
            m_Name = original.m_Name;
            m_StringParameter = original.m_StringParameter;
            m_FloatParameter = original.m_FloatParameter;
        }

        #region Properties

        public string Name
        {
            get { return m_Name; }
            set
            {
                // The check compares the raw value, so a value that CleanName turns into the
                // current name still rewrites m_Name and marks the asset dirty.
                if (m_Name == value) { return; }
                m_Name = Library.CleanName(value);
                IsDirty = true;
            }
        }

        public string StringParameter
        {
            get { return m_StringParameter; }
            set
            {
                if (m_StringParameter == value) { return; }
                m_StringParameter = value;
                IsDirty = true;
            }
        }

        public float FloatParameter
        {
            get { return m_FloatParameter; }
            set
            {
                // Float equality never holds for NaN, so assigning NaN marks the asset dirty every
                // time.
                if (m_FloatParameter == value) { return; }
                m_FloatParameter = value;
                IsDirty = true;
            }
        }

        public override string Description
        {
            get { return "When Actions are ticked, their tick method or property get will be called on the IAgent given in the Tick call to the tree. If none is define, the default Tick method defined in IAgent is used and if a forward is set up then that is used in stead. The Action id and its parameters will be given in this call (if applicable) and whatever value is returned from the tick method, will be returned from the Actor node.\n\nThe name of the Action can be resolved by casting the id from Tree.ActiveID to BL(YourLibraryName).Actions."; }
        }
        #endregion
    }
}
