/*
 * Defines Tester, a leaf Component with no members of its own. It is written through
 * Write(Component) as an empty part under number 105, which Read(Tester) turns back into a new
 * Tester.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Leaf component serialized as subtype 105 of Component.
    /// </summary>
    [ProtoContract(Name = @"Tester")]
    internal class Tester : Component
    {
        internal Tester() { }

        public Tester(Tree tree)
            : base(tree)
        {
        }

        public Tester(Tester original, Tree tree)
            : base(original, tree)
        {
        }

        #region Properties

        public override string Description
        {
            get { return "When Testers are ticked, they test a value on the IAgent given in the Tick call and return Success if the test holds and Failure if it does not."; }
        }

        #endregion
    }
}
