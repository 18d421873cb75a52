/*
 * Hand-written protobuf-net serialization for library assets and debugger messages. GetKeyImpl
 * maps a type to its key, Serialize switches on that key to a typed Write, and each message Read
 * loops over field headers until its message or sub-message ends. Shared members such as trees,
 * components, connections and parameters go through WriteReference and ReadReference, so each
 * object is written once and later mentions resolve to the same instance. Subtype hierarchies
 * become nested sub-items, with the concrete type's Read creating the instance. Fields a type does
 * not know are kept as extension data when the object is IExtensible, and dropped otherwise.
 */
using Behave.Assets;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Behave.Debugger
{
    /// <summary>
    /// Writes and reads each known type by its members' numbers. A type with subtypes writes the
    /// runtime subtype's part first, as a sub-item under its include number, then its own members;
    /// the concrete type's Read creates the object and notes it before any member is read, so
    /// references back to it (and to the root object) resolve.
    /// </summary>
    internal sealed partial class Serializer
    {
        /// <summary>
        /// Type-to-key map read by GetKeyImpl and, through its indexer, by WriteReference and
        /// ReadReference, so a declared type missing from it makes those two throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, int> knownTypes;

        protected override int GetKeyImpl(Type key)
        {
            int value;
            // Returns -1 for a type with no entry.
            return knownTypes.TryGetValue(key, out value) ? value : -1;
        }

        protected override void Serialize(int key, object value, ProtoWriter dest)
        {
            // Casts the value to the type of its key and calls the matching Write, and a key with
            // no case writes nothing. Keys 22, 32 and 36 are the roots Node, GraphNode and Record,
            // whose Write nests the runtime subtype, so one case serves a whole hierarchy.
            switch (key)
            {
                // Every component goes through Node. For a Decorator, Node's part holds field 101
                // with Component's part, which holds 101 with OutputComponent's, which holds 105
                // with DecoratorComponent's, which holds 101 with the Decorator's empty part. Each
                // level then writes its own members after the nested part.
                case 22: Write((Node)value, dest); break;
                case 23: Write((AddAgent)value, dest); break;
                case 24: Write((AddAgentTrees)value, dest); break;
                case 25: Write((AddBreakPoint)value, dest); break;
                case 26: Write((AddCollection)value, dest); break;
                case 27: Write((AddOverride)value, dest); break;
                case 28: Write((AddTree)value, dest); break;
                case 29: Write((AgentBlueprint)value, dest); break;
                case 30: Write((BroadcastAvailable)value, dest); break;
                case 31: Write((Collection)value, dest); break;
                case 32: Write((GraphNode)value, dest); break;
                case 33: Write((Connection)value, dest); break;
                case 34: Write((CurveKey)value, dest); break;
                case 35: Write((DebuggerSettings)value, dest); break;
                case 36: Write((Record)value, dest); break;
                case 37: Write((InitialStateEnd)value, dest); break;
                case 38: Write((Library)value, dest); break;
                case 39: Write((MessageContainer)value, dest); break;
                case 40: Write((Parameter)value, dest); break;
                case 41: Write((ParameterValue)value, dest); break;
                case 42: Write((Ping)value, dest); break;
                case 43: Write((Point)value, dest); break;
                case 44: Write((RemoveAgent)value, dest); break;
                case 45: Write((RemoveBreakPoint)value, dest); break;
                case 46: Write((RemoveCollection)value, dest); break;
                case 47: Write((RemoveOverride)value, dest); break;
                case 48: Write((RemoveTree)value, dest); break;
                case 49: Write((ResetTree)value, dest); break;
                case 50: Write((SetTreePlugged)value, dest); break;
                case 51: Write((TickTree)value, dest); break;
                case 52: Write((Tree)value, dest); break;
                case 53: Write((UpdateBreakPoint)value, dest); break;
                case 54: Write((UpdateCollection)value, dest); break;
                case 55: Write((UpdateOverride)value, dest); break;
                case 56: Write((UpdateTree)value, dest); break;
                case 57: Write((VersionContainer)value, dest); break;
                // Keys 58 to 65 are the enums, each written as its Int32 value rather than as a
                // message.
                case 58: Write((TesterType)value, dest); break;
                case 59: Write((PrioritySelectorType)value, dest); break;
                case 60: Write((ComponentCompletionType)value, dest); break;
                case 61: Write((ChildCompletionType)value, dest); break;
                case 62: Write((OperatorType)value, dest); break;
                case 63: Write((GateType)value, dest); break;
                case 64: Write((MessageType)value, dest); break;
                case 65: Write((ParameterType)value, dest); break;
            }
        }

        #region Assets

        private static void Write(Node obj, ProtoWriter dest)
        {
            // The subtype part has to precede the position, because reading has no object to put a
            // position on until that part has created one.
            WriteItem(101, obj as Component, dest, Write);
            WriteItem(1, obj.m_Position, dest, Write);
        }

        private static Node Read(Node obj, ProtoReader reader)
        {
            // obj arrives null here since Node is abstract, and field 101 replaces it with the
            // instance that the innermost Read created. This relies on field 101 preceding field
            // 1, as Write(Node) orders them.
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 101: obj = ReadItem(obj as Component, reader, Read); break;
                    // A fresh Point is read and replaces the (0, 0) Point that the field
                    // initializer gave the new component.
                    case 1: obj.m_Position = ReadItem((Point)null, reader, Read); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        /// <summary>
        /// Pack runs before any part of the component is written and Unpack after; Unpack also
        /// ends reading.
        /// </summary>
        private static void Write(Component obj, ProtoWriter dest)
        {
            // Pack comes before the nested subtype parts, so they too are written in the packed
            // state. Unpack at the end returns the in-memory component to its usual state.
            obj.Pack();
            WriteItem(101, obj as OutputComponent, dest, Write);
            WriteItem(102, obj as Reference, dest, Write);
            WriteItem(103, obj as Behave.Assets.Action, dest, Write);
            WriteItem(104, obj as Writer, dest, Write);
            WriteItem(105, obj as Tester, dest, Write);
            // The tree is written in full at its first mention in the stream and by id afterwards.
            // A null input, as for a component with no parent, writes no field.
            WriteReference(1, obj.m_Tree, dest);
            WriteReference(2, obj.m_Input, dest);
            // Booleans are written even when false; null Context or Comment strings write nothing
            // and read back as null.
            Write(3, obj.m_Invert, dest);
            Write(4, obj.m_Instant, dest);
            Write(5, obj.m_Context, dest);
            Write(6, obj.m_Comment, dest);
            // One field 7 per parameter, in list order; Read appends each occurrence, so the order
            // is kept.
            WriteReferences(7, obj.m_Parameters, dest);
            obj.Unpack();
        }

        private static Component Read(Component obj, ProtoReader reader)
        {
            // As in Read(Node), obj starts null and takes its instance from the subtype part under
            // 101 to 105, and the members after that part are set on that instance.
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 101: obj = ReadItem(obj as OutputComponent, reader, Read); break;
                    case 102: obj = ReadItem(obj as Reference, reader, Read); break;
                    case 103: obj = ReadItem(obj as Behave.Assets.Action, reader, Read); break;
                    case 104: obj = ReadItem(obj as Writer, reader, Read); break;
                    case 105: obj = ReadItem(obj as Tester, reader, Read); break;
                    case 1: obj.m_Tree = ReadReference<Tree>(reader); break;
                    case 2: obj.m_Input = ReadReference<Connection>(reader); break;
                    case 3: obj.m_Invert = reader.ReadBoolean(); break;
                    case 4: obj.m_Instant = reader.ReadBoolean(); break;
                    case 5: obj.m_Context = reader.ReadString(); break;
                    case 6: obj.m_Comment = reader.ReadString(); break;
                    // Appends straight to the field rather than calling Component.Add.
                    case 7: obj.m_Parameters.Add(ReadReference<Parameter>(reader)); break;
                    default: Skip(obj, reader); break;
                }
            }
            // Runs once every Component field has been read, so the component ends in the same
            // unpacked state that Write leaves it in.
            obj.Unpack();
            return obj;
        }

        private static void Write(OutputComponent obj, ProtoWriter dest)
        {
            WriteItem(101, obj as Sequence, dest, Write);
            WriteItem(102, obj as Selector, dest, Write);
            WriteItem(103, obj as PrioritySelector, dest, Write);
            WriteItem(104, obj as Parallel, dest, Write);
            WriteItem(105, obj as DecoratorComponent, dest, Write);
            // Written after the subtype part. For a DecoratorComponent the control connection sits
            // inside part 105, not in this list.
            WriteReferences(1, obj.m_Output, dest);
        }

        private static OutputComponent Read(OutputComponent obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 101: obj = ReadItem(obj as Sequence, reader, Read); break;
                    case 102: obj = ReadItem(obj as Selector, reader, Read); break;
                    case 103: obj = ReadItem(obj as PrioritySelector, reader, Read); break;
                    case 104: obj = ReadItem(obj as Parallel, reader, Read); break;
                    case 105: obj = ReadItem(obj as DecoratorComponent, reader, Read); break;
                    // One field per output connection, so an empty list writes nothing and reads
                    // back as the empty list from the field initializer.
                    case 1: obj.m_Output.Add(ReadReference<Connection>(reader)); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(DecoratorComponent obj, ProtoWriter dest)
        {
            WriteItem(101, obj as Decorator, dest, Write);
            WriteItem(102, obj as Repeater, dest, Write);
            WriteItem(103, obj as Interrupter, dest, Write);
            // A null control writes no field, and m_Control then stays null on reading.
            WriteReference(1, obj.m_Control, dest);
        }

        private static DecoratorComponent Read(DecoratorComponent obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 101: obj = ReadItem(obj as Decorator, reader, Read); break;
                    case 102: obj = ReadItem(obj as Repeater, reader, Read); break;
                    case 103: obj = ReadItem(obj as Interrupter, reader, Read); break;
                    case 1: obj.m_Control = ReadReference<Connection>(reader); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(Reference obj, ProtoWriter dest)
        {
            WriteReference(1, obj.m_Target, dest);
            WriteReferences(2, obj.m_ParameterValues, dest);
        }

        private static Reference Read(Reference obj, ProtoReader reader)
        {
            // obj is null when reached from Read(Component), since a null cast with as stays null.
            // The new Reference is noted before its fields so that references back to it resolve.
            // The parameterless constructor skips EvaluateParameters, so ParameterValues hold
            // exactly what was read.
            obj = obj ?? Note(new Reference(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1: obj.m_Target = ReadReference<Tree>(reader); break;
                    // Values are appended in stream order, without the duplicate and
                    // stale-parameter checks that EvaluateParameters makes.
                    case 2: obj.m_ParameterValues.Add(ReadReference<ParameterValue>(reader)); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(Behave.Assets.Action obj, ProtoWriter dest)
        {
            // The float is written every time as Fixed32, while null strings are left out and read
            // back as null.
            Write(1, obj.m_Name, dest);
            Write(2, obj.m_StringParameter, dest);
            Write(3, obj.m_FloatParameter, dest);
        }

        private static Behave.Assets.Action Read(Behave.Assets.Action obj, ProtoReader reader)
        {
            obj = obj ?? Note(new Behave.Assets.Action(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1: obj.m_Name = reader.ReadString(); break;
                    case 2: obj.m_StringParameter = reader.ReadString(); break;
                    case 3: obj.m_FloatParameter = reader.ReadSingle(); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        /// <summary>
        /// Concrete types with no serialized members: each creates and notes its instance, then
        /// Fields consumes the part, keeping unknown fields only if the type is IExtensible.
        /// </summary>
        private static Writer Read(Writer obj, ProtoReader reader) { return Fields(obj ?? Note(new Writer(), reader), reader); }
        private static Tester Read(Tester obj, ProtoReader reader) { return Fields(obj ?? Note(new Tester(), reader), reader); }
        private static Sequence Read(Sequence obj, ProtoReader reader) { return Fields(obj ?? Note(new Sequence(), reader), reader); }
        private static Selector Read(Selector obj, ProtoReader reader) { return Fields(obj ?? Note(new Selector(), reader), reader); }
        private static PrioritySelector Read(PrioritySelector obj, ProtoReader reader) { return Fields(obj ?? Note(new PrioritySelector(), reader), reader); }
        private static Parallel Read(Parallel obj, ProtoReader reader) { return Fields(obj ?? Note(new Parallel(), reader), reader); }
        private static Decorator Read(Decorator obj, ProtoReader reader) { return Fields(obj ?? Note(new Decorator(), reader), reader); }
        private static Repeater Read(Repeater obj, ProtoReader reader) { return Fields(obj ?? Note(new Repeater(), reader), reader); }
        private static Interrupter Read(Interrupter obj, ProtoReader reader) { return Fields(obj ?? Note(new Interrupter(), reader), reader); }

        private static void Write(Point obj, ProtoWriter dest)
        {
            // Both coordinates are written even when 0.
            Write(1, obj.m_X, dest);
            Write(2, obj.m_Y, dest);
        }

        private static Point Read(Point obj, ProtoReader reader)
        {
            // Read(Node) passes null, so each position read creates and notes a new Point.
            obj = obj ?? Note(new Point(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1: obj.m_X = reader.ReadSingle(); break;
                    case 2: obj.m_Y = reader.ReadSingle(); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(Tree obj, ProtoWriter dest)
        {
            // The library is a reference field, so it is not written again in full inside each
            // tree.
            WriteReference(1, obj.m_Library, dest);
            Write(2, obj.m_Name, dest);
            WriteReferences(3, obj.m_Components, dest);
            WriteReference(4, obj.m_BaseConnection, dest);
        }

        private static Tree Read(Tree obj, ProtoReader reader)
        {
            obj = obj ?? Note(new Tree(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1: obj.m_Library = ReadReference<Library>(reader); break;
                    case 2: obj.m_Name = reader.ReadString(); break;
                    // Appends directly, bypassing Tree.Add, so no duplicate check runs and the
                    // read does not set IsDirty.
                    case 3: obj.m_Components.Add(ReadReference<Component>(reader)); break;
                    case 4: obj.m_BaseConnection = ReadReference<Connection>(reader); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(Library obj, ProtoWriter dest)
        {
            // Each list writes one field per item, and an empty list writes nothing and reads back
            // empty.
            WriteReferences(1, obj.m_Trees, dest);
            WriteReferences(2, obj.m_Collections, dest);
            WriteReferences(3, obj.m_AgentBlueprints, dest);
        }

        private static Library Read(Library obj, ProtoReader reader)
        {
            obj = obj ?? Note(new Library(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    // Appends directly instead of through Library.Add. This skips the duplicate
                    // check and dirty marking, and leaves a collection's m_Library to field 1 of
                    // Read(Collection), where Add(Collection) would set it.
                    case 1: obj.m_Trees.Add(ReadReference<Tree>(reader)); break;
                    case 2: obj.m_Collections.Add(ReadReference<Collection>(reader)); break;
                    case 3: obj.m_AgentBlueprints.Add(ReadReference<AgentBlueprint>(reader)); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(Connection obj, ProtoWriter dest)
        {
            // A base connection has a null From, so field 1 is left out and m_From stays null on
            // reading. Control is written even when false.
            WriteReference(1, obj.m_From, dest);
            WriteReference(2, obj.m_To, dest);
            Write(3, obj.m_Control, dest);
        }

        private static Connection Read(Connection obj, ProtoReader reader)
        {
            obj = obj ?? Note(new Connection(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    // From is resolved under OutputComponent's key and To under Component's key,
                    // the declared types, whatever the runtime subtype is.
                    case 1: obj.m_From = ReadReference<OutputComponent>(reader); break;
                    case 2: obj.m_To = ReadReference<Component>(reader); break;
                    case 3: obj.m_Control = reader.ReadBoolean(); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(Parameter obj, ProtoWriter dest)
        {
            WriteReference(1, obj.m_Component, dest);
        }

        private static Parameter Read(Parameter obj, ProtoReader reader)
        {
            obj = obj ?? Note(new Parameter(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (field == 1) { obj.m_Component = ReadReference<Component>(reader); }
                else { Skip(obj, reader); }
            }
            return obj;
        }

        private static void Write(ParameterValue obj, ProtoWriter dest)
        {
            WriteReference(1, obj.m_Parameter, dest);
        }

        private static ParameterValue Read(ParameterValue obj, ProtoReader reader)
        {
            obj = obj ?? Note(new ParameterValue(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (field == 1) { obj.m_Parameter = ReadReference<Parameter>(reader); }
                else { Skip(obj, reader); }
            }
            return obj;
        }

        private static void Write(Collection obj, ProtoWriter dest)
        {
            // A null name writes nothing, and records go out as one reference field each.
            WriteReference(1, obj.m_Library, dest);
            Write(2, obj.m_Name, dest);
            WriteReferences(3, obj.m_Records, dest);
        }

        private static Collection Read(Collection obj, ProtoReader reader)
        {
            obj = obj ?? Note(new Collection(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1: obj.m_Library = ReadReference<Library>(reader); break;
                    case 2: obj.m_Name = reader.ReadString(); break;
                    case 3: obj.m_Records.Add(ReadReference<Record>(reader)); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(AgentBlueprint obj, ProtoWriter dest)
        {
            // Name and BaseClass are left out when null; supported trees are references, so each
            // tree is written only once in the stream.
            Write(1, obj.m_Name, dest);
            Write(2, obj.m_BaseClass, dest);
            WriteReferences(3, obj.m_SupportedTrees, dest);
        }

        private static AgentBlueprint Read(AgentBlueprint obj, ProtoReader reader)
        {
            obj = obj ?? Note(new AgentBlueprint(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1: obj.m_Name = reader.ReadString(); break;
                    case 2: obj.m_BaseClass = reader.ReadString(); break;
                    case 3: obj.m_SupportedTrees.Add(ReadReference<Tree>(reader)); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(Record obj, ProtoWriter dest)
        {
            // Record is abstract and has no members of its own, so only the runtime subtype's part
            // is written.
            WriteItem(101, obj as Field, dest, Write);
            WriteItem(102, obj as UtilityGraph, dest, Write);
            WriteItem(103, obj as UtilityCurve, dest, Write);
        }

        private static Record Read(Record obj, ProtoReader reader)
        {
            // Returns null when no part under 101 to 103 is present, since obj is never created
            // here.
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 101: obj = ReadItem(obj as Field, reader, Read); break;
                    case 102: obj = ReadItem(obj as UtilityGraph, reader, Read); break;
                    case 103: obj = ReadItem(obj as UtilityCurve, reader, Read); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(GraphNode obj, ProtoWriter dest)
        {
            // As with Record, only the runtime subtype's part is written, and each subtype goes
            // through Write<T>.
            WriteItem(101, obj as CombineNode, dest, Write);
            WriteItem(102, obj as RecordNode, dest, Write);
            WriteItem(103, obj as ConstantNode, dest, Write);
            WriteItem(104, obj as OperatorNode, dest, Write);
            WriteItem(105, obj as GateNode, dest, Write);
        }

        private static GraphNode Read(GraphNode obj, ProtoReader reader)
        {
            // obj stays null unless one of the parts under 101 to 105 creates it.
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 101: obj = ReadItem(obj as CombineNode, reader, Read); break;
                    case 102: obj = ReadItem(obj as RecordNode, reader, Read); break;
                    case 103: obj = ReadItem(obj as ConstantNode, reader, Read); break;
                    case 104: obj = ReadItem(obj as OperatorNode, reader, Read); break;
                    case 105: obj = ReadItem(obj as GateNode, reader, Read); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        #endregion

        #region Messages

        /// <summary>
        /// Required members are always written; a field the type does not know is kept in the
        /// message's extension object and written back after them.
        /// </summary>
        private static void Write(BroadcastAvailable obj, ProtoWriter dest)
        {
            // IP is a byte array and is left out when null, unlike Port and Ticks.
            Write(1, obj.IP, dest);
            Write(2, obj.Port, dest);
            Write(3, obj.Ticks, dest);
            ProtoWriter.AppendExtensionData(obj, dest);
        }

        private static BroadcastAvailable Read(BroadcastAvailable obj, ProtoReader reader)
        {
            obj = obj ?? Note(new BroadcastAvailable(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    // AppendBytes with null gives a new array for this field alone, so when field
                    // 1 repeats, the last value wins.
                    case 1: obj.IP = ProtoReader.AppendBytes(null, reader); break;
                    case 2: obj.Port = reader.ReadInt32(); break;
                    case 3: obj.Ticks = reader.ReadInt64(); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        private static void Write(AddAgent obj, ProtoWriter dest)
        {
            // ID is written even when 0, and a null Name writes nothing.
            Write(1, obj.ID, dest);
            Write(2, obj.Name, dest);
            ProtoWriter.AppendExtensionData(obj, dest);
        }

        private static AddAgent Read(AddAgent obj, ProtoReader reader)
        {
            obj = obj ?? Note(new AddAgent(), reader);
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1: obj.ID = reader.ReadInt32(); break;
                    case 2: obj.Name = reader.ReadString(); break;
                    default: Skip(obj, reader); break;
                }
            }
            return obj;
        }

        #endregion

        #region Types with no members

        /// <summary>
        /// Messages, graph nodes, records and curve keys with no members of their own.
        /// </summary>
        private static void Write<T>(T obj, ProtoWriter dest) where T : class
        {
            // Overload resolution sends WriteItem here for memberless concrete types such as
            // Sequence, Decorator or CombineNode, because T matches them exactly where the named
            // overloads take only a base type. Their parts hold only kept extension data, and are
            // empty otherwise.
            IExtensible extensible = obj as IExtensible;
            if (extensible != null) { ProtoWriter.AppendExtensionData(extensible, dest); }
        }

        private static T Read<T>(T obj, ProtoReader reader) where T : class, new()
        {
            // Counterpart for memberless types that have no named Read, such as CombineNode or
            // Field; the new() constraint relies on their parameterless constructor.
            return Fields(obj ?? Note(new T(), reader), reader);
        }

        private static void Write(TesterType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }
        private static void Write(PrioritySelectorType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }
        private static void Write(ComponentCompletionType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }
        private static void Write(ChildCompletionType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }
        private static void Write(OperatorType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }
        private static void Write(GateType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }
        private static void Write(MessageType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }
        private static void Write(ParameterType value, ProtoWriter dest) { ProtoWriter.WriteInt32((int)value, dest); }

        /// <summary>
        /// Any Int32 is cast back without a range check, so a value without a named member is still
        /// kept and written back unchanged.
        /// </summary>
        private static TesterType Read(TesterType value, ProtoReader reader) { return (TesterType)reader.ReadInt32(); }
        private static PrioritySelectorType Read(PrioritySelectorType value, ProtoReader reader) { return (PrioritySelectorType)reader.ReadInt32(); }
        private static ComponentCompletionType Read(ComponentCompletionType value, ProtoReader reader) { return (ComponentCompletionType)reader.ReadInt32(); }
        private static ChildCompletionType Read(ChildCompletionType value, ProtoReader reader) { return (ChildCompletionType)reader.ReadInt32(); }
        private static OperatorType Read(OperatorType value, ProtoReader reader) { return (OperatorType)reader.ReadInt32(); }
        private static GateType Read(GateType value, ProtoReader reader) { return (GateType)reader.ReadInt32(); }
        private static MessageType Read(MessageType value, ProtoReader reader) { return (MessageType)reader.ReadInt32(); }
        private static ParameterType Read(ParameterType value, ProtoReader reader) { return (ParameterType)reader.ReadInt32(); }

        #endregion

        #region Helpers

        /// <summary>
        /// Notes a new object with the reader before any of its members is read.
        /// </summary>
        private static T Note<T>(T obj, ProtoReader reader)
        {
            // NoteObject registers the instance for reference tracking. Doing so before its
            // members are read lets a member that points back resolve to it: a component read
            // inside a tree gets, through its field 1, the tree being read.
            ProtoReader.NoteObject(obj, reader);
            return obj;
        }

        /// <summary>
        /// Reads the fields of a type with no members of its own.
        /// </summary>
        private static T Fields<T>(T obj, ProtoReader reader)
        {
            // Loops until ReadFieldHeader returns 0 at the end of the sub-message that ReadItem
            // opened.
            while (reader.ReadFieldHeader() > 0) { Skip(obj, reader); }
            return obj;
        }

        private static void Skip(object obj, ProtoReader reader)
        {
            // An IExtensible object keeps the raw field for AppendExtensionData to write back, and
            // any other object drops it, so unknown data is lost on a round trip.
            IExtensible extensible = obj as IExtensible;
            if (extensible != null) { reader.AppendExtensionData(extensible); }
            else { reader.SkipField(); }
        }

        /// <summary>
        /// Writes a sub-message: a plain member such as a Point, or a subtype's part, which is
        /// null unless the object is of that subtype.
        /// </summary>
        private static void WriteItem<T>(int field, T obj, ProtoWriter dest, Action<T, ProtoWriter> write) where T : class
        {
            // A null part writes nothing, which is how only the branch that matches the runtime
            // type reaches the stream.
            if (obj == null) { return; }
            // Writes a length-delimited header, then a sub-item whose length EndSubItem settles
            // once write has run.
            ProtoWriter.WriteFieldHeader(field, WireType.String, dest);
            SubItemToken token = ProtoWriter.StartSubItem(null, dest);
            write(obj, dest);
            ProtoWriter.EndSubItem(token, dest);
        }

        private static T ReadItem<T>(T obj, ProtoReader reader, Func<T, ProtoReader, T> read)
        {
            // StartSubItem limits the reader to this sub-message, so the inner Read's
            // ReadFieldHeader loop ends at its boundary, and EndSubItem returns to the enclosing
            // message.
            SubItemToken token = ProtoReader.StartSubItem(reader);
            obj = read(obj, reader);
            ProtoReader.EndSubItem(token, reader);
            return obj;
        }

        /// <summary>
        /// Writes a reference-tracked member under the key of its declared type, so an object
        /// shared by several members is written once.
        /// </summary>
        private static void WriteReference<T>(int field, T value, ProtoWriter dest) where T : class
        {
            if (value == null) { return; }
            ProtoWriter.WriteFieldHeader(field, WireType.String, dest);
            // With AsReference, an object is written in full at its first occurrence and as an id
            // afterwards. This is how a tree, component or connection listed in several places
            // comes back as one instance.
            BclHelpers.WriteNetObject(value, dest, knownTypes[typeof(T)], BclHelpers.NetObjectOptions.AsReference);
        }

        private static void WriteReferences<T>(int field, List<T> values, ProtoWriter dest) where T : class
        {
            foreach (T value in values) { WriteReference(field, value, dest); }
        }

        private static T ReadReference<T>(ProtoReader reader) where T : class
        {
            // Passing null lets the reader create the instance or, for an id already seen, return
            // that same object, so cycles such as tree to component to tree come back intact.
            return (T)BclHelpers.ReadNetObject(null, reader, knownTypes[typeof(T)], typeof(T), BclHelpers.NetObjectOptions.AsReference);
        }

        private static void Write(int field, bool value, ProtoWriter dest)
        {
            // Bool, int and long use varint encoding and are written even at false or 0; float
            // uses Fixed32.
            ProtoWriter.WriteFieldHeader(field, WireType.Variant, dest);
            ProtoWriter.WriteBoolean(value, dest);
        }

        private static void Write(int field, int value, ProtoWriter dest)
        {
            ProtoWriter.WriteFieldHeader(field, WireType.Variant, dest);
            ProtoWriter.WriteInt32(value, dest);
        }

        private static void Write(int field, long value, ProtoWriter dest)
        {
            ProtoWriter.WriteFieldHeader(field, WireType.Variant, dest);
            ProtoWriter.WriteInt64(value, dest);
        }

        private static void Write(int field, float value, ProtoWriter dest)
        {
            ProtoWriter.WriteFieldHeader(field, WireType.Fixed32, dest);
            ProtoWriter.WriteSingle(value, dest);
        }

        private static void Write(int field, string value, ProtoWriter dest)
        {
            // A null string writes no field, while an empty string writes one of length 0, so the
            // two stay distinct after reading.
            if (value == null) { return; }
            ProtoWriter.WriteFieldHeader(field, WireType.String, dest);
            ProtoWriter.WriteString(value, dest);
        }

        private static void Write(int field, byte[] value, ProtoWriter dest)
        {
            // Byte arrays follow the same rule: null writes no field and reads back as null.
            if (value == null) { return; }
            ProtoWriter.WriteFieldHeader(field, WireType.String, dest);
            ProtoWriter.WriteBytes(value, dest);
        }

        #endregion
    }
}
