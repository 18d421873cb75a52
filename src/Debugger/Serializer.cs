/*
 * Gives protobuf-net a type model that maps each asset, message and enum type to an integer key
 * and sends deserialization for a key to a typed Read method. The static constructor fills
 * knownTypes once, before the class is first used. Deserialize takes the key and the object to
 * fill, which may be null, casts the object to that key's type and returns whatever the matching
 * Read returns. Component, graph node and record subtypes share the key of a base type, so they
 * are read through that base's case. Enum keys go through small helpers that unbox an existing
 * value or start from the enum's default.
 */
using Behave.Assets;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

namespace Behave.Debugger
{
    internal sealed partial class Serializer : TypeModel
    {
        static Serializer()
        {
            // Capacity matches the 66 entries added below, so the dictionary never grows while it
            // is filled. Add throws on a repeated type, which inside a static constructor would
            // surface as a TypeInitializationException on first use; each type appears once.
            knownTypes = new Dictionary<Type, int>(66);
            // Every component type from here down to Reference, together with Node, maps to 22,
            // the key that Deserialize sends to the Node reader.
            knownTypes.Add(typeof(Behave.Assets.Action), 22);
            knownTypes.Add(typeof(Component), 22);
            knownTypes.Add(typeof(Writer), 22);
            knownTypes.Add(typeof(Tester), 22);
            knownTypes.Add(typeof(OutputComponent), 22);
            knownTypes.Add(typeof(Sequence), 22);
            knownTypes.Add(typeof(Decorator), 22);
            knownTypes.Add(typeof(DecoratorComponent), 22);
            knownTypes.Add(typeof(Repeater), 22);
            knownTypes.Add(typeof(Interrupter), 22);
            knownTypes.Add(typeof(Selector), 22);
            knownTypes.Add(typeof(PrioritySelector), 22);
            knownTypes.Add(typeof(Parallel), 22);
            knownTypes.Add(typeof(Reference), 22);
            // Graph node types map to 32, the key that Deserialize sends to the GraphNode reader.
            knownTypes.Add(typeof(CombineNode), 32);
            knownTypes.Add(typeof(RecordNode), 32);
            knownTypes.Add(typeof(ConstantNode), 32);
            knownTypes.Add(typeof(OperatorNode), 32);
            knownTypes.Add(typeof(GateNode), 32);
            // These three map to 36, the key that Deserialize sends to the Record reader.
            knownTypes.Add(typeof(Field), 36);
            knownTypes.Add(typeof(UtilityGraph), 36);
            knownTypes.Add(typeof(UtilityCurve), 36);
            knownTypes.Add(typeof(Node), 22);
            // From here on each type has its own key, rising by one from 23 to 65 and matching the
            // switch case with the same number.
            knownTypes.Add(typeof(AddAgent), 23);
            knownTypes.Add(typeof(AddAgentTrees), 24);
            knownTypes.Add(typeof(AddBreakPoint), 25);
            knownTypes.Add(typeof(AddCollection), 26);
            knownTypes.Add(typeof(AddOverride), 27);
            knownTypes.Add(typeof(AddTree), 28);
            knownTypes.Add(typeof(AgentBlueprint), 29);
            knownTypes.Add(typeof(BroadcastAvailable), 30);
            knownTypes.Add(typeof(Collection), 31);
            knownTypes.Add(typeof(GraphNode), 32);
            knownTypes.Add(typeof(Connection), 33);
            knownTypes.Add(typeof(CurveKey), 34);
            knownTypes.Add(typeof(DebuggerSettings), 35);
            knownTypes.Add(typeof(Record), 36);
            knownTypes.Add(typeof(InitialStateEnd), 37);
            knownTypes.Add(typeof(Library), 38);
            knownTypes.Add(typeof(MessageContainer), 39);
            knownTypes.Add(typeof(Parameter), 40);
            knownTypes.Add(typeof(ParameterValue), 41);
            knownTypes.Add(typeof(Ping), 42);
            knownTypes.Add(typeof(Point), 43);
            knownTypes.Add(typeof(RemoveAgent), 44);
            knownTypes.Add(typeof(RemoveBreakPoint), 45);
            knownTypes.Add(typeof(RemoveCollection), 46);
            knownTypes.Add(typeof(RemoveOverride), 47);
            knownTypes.Add(typeof(RemoveTree), 48);
            knownTypes.Add(typeof(ResetTree), 49);
            knownTypes.Add(typeof(SetTreePlugged), 50);
            knownTypes.Add(typeof(TickTree), 51);
            knownTypes.Add(typeof(Tree), 52);
            knownTypes.Add(typeof(UpdateBreakPoint), 53);
            knownTypes.Add(typeof(UpdateCollection), 54);
            knownTypes.Add(typeof(UpdateOverride), 55);
            knownTypes.Add(typeof(UpdateTree), 56);
            knownTypes.Add(typeof(VersionContainer), 57);
            // Enum types take keys 58 to 65, which the switch routes to the Read helpers defined
            // after Deserialize.
            knownTypes.Add(typeof(TesterType), 58);
            knownTypes.Add(typeof(PrioritySelectorType), 59);
            knownTypes.Add(typeof(ComponentCompletionType), 60);
            knownTypes.Add(typeof(ChildCompletionType), 61);
            knownTypes.Add(typeof(OperatorType), 62);
            knownTypes.Add(typeof(GateType), 63);
            knownTypes.Add(typeof(MessageType), 64);
            knownTypes.Add(typeof(ParameterType), 65);
        }

        /// <summary>
        /// A null obj casts cleanly to any reference type, so the Read overload receives null in
        /// that case; a non-null object of another type makes the cast throw InvalidCastException.
        /// </summary>
        protected override object Deserialize(int key, object obj, ProtoReader reader)
        {
            switch (key)
            {
                // Written in full because both using directives bring in a type named Action.
                case 0: return Read((Behave.Assets.Action)obj, reader);
                case 1: return Read((Component)obj, reader);
                case 2: return Read((Writer)obj, reader);
                case 3: return Read((Tester)obj, reader);
                case 4: return Read((OutputComponent)obj, reader);
                case 5: return Read((Sequence)obj, reader);
                case 6: return Read((Decorator)obj, reader);
                case 7: return Read((DecoratorComponent)obj, reader);
                case 8: return Read((Repeater)obj, reader);
                case 9: return Read((Interrupter)obj, reader);
                case 10: return Read((Selector)obj, reader);
                case 11: return Read((PrioritySelector)obj, reader);
                case 12: return Read((Parallel)obj, reader);
                case 13: return Read((Reference)obj, reader);
                case 14: return Read((CombineNode)obj, reader);
                case 15: return Read((RecordNode)obj, reader);
                case 16: return Read((ConstantNode)obj, reader);
                case 17: return Read((OperatorNode)obj, reader);
                case 18: return Read((GateNode)obj, reader);
                case 19: return Read((Field)obj, reader);
                case 20: return Read((UtilityGraph)obj, reader);
                case 21: return Read((UtilityCurve)obj, reader);
                // Key 22 is shared by every component type and Node, so all of them are read here
                // as Node.
                case 22: return Read((Node)obj, reader);
                case 23: return Read((AddAgent)obj, reader);
                case 24: return Read((AddAgentTrees)obj, reader);
                case 25: return Read((AddBreakPoint)obj, reader);
                case 26: return Read((AddCollection)obj, reader);
                case 27: return Read((AddOverride)obj, reader);
                case 28: return Read((AddTree)obj, reader);
                case 29: return Read((AgentBlueprint)obj, reader);
                case 30: return Read((BroadcastAvailable)obj, reader);
                case 31: return Read((Collection)obj, reader);
                case 32: return Read((GraphNode)obj, reader);
                case 33: return Read((Connection)obj, reader);
                case 34: return Read((CurveKey)obj, reader);
                case 35: return Read((DebuggerSettings)obj, reader);
                case 36: return Read((Record)obj, reader);
                case 37: return Read((InitialStateEnd)obj, reader);
                case 38: return Read((Library)obj, reader);
                case 39: return Read((MessageContainer)obj, reader);
                case 40: return Read((Parameter)obj, reader);
                case 41: return Read((ParameterValue)obj, reader);
                case 42: return Read((Ping)obj, reader);
                case 43: return Read((Point)obj, reader);
                case 44: return Read((RemoveAgent)obj, reader);
                case 45: return Read((RemoveBreakPoint)obj, reader);
                case 46: return Read((RemoveCollection)obj, reader);
                case 47: return Read((RemoveOverride)obj, reader);
                case 48: return Read((RemoveTree)obj, reader);
                case 49: return Read((ResetTree)obj, reader);
                case 50: return Read((SetTreePlugged)obj, reader);
                case 51: return Read((TickTree)obj, reader);
                case 52: return Read((Tree)obj, reader);
                case 53: return Read((UpdateBreakPoint)obj, reader);
                case 54: return Read((UpdateCollection)obj, reader);
                case 55: return Read((UpdateOverride)obj, reader);
                case 56: return Read((UpdateTree)obj, reader);
                case 57: return Read((VersionContainer)obj, reader);
                // Enums are value types, so an object argument cannot be cast directly when it is
                // null; these helpers handle that case.
                case 58: return ReadTesterType(obj, reader);
                case 59: return ReadPrioritySelectorType(obj, reader);
                case 60: return ReadComponentCompletionType(obj, reader);
                case 61: return ReadChildCompletionType(obj, reader);
                case 62: return ReadOperatorType(obj, reader);
                case 63: return ReadGateType(obj, reader);
                case 64: return ReadMessageType(obj, reader);
                case 65: return ReadParameterType(obj, reader);
                // An unknown key returns null rather than throwing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null value means there is no existing value, so reading starts from
        /// default(TesterType), the value zero; otherwise the boxed value is unboxed first. The
        /// result is boxed again as the object return value.
        /// </summary>
        internal static object ReadTesterType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((TesterType)value, reader); }
            return Read(default(TesterType), reader);
        }

        /// <summary>
        /// Same pattern as ReadTesterType for PrioritySelectorType: unbox when present, otherwise
        /// read from the default value.
        /// </summary>
        internal static object ReadPrioritySelectorType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((PrioritySelectorType)value, reader); }
            return Read(default(PrioritySelectorType), reader);
        }

        /// <summary>
        /// Same pattern as ReadTesterType for ComponentCompletionType.
        /// </summary>
        internal static object ReadComponentCompletionType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((ComponentCompletionType)value, reader); }
            return Read(default(ComponentCompletionType), reader);
        }

        /// <summary>
        /// Same pattern as ReadTesterType for ChildCompletionType.
        /// </summary>
        internal static object ReadChildCompletionType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((ChildCompletionType)value, reader); }
            return Read(default(ChildCompletionType), reader);
        }

        /// <summary>
        /// Same pattern as ReadTesterType for OperatorType.
        /// </summary>
        internal static object ReadOperatorType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((OperatorType)value, reader); }
            return Read(default(OperatorType), reader);
        }

        /// <summary>
        /// Same pattern as ReadTesterType for GateType.
        /// </summary>
        internal static object ReadGateType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((GateType)value, reader); }
            return Read(default(GateType), reader);
        }

        /// <summary>
        /// Same pattern as ReadTesterType for MessageType.
        /// </summary>
        internal static object ReadMessageType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((MessageType)value, reader); }
            return Read(default(MessageType), reader);
        }

        /// <summary>
        /// Same pattern as ReadTesterType for ParameterType.
        /// </summary>
        internal static object ReadParameterType(object value, ProtoReader reader)
        {
            if (value != null) { return Read((ParameterType)value, reader); }
            return Read(default(ParameterType), reader);
        }
    }
}
