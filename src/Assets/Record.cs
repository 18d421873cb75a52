/*
 * Declares the abstract Record, whose Valid is true unless overridden, and three memberless
 * subtypes whose numbers 101 to 103 match those used by Serializer's Write(Record) and
 * Read(Record).
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Entry of a Collection.
    /// </summary>
    [ProtoContract(Name = @"Record")]
    [ProtoInclude(101, typeof(Field))]
    [ProtoInclude(102, typeof(UtilityGraph))]
    [ProtoInclude(103, typeof(UtilityCurve))]
    internal abstract class Record : Asset
    {
        public virtual bool Valid { get { return true; } }
    }

    [ProtoContract(Name = @"Field")]
    internal class Field : Record { }

    [ProtoContract(Name = @"UtilityGraph")]
    internal class UtilityGraph : Record { }

    [ProtoContract(Name = @"UtilityCurve")]
    internal class UtilityCurve : Record { }
}
