/*
 * Defines Sequence, an OutputComponent that adds only fixed Description text. It is written as an
 * empty part under include number 101, and the copy constructor relies on OutputComponent to copy
 * and reconnect each child.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Output component serialized as subtype 101 of OutputComponent.
    /// </summary>
    [ProtoContract(Name = @"Sequence")]
    internal class Sequence : OutputComponent
    {
        internal Sequence() { }

        public Sequence(Tree tree)
            : base(tree)
        {
        }

        public Sequence(Sequence original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Sequences are ticked, they tick their children in order. A child returning Failure or Running is returned at once; once every child has returned Success, the Sequence returns Success."; }
        }

        #endregion
    }
}
