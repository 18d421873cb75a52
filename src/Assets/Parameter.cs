using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Parameter of a component. The back-reference is cleared by Component.Pack while the
    /// component is serialized and restored by Component.Unpack.
    /// </summary>
    [ProtoContract(Name = @"Parameter")]
    internal class Parameter : Asset
    {
        [ProtoMember(1, Name = @"Component", AsReference = true)]
        internal Component m_Component;

        internal Parameter() { }

        /// <summary>
        /// Attaches itself to the component.
        /// </summary>
        public Parameter(Component component)
        {
            m_Component = component;
            component.Add(this);
        }

        public Parameter(Parameter original, Component component)
            : this(component)
        {
        }

        #region Properties

        public Component Component { get { return m_Component; } }

        #endregion
    }

    /// <summary>
    /// Value that a Reference gives one parameter of its target tree.
    /// </summary>
    [ProtoContract(Name = @"ParameterValue")]
    internal class ParameterValue
    {
        [ProtoMember(1, Name = @"Parameter", AsReference = true)]
        internal Parameter m_Parameter;

        internal ParameterValue() { }

        public ParameterValue(Parameter parameter)
        {
            m_Parameter = parameter;
        }

        public Parameter Parameter { get { return m_Parameter; } }
    }
}
