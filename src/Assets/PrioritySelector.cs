/*
 * Defines PrioritySelector, an OutputComponent without members of its own. The serializer writes
 * an empty part for it under include number 103 and reads that part back with the parameterless
 * constructor, and copying children is left to OutputComponent.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Output component serialized as subtype 103 of OutputComponent.
    /// </summary>
    [ProtoContract(Name = @"PrioritySelector")]
    internal class PrioritySelector : OutputComponent
    {
        internal PrioritySelector() { }

        public PrioritySelector(Tree tree)
            : base(tree)
        {
        }

        public PrioritySelector(PrioritySelector original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When PrioritySelectors are ticked, they tick their children by priority, starting over from the highest each tick, and return the result of the first child that does not fail. If all fail, Failure is returned."; }
        }

        #endregion
    }
}
