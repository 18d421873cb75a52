using ProtoBuf;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Behave.Assets
{
    /// <summary>
    /// Component with child components, each joined by an output connection.
    /// </summary>
    [ProtoContract(Name = @"OutputComponent")]
    [ProtoInclude(101, typeof(Sequence))]
    [ProtoInclude(102, typeof(Selector))]
    [ProtoInclude(103, typeof(PrioritySelector))]
    [ProtoInclude(104, typeof(Parallel))]
    [ProtoInclude(105, typeof(DecoratorComponent))]
    internal abstract class OutputComponent : Component
    {
        [ProtoMember(1, Name = @"Output", AsReference = true)]
        internal List<Connection> m_Output = new List<Connection>();

        internal OutputComponent() { }

        public OutputComponent(Tree tree)
            : base(tree)
        {
        }

        /// <summary>
        /// Copies each child into the given tree and joins it to this copy as in the original.
        /// </summary>
        public OutputComponent(OutputComponent original, Tree tree)
            : base(original, tree)
        {
            foreach (Connection connection in original.Output)
            {
                new Connection(this, Copy(connection.To, tree));
            }
        }

        #region Children

        public ReadOnlyCollection<Connection> Output { get { return m_Output.AsReadOnly(); } }

        public Connection AddOutput(Connection connection)
        {
            // Adding a connection twice is a no-op and does not mark the component dirty.
            if (m_Output.Contains(connection)) { return connection; }
            m_Output.Add(connection);
            IsDirty = true;
            return connection;
        }

        public bool RemoveOutput(Connection connection)
        {
            // Returns false without marking dirty when the connection is absent.
            if (m_Output.Contains(connection) == false) { return false; }
            m_Output.Remove(connection);
            IsDirty = true;
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes every descendant, through the outputs and a decorator's control, from the tree.
        /// </summary>
        public void PurgeSubTree()
        {
            List<Connection> children = new List<Connection>(m_Output);
            DecoratorComponent dc = this as DecoratorComponent;
            if (dc != null && dc.Control != null) { children.Add(dc.Control); }

            foreach (Connection connection in children)
            {
                m_Tree.Remove(connection.To);
                OutputComponent oc = connection.To as OutputComponent;
                if (oc != null) { oc.PurgeSubTree(); }
            }
        }

        #endregion
    }

    /// <summary>
    /// Output component that also has a control child.
    /// </summary>
    [ProtoContract(Name = @"DecoratorComponent")]
    [ProtoInclude(101, typeof(Decorator))]
    [ProtoInclude(102, typeof(Repeater))]
    [ProtoInclude(103, typeof(Interrupter))]
    internal abstract class DecoratorComponent : OutputComponent
    {
        [ProtoMember(1, Name = @"Control", AsReference = true)]
        internal Connection m_Control;

        internal DecoratorComponent() { }

        public DecoratorComponent(Tree tree)
            : base(tree)
        {
        }

        /// <summary>
        /// Also copies the control child, which Component.Delete may have left empty.
        /// </summary>
        public DecoratorComponent(DecoratorComponent original, Tree tree)
            : base(original, tree)
        {
            if (original.Control != null && original.Control.To != null)
            {
                new Connection(this, Copy(original.Control.To, tree), true);
            }
        }

        #region Properties

        public Connection Control
        {
            get { return m_Control; }
            set
            {
                if (m_Control == value) { return; }
                m_Control = value;
                IsDirty = true;
            }
        }

        #endregion
    }
}
