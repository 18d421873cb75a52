/*
 * Declares the abstract GraphNode with five memberless subtypes, and CurveKey. The include numbers
 * 101 to 105 must match the field numbers that Serializer's Write(GraphNode) and Read(GraphNode)
 * use, because each subtype's part is written under its number and read back by it.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Node of a utility graph.
    /// </summary>
    [ProtoContract(Name = @"GraphNode")]
    [ProtoInclude(101, typeof(CombineNode))]
    [ProtoInclude(102, typeof(RecordNode))]
    [ProtoInclude(103, typeof(ConstantNode))]
    [ProtoInclude(104, typeof(OperatorNode))]
    [ProtoInclude(105, typeof(GateNode))]
    internal abstract class GraphNode : Asset { }

    [ProtoContract(Name = @"CombineNode")]
    internal class CombineNode : GraphNode { }

    [ProtoContract(Name = @"RecordNode")]
    internal class RecordNode : GraphNode { }

    [ProtoContract(Name = @"ConstantNode")]
    internal class ConstantNode : GraphNode { }

    [ProtoContract(Name = @"OperatorNode")]
    internal class OperatorNode : GraphNode { }

    [ProtoContract(Name = @"GateNode")]
    internal class GateNode : GraphNode { }

    /// <summary>
    /// Key of a utility curve.
    /// </summary>
    [ProtoContract(Name = @"CurveKey")]
    internal class CurveKey { }
}
