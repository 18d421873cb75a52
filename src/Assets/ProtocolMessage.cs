/*
 * Declares protobuf-net message types for a debugger wire protocol, each deriving from one base
 * that implements IExtensible. The base keeps an extension object, so fields a message type does
 * not declare are kept rather than dropped when a message is read. BroadcastAvailable carries an
 * endpoint as address bytes and a port plus a UTC tick stamp, and AddAgent carries an integer id
 * and a name. The remaining message types declare no fields, so on the wire they differ only by
 * type.
 */
using ProtoBuf;
using System;

namespace Behave.Assets
{
    [Serializable]
    internal abstract class ProtocolMessage : IExtensible
    {
        /// <summary>
        /// Created by Extensible.GetExtensionObject only when a call passes createIfMissing as
        /// true; otherwise it stays null.
        /// </summary>
        private IExtension m_ExtensionObject;

        protected ProtocolMessage()
        {

        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IExtensible
        /// reference, as protobuf-net uses it.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref m_ExtensionObject, createIfMissing);
        }
    }

    [ProtoContract(Name = @"BroadcastAvailable")]
    internal class BroadcastAvailable : ProtocolMessage
    {
        private byte[] m_IP;
        private int m_Port;
        private long m_Ticks;

        public BroadcastAvailable()
        {

        }

        public BroadcastAvailable(System.Net.IPEndPoint endPoint)
        {
            // GetAddressBytes yields 4 bytes for IPv4 and 16 for IPv6, so the length of IP tells
            // the address family.
            m_IP = endPoint.Address.GetAddressBytes();
            m_Port = endPoint.Port;
            // Stamped once at construction in 100-nanosecond UTC ticks; the value is not refreshed
            // if the same message object is sent again.
            m_Ticks = DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Builds a new IPEndPoint on each read; with m_IP still null, as after the parameterless
        /// constructor, the IPAddress constructor throws.
        /// </summary>
        public System.Net.IPEndPoint EndPoint { get { return new System.Net.IPEndPoint(new System.Net.IPAddress(m_IP), m_Port); } }

        /// <summary>
        /// IsRequired makes protobuf-net write the field even when it holds its default value.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"IP", DataFormat = ProtoBuf.DataFormat.Default)]
        public byte[] IP
        {
            get { return m_IP; }
            set { m_IP = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"Port", DataFormat = ProtoBuf.DataFormat.Default)]
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = @"Ticks", DataFormat = ProtoBuf.DataFormat.Default)]
        public long Ticks
        {
            get { return m_Ticks; }
            set { m_Ticks = value; }
        }
    }

    /// <summary>
    /// Has no fields of its own, so its serialized body is empty and any content a peer adds lands
    /// in the extension object.
    /// </summary>
    [ProtoContract(Name = @"InitialStateEnd")]
    internal class InitialStateEnd : ProtocolMessage
    {
        public InitialStateEnd()
        {
        }
    }

    [ProtoContract(Name = @"AddAgent")]
    internal class AddAgent : ProtocolMessage
    {
        private int m_ID;
        private string m_Name;

        public AddAgent()
        {
        }

        [ProtoMember(1, IsRequired = true, Name = @"ID", DataFormat = ProtoBuf.DataFormat.Default)]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"Name", DataFormat = ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }

    [ProtoContract(Name = @"AddAgentTrees")]
    internal class AddAgentTrees : ProtocolMessage
    {
        public AddAgentTrees()
        {
        }
    }

    [ProtoContract(Name = @"AddBreakPoint")]
    internal class AddBreakPoint : ProtocolMessage
    {
        public AddBreakPoint()
        {
        }
    }

    [ProtoContract(Name = @"AddCollection")]
    internal class AddCollection : ProtocolMessage
    {
        public AddCollection()
        {
        }
    }

    [ProtoContract(Name = @"AddOverride")]
    internal class AddOverride : ProtocolMessage
    {
        public AddOverride()
        {
        }
    }

    [ProtoContract(Name = @"AddTree")]
    internal class AddTree : ProtocolMessage
    {
        public AddTree()
        {
        }
    }

    [ProtoContract(Name = @"DebuggerSettings")]
    internal class DebuggerSettings : ProtocolMessage
    {
        public DebuggerSettings()
        {
        }
    }

    [ProtoContract(Name = @"MessageContainer")]
    internal class MessageContainer : ProtocolMessage
    {
        public MessageContainer()
        {
        }
    }

    [ProtoContract(Name = @"Ping")]
    internal class Ping : ProtocolMessage
    {
        public Ping()
        {
        }
    }

    [ProtoContract(Name = @"RemoveAgent")]
    internal class RemoveAgent : ProtocolMessage
    {
        public RemoveAgent()
        {
        }
    }

    [ProtoContract(Name = @"RemoveBreakPoint")]
    internal class RemoveBreakPoint : ProtocolMessage
    {
        public RemoveBreakPoint()
        {
        }
    }

    [ProtoContract(Name = @"RemoveCollection")]
    internal class RemoveCollection : ProtocolMessage
    {
        public RemoveCollection()
        {
        }
    }

    [ProtoContract(Name = @"RemoveOverride")]
    internal class RemoveOverride : ProtocolMessage
    {
        public RemoveOverride()
        {
        }
    }

    [ProtoContract(Name = @"RemoveTree")]
    internal class RemoveTree : ProtocolMessage
    {
        public RemoveTree()
        {
        }
    }

    [ProtoContract(Name = @"ResetTree")]
    internal class ResetTree : ProtocolMessage
    {
        public ResetTree()
        {
        }
    }

    [ProtoContract(Name = @"SetTreePlugged")]
    internal class SetTreePlugged : ProtocolMessage
    {
        public SetTreePlugged()
        {
        }
    }

    [ProtoContract(Name = @"TickTree")]
    internal class TickTree : ProtocolMessage
    {
        public TickTree()
        {
        }
    }

    [ProtoContract(Name = @"UpdateBreakPoint")]
    internal class UpdateBreakPoint : ProtocolMessage
    {
        public UpdateBreakPoint()
        {
        }
    }

    [ProtoContract(Name = @"UpdateCollection")]
    internal class UpdateCollection : ProtocolMessage
    {
        public UpdateCollection()
        {
        }
    }

    [ProtoContract(Name = @"UpdateOverride")]
    internal class UpdateOverride : ProtocolMessage
    {
        public UpdateOverride()
        {
        }
    }

    [ProtoContract(Name = @"UpdateTree")]
    internal class UpdateTree : ProtocolMessage
    {
        public UpdateTree()
        {
        }
    }

    [ProtoContract(Name = @"VersionContainer")]
    internal class VersionContainer : ProtocolMessage
    {
        public VersionContainer()
        {
        }
    }
}
