/*
 * Unit tests for the Behave asset model: trees of components linked by connections, parameters,
 * copying, deleting, forming new trees, dragging, agent blueprints and collections. xUnit builds a
 * new instance for each test, so every test starts from the same fixture and can change it freely.
 * Most tests change that fixture with static Component operations, then check positions,
 * connections, dirty flags and library contents.
 */
using Behave.Assets;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Action = Behave.Assets.Action;

namespace Behave.Tests
{
    public class AssetTests
    {
        /// <summary>
        /// Records each asset passed to OnChange, in order, so a test can count how many change
        /// notifications the editor received.
        /// </summary>
        private class EditorData : IEditorData
        {
            public readonly List<Asset> Changes = new List<Asset>();
            public void OnChange(Asset asset) { Changes.Add(asset); }
        }

        private readonly Library library = new Library();
        private readonly Tree tree;
        private readonly Sequence root;
        private readonly Action first, second;
        private readonly Decorator decorator;
        private readonly Action control;

        /// <summary>
        /// Sequence at the base with two actions and a decorator, whose control child is an action.
        /// </summary>
        public AssetTests()
        {
            tree = library.Add(new Tree("Main", library));
            root = new Sequence(tree) { Position = new Point(100.0f, 300.0f) };
            // A connection with a null source makes root the tree's base. The first test shows
            // that components count as not dangling only while a path leads to them from this
            // connection.
            tree.BaseConnection = new Connection(null, root);
            first = new Action(tree) { Name = "First", Position = new Point(50.0f, 400.0f) };
            second = new Action(tree) { Name = "Second" };
            decorator = new Decorator(tree);
            control = new Action(tree) { Name = "Control", Position = new Point(150.0f, 500.0f) };
            new Connection(root, first);
            new Connection(root, second);
            new Connection(root, decorator);
            // The extra true argument makes this connection the decorator's Control rather than an
            // ordinary output, which the first test checks through decorator.Control and
            // control.Input.
            new Connection(decorator, control, true);
        }

        [Fact]
        public void ComponentsReachedFromTheBaseConnectionAreNotDangling()
        {
            // The Reference is built with its target tree first and its owning tree second, so it
            // sits in Main and targets a new tree named Other.
            Component[] others = { new Writer(tree), new Tester(tree), new Selector(tree), new PrioritySelector(tree), new Parallel(tree), new Repeater(tree), new Interrupter(tree), new Reference(library.Add(new Tree("Other", library)), tree) };
            OutputComponent parent = decorator;
            foreach (Component component in others)
            {
                new Connection(parent, component);
                // Components that are not OutputComponents cannot take children, so the next
                // component is hung from the last parent that can.
                parent = component as OutputComponent ?? parent;
            }

            Assert.All(tree.Components, component => Assert.False(component.Dangling));
            Assert.Same(decorator.Control, control.Input);
            Assert.True(new Action(tree).Dangling);
            // Removing the base connection cuts every path from the base, so even first, which is
            // still wired to root, becomes dangling.
            tree.BaseConnection = null;
            Assert.True(first.Dangling);
        }

        [Fact]
        public void ChangesMarkDirtyAndTellTheEditor()
        {
            EditorData editor = new EditorData();
            Parameter parameter = new Parameter(first);
            first.EditorData = editor;
            // Setting IsDirty directly does not notify the editor, which is why Changes is still
            // empty.
            first.IsDirty = false;
            Assert.Empty(editor.Changes);

            // Parameter and owning component share a dirty state: marking the parameter dirty
            // marks first, and clearing first clears the parameter.
            parameter.IsDirty = true;
            Assert.True(first.IsDirty);
            first.IsDirty = false;
            Assert.False(parameter.IsDirty);

            // Names are cleaned on assignment: "Move To!" loses its space and punctuation and
            // becomes "MoveTo". The change marks the asset dirty and reaches the editor once.
            first.Name = "Move To!";
            Assert.Equal("MoveTo", first.Name);
            Assert.True(first.IsDirty);
            Assert.Equal(new Asset[] { first }, editor.Changes);

            // Assigning values equal to the current ones is not a change, so the asset stays clean
            // and the editor is not told again.
            first.IsDirty = false;
            first.Name = "MoveTo";
            first.Invert = false;
            Assert.False(first.IsDirty);
            Assert.Single(editor.Changes);
            // CleanName keeps letters, digits and underscores, turning "Move_1 (copy)!" into
            // "Move_1copy".
            Assert.Equal("Move_1copy", Library.CleanName("Move_1 (copy)!"));

            first.Comment = null;
            first.Comment = "again";
            Assert.Equal("again", first.Comment);
        }

        [Fact]
        public void ParametersReachTheReferencesThatTargetTheirTree()
        {
            Tree other = library.Add(new Tree("Other", library));
            // The reference lives in other and targets tree. Its ParameterValues follow the
            // parameters of tree's components, in the order they were added.
            Reference reference = new Reference(tree, other);
            Parameter parameter = new Parameter(first);
            new Parameter(second);

            Assert.Same(first, parameter.Component);
            Assert.Equal(new[] { parameter }, first.Parameters);
            Assert.Equal(new[] { parameter, second.Parameters[0] }, reference.ParameterValues.Select(value => value.Parameter));

            // Removing the selected parameter clears the selection and drops its value from the
            // reference. A second Remove finds nothing and returns false.
            tree.SelectedParameter = parameter;
            Assert.True(first.Remove(parameter));
            Assert.Null(tree.SelectedParameter);
            Assert.Equal(new[] { second.Parameters[0] }, reference.ParameterValues.Select(value => value.Parameter));
            Assert.False(first.Remove(parameter));
        }

        [Fact]
        public void ActionsTakeThreeParametersAndOtherComponentsOne()
        {
            // Non-action components take one parameter and actions take three.
            Assert.True(Component.CanAddParameter(root));
            new Parameter(root);
            Assert.False(Component.CanAddParameter(root));
            new Parameter(first);
            new Parameter(first);
            Assert.True(Component.CanAddParameter(first));
            new Parameter(first);
            Assert.False(Component.CanAddParameter(first));
        }

        [Fact]
        public void CopyCarriesParametersAndTheWholeSubtree()
        {
            new Parameter(control);
            Tree other = library.Add(new Tree("Other", library));
            // Copies root and its whole subtree into other, giving five components. Each copy
            // points to the new tree and keeps its position, and each parameter is copied as a new
            // object. The original tree keeps its five components.
            Sequence copy = (Sequence)Component.Copy(root, other);

            Assert.Equal(5, other.Components.Count);
            Assert.All(other.Components, component => Assert.Same(other, component.Tree));
            Assert.Equal(new[] { "First", "Second" }, new[] { ((Action)copy.Output[0].To).Name, ((Action)copy.Output[1].To).Name });
            Decorator decoratorCopy = (Decorator)copy.Output[2].To;
            Action controlCopy = (Action)decoratorCopy.Control.To;
            Assert.Equal("Control", controlCopy.Name);
            Assert.Same(decoratorCopy.Control, controlCopy.Input);
            Assert.Single(controlCopy.Parameters);
            Assert.NotSame(control.Parameters[0], controlCopy.Parameters[0]);
            Assert.Equal(400.0f, copy.Output[0].To.Position.Y);
            Assert.Equal(5, tree.Components.Count);
        }

        [Fact]
        public void DeleteTakesTheComponentOutAndLeavesItsChildrenDangling()
        {
            // Deleting the decorator removes it from root's outputs (three down to two), so
            // control has no path left from the base.
            Component.Delete(decorator);
            Assert.DoesNotContain(decorator, tree.Components);
            Assert.Equal(2, root.Output.Count);
            Assert.True(control.Dangling);
            Assert.False(first.Dangling);

            // Deleting the base component clears the tree's BaseConnection and the Input of each
            // of its children.
            Component.Delete(root);
            Assert.Null(tree.BaseConnection);
            Assert.True(first.Dangling);
            Assert.Null(first.Input);
        }

        [Fact]
        public void FormNewTreeMovesTheSubtreeBehindAReference()
        {
            // UniqueTreeName gives "NewTree" while that name is free. Once it is taken, the next
            // call yields "NewTree1".
            Tree existing = library.Add(new Tree(library.UniqueTreeName, library));
            Assert.Equal("NewTree", existing.Name);
            Connection input = decorator.Input;
            decorator.Position = new Point(200.0f, 400.0f);
            new Parameter(control);

            // Copies the decorator's subtree into a new library tree and puts a Reference to that
            // tree in the decorator's place, on the same input connection.
            Tree formed = Component.FormNewTree(decorator);

            Assert.Equal("NewTree1", formed.Name);
            Assert.Contains(formed, library.Trees);
            Decorator copy = (Decorator)formed.BaseConnection.To;
            // The subtree is shifted so its base lands at (0, 70): the decorator at (200, 400)
            // moves by (-200, -330), so control at (150, 500) ends at (-50, 170).
            Assert.Equal(new[] { 0.0f, 70.0f, -50.0f, 170.0f }, new[] { copy.Position.X, copy.Position.Y, copy.Control.To.Position.X, copy.Control.To.Position.Y });
            Assert.Equal(2, formed.Components.Count);

            Reference reference = (Reference)input.To;
            Assert.Same(formed, reference.Target);
            Assert.Same(root, reference.Input.From);
            // The reference takes the decorator's old position, and its single parameter value
            // comes from control's parameter, which now lives in the new tree.
            Assert.Equal(200.0f, reference.Position.X);
            Assert.Single(reference.ParameterValues);
            Assert.DoesNotContain(decorator, tree.Components);
            Assert.DoesNotContain(control, tree.Components);
            Assert.False(reference.Dangling);
        }

        [Fact]
        public void DragMovesTheComponentAndOptionallyItsSubtree()
        {
            // With false, only root moves: X goes 100 to 110 and first stays at Y 400. The default
            // call also moves the subtree, so first goes 400 to 380 and control 500 to 480.
            Component.Drag(root, new Point(10.0f, -20.0f), false);
            Assert.Equal(110.0f, root.Position.X);
            Assert.Equal(400.0f, first.Position.Y);

            Component.Drag(root, new Point(10.0f, -20.0f));
            Assert.Equal(120.0f, root.Position.X);
            Assert.Equal(380.0f, first.Position.Y);
            Assert.Equal(480.0f, control.Position.Y);
        }

        [Fact]
        public void AgentBlueprintsChangeOnlyWhenTheirTreesDo()
        {
            AgentBlueprint blueprint = library.Add(new AgentBlueprint("Guard"));
            // Add returns the tree it was given. Adding a tree twice, or removing one that was
            // never added, changes nothing and leaves the blueprint clean.
            Assert.Same(tree, blueprint.Add(tree));
            blueprint.IsDirty = false;
            blueprint.Add(tree);
            Assert.False(blueprint.Remove(new Tree("Absent", library)));
            Assert.False(blueprint.IsDirty);
            Assert.Single(blueprint.SupportedTrees);

            // This constructor registers the copy in the library and gives it its own list of
            // supported trees, so removing a tree from the original leaves the copy's list
            // unchanged.
            AgentBlueprint copy = new AgentBlueprint("Captain", blueprint, library);
            Assert.Equal(new[] { blueprint, copy }, library.AgentBlueprints);
            Assert.Equal(blueprint.SupportedTrees, copy.SupportedTrees);

            Assert.True(blueprint.Remove(tree));
            Assert.True(blueprint.IsDirty);
            Assert.Single(copy.SupportedTrees);
        }

        [Fact]
        public void CollectionsHoldRecordsAndKnowTheirPlace()
        {
            Collection collection = library.Add(new Collection("Stats"));
            Field field = new Field();
            collection.IsDirty = false;
            // A null record is ignored and does not mark the collection dirty. Add returns the
            // record and ignores a duplicate.
            collection.Add(null);
            Assert.False(collection.IsDirty);
            Assert.Same(field, collection.Add(field));
            collection.Add(field);
            Assert.Single(collection.Records);
            Assert.True(collection.Valid);

            // IDs follow the order in which collections were registered, 0 and then 1. The copy
            // holds the same record objects in its own list.
            Collection copy = new Collection("Copy", collection, library);
            Assert.Equal(0, collection.ID);
            Assert.Equal(1, copy.ID);
            Assert.Same(field, copy.Records[0]);
            Assert.True(collection.Remove(field));
            Assert.False(collection.Remove(field));
            Assert.Single(copy.Records);
        }
    }
}
