/*
 * Holds a tree's name, its component list and the base connection to its root, along with
 * selection fields that have no ProtoMember and so start empty after loading. Add and Remove
 * ignore duplicate or absent components and, like the setters, mark the tree dirty only on change.
 * EvaluateParameters walks every tree of the owning library to refresh the References that target
 * this one.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Behave.Assets
{
    /// <summary>
    /// Behaviour tree of a library: its components and the base connection to its root. The
    /// selections are editor state and never serialized.
    /// </summary>
    [ProtoContract(Name = @"Tree")]
    internal class Tree : Asset
    {
        [ProtoMember(1, Name = @"Library", AsReference = true)]
        internal Library m_Library;

        [ProtoMember(2, Name = @"Name")]
        internal string m_Name;

        [ProtoMember(3, Name = @"Components", AsReference = true)]
        internal List<Component> m_Components = new List<Component>();

        [ProtoMember(4, Name = @"BaseConnection", AsReference = true)]
        internal Connection m_BaseConnection;

        /// <summary>
        /// Editor selection with no ProtoMember attribute, so a freshly loaded tree has nothing
        /// selected.
        /// </summary>
        private Component m_SelectedComponent;
        private Parameter m_SelectedParameter;

        internal Tree() { }

        /// <summary>
        /// Does not add itself to the library.
        /// </summary>
        public Tree(string name, Library library)
        {
            // Unlike the Name setter, the constructor stores the name without cleaning it and does
            // not mark the tree dirty.
            m_Name = name;
            m_Library = library;
        }

        #region Properties

        public Library Library { get { return m_Library; } }

        public string Name
        {
            get { return m_Name; }
            set
            {
                // The check compares the raw value before cleaning: setting "Move To!" on a tree
                // named "MoveTo" passes it, cleans the value back to "MoveTo", and marks the tree
                // dirty anyway.
                if (m_Name == value) { return; }
                m_Name = Library.CleanName(value);
                IsDirty = true;
            }
        }

        public Connection BaseConnection
        {
            get { return m_BaseConnection; }
            set
            {
                if (m_BaseConnection == value) { return; }
                m_BaseConnection = value;
                IsDirty = true;
            }
        }

        public Component SelectedComponent { get { return m_SelectedComponent; } set { m_SelectedComponent = value; } }

        public Parameter SelectedParameter { get { return m_SelectedParameter; } set { m_SelectedParameter = value; } }

        public override string ToString()
        {
            return m_Name;
        }

        #endregion

        #region Children

        public ReadOnlyCollection<Component> Components { get { return m_Components.AsReadOnly(); } }

        public Component Add(Component component)
        {
            if (m_Components.Contains(component)) { return component; }
            m_Components.Add(component);
            IsDirty = true;
            return component;
        }

        public bool Remove(Component component)
        {
            if (m_Components.Contains(component) == false) { return false; }
            m_Components.Remove(component);
            IsDirty = true;
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the list index, or -1 when the component is absent, so IDs shift after an
        /// earlier component is removed.
        /// </summary>
        public int ComponentID(Component component)
        {
            return m_Components.IndexOf(component);
        }

        /// <summary>
        /// Every Reference in the library that targets this tree re-evaluates its parameters.
        /// </summary>
        public void EvaluateParameters()
        {
            // Needs m_Library set. This tree is visited too, and trees not added to the library
            // are skipped, since the constructor does not add itself.
            foreach (Tree tree in m_Library.Trees)
            {
                foreach (Component component in tree.Components)
                {
                    Reference reference = component as Reference;
                    if (reference != null && reference.Target == this) { reference.EvaluateParameters(); }
                }
            }
        }

        #endregion
    }
}
