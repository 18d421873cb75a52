/*
 * Base for editable assets: holds an unsaved-changes flag and an editor hook, and setting the flag
 * to true with a hook attached calls the hook's OnChange.
 */
using ProtoBuf;
using System;

namespace Behave.Assets
{
    [Serializable]
    internal abstract class Asset
    {
        /// <summary>
        /// Kept out of [Serializable] formatter output.
        /// </summary>
        [NonSerialized] private bool m_IsDirty = false;
        [NonSerialized] private IEditorData m_EditorData;

        internal Asset() { }

        #region Properties

        public virtual bool IsDirty
        {
            get { return m_IsDirty; }
            set
            {
                m_IsDirty = value;
                if (value && m_EditorData != null)
                {
                    m_EditorData.OnChange(this);
                }
            }
        }

        public IEditorData EditorData { get { return m_EditorData; } set { m_EditorData = value; } }

        #endregion
    }
}
