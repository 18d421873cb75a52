/*
 * Holds a named blueprint with a base class name and a list of trees that accept it, serialized by
 * protobuf-net with the trees stored by reference. Add and Remove keep the list free of duplicates
 * and raise IsDirty only when they change it.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

namespace Behave.Assets
{
    [ProtoContract(Name = @"AgentBlueprint")]
    internal class AgentBlueprint : Asset
    {
        [ProtoMember(1, Name = @"Name")]
        internal string m_Name;

        [ProtoMember(2, Name = @"BaseClass")]
        internal string m_BaseClass;

        /// <summary>
        /// List of trees accepting this blueprint
        /// </summary>
        [ProtoMember(3, Name = @"SupportedTrees", AsReference = true)]
        internal List<Tree> m_SupportedTrees = new List<Tree>();

        internal AgentBlueprint() { }

        public AgentBlueprint(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// Copies the base class and the supported trees under a new name, then registers the copy
        /// with the library as the last step.
        /// </summary>
        public AgentBlueprint(string name, AgentBlueprint original, Library library)
        {
            m_Name = name;
            m_BaseClass = original.BaseClass;
            // The Tree objects are shared but the list is new, so a later Add or Remove on either
            // blueprint leaves the other's list as it was.
            m_SupportedTrees.AddRange(original.SupportedTrees);
            library.Add(this);
        }

        #region Properties

        public string Name
        {
            get { return m_Name; }
            set
            {
                if (m_Name == value) { return; }
                m_Name = Library.CleanName(value);
                IsDirty = true;
            }
        }

        public string BaseClass
        {
            get { return m_BaseClass; }
            set
            {
                if (m_BaseClass == value) { return; }
                m_BaseClass = value;
                IsDirty = true;
            }
        }

        public override string ToString()
        {
            return m_Name;
        }

        #endregion

        #region Children

        public ReadOnlyCollection<Tree> SupportedTrees { get { return m_SupportedTrees.AsReadOnly(); } }

        public Tree Add(Tree tree)
        {
            // Adding a tree that is already present returns it unchanged and does not mark the
            // blueprint dirty.
            if (m_SupportedTrees.Contains(tree)) { return tree; }
            m_SupportedTrees.Add(tree);
            IsDirty = true;
            return tree;
        }

        public bool Remove(Tree tree)
        {
            if (m_SupportedTrees.Contains(tree) == false) { return false; }
            m_SupportedTrees.Remove(tree);
            IsDirty = true;
            return true;
        }

        #endregion
    }
}
