using ProtoBuf;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Behave.Assets
{
    /// <summary>
    /// Component that runs another tree, with a value for each parameter of the target's
    /// components.
    /// </summary>
    [ProtoContract(Name = @"Reference")]
    internal class Reference : Component
    {
        [ProtoMember(1, Name = @"Target", AsReference = true)]
        internal Tree m_Target;

        [ProtoMember(2, Name = @"ParameterValues", AsReference = true)]
        internal List<ParameterValue> m_ParameterValues = new List<ParameterValue>();

        internal Reference() { }

        /// <summary>
        /// Stands in tree and targets target.
        /// </summary>
        public Reference(Tree target, Tree tree)
            : base(tree)
        {
            m_Target = target;
            EvaluateParameters();
        }

        public Reference(Reference original, Tree tree)
            : base(original, tree)
        {
            m_Target = original.m_Target;
            EvaluateParameters();
        }

        #region Properties

        public Tree Target { get { return m_Target; } }

        public override string Description
        {
            get { return "When References are ticked, they tick the tree they target with the agent given in the Tick call, passing on their parameter values, and return what that tree returns."; }
        }

        #endregion

        #region Children

        public ReadOnlyCollection<ParameterValue> ParameterValues { get { return m_ParameterValues.AsReadOnly(); } }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps exactly one value for each parameter of the target's components: values whose
        /// parameter is gone are dropped and new parameters get one.
        /// </summary>
        public void EvaluateParameters()
        {
            List<Parameter> parameters = new List<Parameter>();
            foreach (Component component in m_Target.Components) { parameters.AddRange(component.Parameters); }

            bool changed = m_ParameterValues.RemoveAll(value => parameters.Contains(value.Parameter) == false) > 0;
            foreach (Parameter parameter in parameters)
            {
                if (m_ParameterValues.Exists(value => value.Parameter == parameter)) { continue; }
                m_ParameterValues.Add(new ParameterValue(parameter));
                changed = true;
            }

            if (changed) { IsDirty = true; }
        }

        #endregion
    }
}
