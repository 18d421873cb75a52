/*
 * Defines Interrupter, a DecoratorComponent that adds only a Description. The parameterless
 * constructor serves the serializer, and the copy constructor relies on the base classes to copy
 * the output and control subtrees into the target tree.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Decorator component serialized as subtype 103 of DecoratorComponent.
    /// </summary>
    [ProtoContract(Name = @"Interrupter")]
    internal class Interrupter : DecoratorComponent
    {
        internal Interrupter() { }

        public Interrupter(Tree tree)
            : base(tree)
        {
        }

        public Interrupter(Interrupter original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Interrupters are ticked, they tick their child; if their control child succeeds meanwhile, the child is reset and the Interrupter returns Failure."; }
        }

        #endregion
    }
}
