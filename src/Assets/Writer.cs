using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Leaf component serialized as subtype 104 of Component.
    /// </summary>
    [ProtoContract(Name = @"Writer")]
    internal class Writer : Component
    {
        /// <summary>
        /// Needed by the serializer, which creates the object before reading its members.
        /// </summary>
        internal Writer() { }

        public Writer(Tree tree)
            : base(tree)
        {
        }

        /// <summary>
        /// Only what the Component base constructor copies is carried over.
        /// </summary>
        public Writer(Writer original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Writers are ticked, they write to the IAgent given in the Tick call and return Success."; }
        }

        #endregion
    }
}
