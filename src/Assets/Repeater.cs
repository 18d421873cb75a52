/*
 * Defines Repeater, a DecoratorComponent with no members of its own. It is serialized as an empty
 * part under include number 102, and its copy constructor lets the base classes copy its child and
 * control subtrees.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Decorator component serialized as subtype 102 of DecoratorComponent.
    /// </summary>
    [ProtoContract(Name = @"Repeater")]
    internal class Repeater : DecoratorComponent
    {
        internal Repeater() { }

        public Repeater(Tree tree)
            : base(tree)
        {
        }

        public Repeater(Repeater original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Repeaters are ticked, they tick their child and start it over each time it completes, for as long as their control child allows, returning Running meanwhile."; }
        }

        #endregion
    }
}
