using ProtoBuf;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Behave.Assets
{
    /// <summary>
    /// Root asset: the trees, collections and agent blueprints of one behaviour library.
    /// </summary>
    [ProtoContract(Name = @"Library")]
    internal class Library : Asset
    {
        [ProtoMember(1, Name = @"Trees", AsReference = true)]
        internal List<Tree> m_Trees = new List<Tree>();

        [ProtoMember(2, Name = @"Collections", AsReference = true)]
        internal List<Collection> m_Collections = new List<Collection>();

        [ProtoMember(3, Name = @"AgentBlueprints", AsReference = true)]
        internal List<AgentBlueprint> m_AgentBlueprints = new List<AgentBlueprint>();

        #region Properties

        /// <summary>
        /// "NewTree", else "NewTree1", "NewTree2", ... the first name that no tree has.
        /// </summary>
        public string UniqueTreeName
        {
            get
            {
                string name = "NewTree";
                for (int i = 1; m_Trees.Exists(tree => tree.Name == name); i++) { name = "NewTree" + i; }
                return name;
            }
        }

        #endregion

        #region Children

        public ReadOnlyCollection<Tree> Trees { get { return m_Trees.AsReadOnly(); } }

        public ReadOnlyCollection<Collection> Collections { get { return m_Collections.AsReadOnly(); } }

        public ReadOnlyCollection<AgentBlueprint> AgentBlueprints { get { return m_AgentBlueprints.AsReadOnly(); } }

        public Tree Add(Tree tree)
        {
            return Add(m_Trees, tree);
        }

        public Collection Add(Collection collection)
        {
            collection.m_Library = this;
            return Add(m_Collections, collection);
        }

        public AgentBlueprint Add(AgentBlueprint agentBlueprint)
        {
            return Add(m_AgentBlueprints, agentBlueprint);
        }

        /// <summary>
        /// Adding a child twice is a no-op and does not mark the library dirty.
        /// </summary>
        private T Add<T>(List<T> children, T child)
        {
            if (children.Contains(child)) { return child; }
            children.Add(child);
            IsDirty = true;
            return child;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps only letters, digits and underscores, since names become identifiers such as
        /// BL(YourLibraryName).Actions.
        /// </summary>
        public static string CleanName(string name)
        {
            StringBuilder clean = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                if (char.IsLetterOrDigit(c) || c == '_') { clean.Append(c); }
            }
            return clean.ToString();
        }

        #endregion
    }
}
