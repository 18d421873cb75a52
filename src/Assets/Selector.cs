/*
 * Defines Selector, an OutputComponent that adds only fixed Description text. It is written as an
 * empty part under include number 102, and the parameterless constructor is the one its serializer
 * Read calls.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Output component serialized as subtype 102 of OutputComponent.
    /// </summary>
    [ProtoContract(Name = @"Selector")]
    internal class Selector : OutputComponent
    {
        internal Selector() { }

        public Selector(Tree tree)
            : base(tree)
        {
        }

        public Selector(Selector original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Selectors are ticked, they tick their children in order. A child returning Success or Running is returned at once; once every child has returned Failure, the Selector returns Failure."; }
        }

        #endregion
    }
}
