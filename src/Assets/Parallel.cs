/*
 * Defines Parallel, an OutputComponent with no members of its own. Its constructors pass straight
 * to OutputComponent, whose copy constructor copies each child into the given tree, and
 * Description returns fixed text.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Output component serialized as subtype 104 of OutputComponent.
    /// </summary>
    [ProtoContract(Name = @"Parallel")]
    internal class Parallel : OutputComponent
    {
        internal Parallel() { }

        public Parallel(Tree tree)
            : base(tree)
        {
        }

        public Parallel(Parallel original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Parallels are ticked, they tick all their children in the same tick and return Running until the children's results complete the Parallel, with Success or Failure."; }
        }

        #endregion
    }
}
