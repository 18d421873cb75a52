/*
 * Defines Decorator, a DecoratorComponent with no members of its own: the serializer creates it
 * through the internal parameterless constructor, and the copy constructor leaves copying of
 * output and control children to its base classes.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Decorator component serialized as subtype 101 of DecoratorComponent.
    /// </summary>
    [ProtoContract(Name = @"Decorator")]
    internal class Decorator : DecoratorComponent
    {
        internal Decorator() { }

        public Decorator(Tree tree)
            : base(tree)
        {
        }

        public Decorator(Decorator original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Decorators are ticked, their tick method on the IAgent given in the Tick call, or their control child, decides whether their child is ticked; the child's result is then returned."; }
        }

        #endregion
    }
}
