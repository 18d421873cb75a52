/*
 * Keeps a named, ordered list of records owned by a library, serialized by protobuf-net with the
 * library and the records stored by reference. Add ignores null and duplicates, Remove reports
 * whether anything changed, and both raise IsDirty only on a change. Valid holds only when every
 * record is valid, so an empty collection is valid.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Behave.Assets
{
    [ProtoContract(Name = @"Collection")]
    internal class Collection : Asset
    {
        [ProtoMember(1, Name = @"Library", AsReference = true)]
        internal Library m_Library;

        [ProtoMember(2, Name = @"Name")]
        internal string m_Name;

        [ProtoMember(3, Name = @"Records", AsReference = true)]
        internal List<Record> m_Records = new List<Record>();

        internal Collection() { }

        /// <summary>
        /// Leaves m_Library null, so reading ID throws a NullReferenceException until m_Library is
        /// set.
        /// </summary>
        public Collection(string name)
        {
            m_Name = name;
        }

        public Collection(string name, Collection original, Library library)
        {
            m_Name = name;
            // The records themselves are shared with the original; only the list is new.
            m_Records.AddRange(original.Records);
            m_Library = library;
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

        #endregion

        #region Children

        public ReadOnlyCollection<Record> Records { get { return m_Records.AsReadOnly(); } }

        #endregion

        #region Methods

        public bool Valid { get { foreach (Record record in Records) { if (record.Valid == false) { return false; } } return true; } }

        /// <summary>
        /// Position in the library's list, so it shifts when earlier collections are removed and is
        /// -1 if not in the library. m_Library is set by Library.Add, by the copying constructor or
        /// by deserialization.
        /// </summary>
        public int ID { get { return m_Library.Collections.IndexOf(this); } }

        public Record Add(Record record)
        {
            // A null record is handed back without being stored and without marking the collection
            // dirty.
            if (record == null || m_Records.Contains(record)) { return record; }
            m_Records.Add(record);
            IsDirty = true;
            return record;
        }

        public bool Remove(Record record)
        {
            // False tells the caller that nothing changed and IsDirty was left alone.
            if (!m_Records.Contains(record)) { return false; }
            m_Records.Remove(record);
            IsDirty = true;
            return true;
        }

        public override string ToString()
        {
            return m_Name;
        }

        #endregion
    }
}
