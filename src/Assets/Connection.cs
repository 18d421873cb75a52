/*
 * Links an output-capable component to a child, either as an ordinary output or as a decorator's
 * control link. Construction registers the link on the From side and, when a To is given, sets the
 * child's Input to it.
 */
using ProtoBuf;

namespace Behave.Assets
{
    [ProtoContract(Name = @"Connection")]
    internal class Connection : Asset
    {
        [ProtoMember(1, Name = @"From", AsReference = true)]
        internal OutputComponent m_From;

        [ProtoMember(2, Name = @"To", AsReference = true)]
        internal Component m_To;

        [ProtoMember(3, Name = @"Control")]
        internal bool m_Control = false;

        internal Connection() { }

        public Connection(OutputComponent from, bool control = false)
        {
            SetFrom(from, control);
        }

        public Connection(OutputComponent from, Component to, bool control = false)
        {
            SetFrom(from, control);
            m_To = to;
            if (m_To != null) { m_To.Input = this; }
        }

        #region Properties

        public override bool IsDirty
        {
            get { return base.IsDirty || (To != null && To.IsDirty); }
            // Clearing also clears the target component and, through it, that component's
            // parameters; setting true marks only the connection.
            set { if (value == false && To != null) { To.IsDirty = false; } base.IsDirty = value; }
        }

        private void SetFrom(OutputComponent from, bool control)
        {
            // The control flag is kept only when From is a DecoratorComponent; otherwise a control
            // request becomes an ordinary output, and a null From registers nothing.
            m_Control = false;
            m_From = from;
            if (m_From != null)
            {
                DecoratorComponent dcfrom = from as DecoratorComponent;
                if (control && dcfrom != null)
                {
                    m_Control = true;
                    dcfrom.Control = this;
                }
                else { m_From.AddOutput(this); }
            }
        }

        public OutputComponent From { get { return m_From; } }

        public Component To
        {
            get { return m_To; }
            set
            {
                if (m_To == value) { return; }
                // Setting To leaves the target's Input alone; Component.Delete and FormNewTree set
                // both sides themselves.
                m_To = value;
                IsDirty = true;
            }
        }

        public bool Control { get { return m_Control; } }
        #endregion
    }
}
