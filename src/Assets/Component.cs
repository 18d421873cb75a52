/*
 * Base class for every node placed on a behaviour tree. It records the owning tree, the incoming
 * connection, the invert and instant flags, a context name, a comment and a parameter list, and
 * protobuf-net serializes five derived kinds through ProtoInclude tags 101 to 105. Constructing a
 * component registers it with its tree, and the copying constructor also clones each parameter
 * onto the copy. Pack clears each parameter's back-link to its component and Unpack restores it.
 * Static helpers copy a component into another tree, delete it along with its links, move it with
 * its subtree, and lift a component into a new tree with a Reference node left in its place.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Behave.Assets
{
    [ProtoContract(Name = @"Component")]
    [ProtoInclude(101, typeof(OutputComponent))]
    [ProtoInclude(102, typeof(Reference))]
    [ProtoInclude(103, typeof(Action))]
    [ProtoInclude(104, typeof(Writer))]
    [ProtoInclude(105, typeof(Tester))]
    internal abstract class Component : Node
    {
        /// <summary>
        /// Vertical offset at which FormNewTree places the root of a newly formed tree.
        /// </summary>
        public const float kDefaultYPosition = 70.0f;

        [ProtoMember(1, Name = @"Tree", AsReference = true)]
        internal Tree m_Tree;

        [ProtoMember(2, Name = @"Input", AsReference = true)]
        internal Connection m_Input;

        [ProtoMember(3, Name = @"Invert")]
        internal bool m_Invert = false;

        [ProtoMember(4, Name = @"Instant")]
        internal bool m_Instant = false;

        #region Internal (used by serialization. Can be overridden in derived classes if needed)

        [ProtoMember(5, Name = @"Context")]
        internal string m_Context = string.Empty;

        [ProtoMember(6, Name = @"Comment")]
        internal string m_Comment = string.Empty;

        [ProtoMember(7, Name = @"Parameters", AsReference = true)]
        internal List<Parameter> m_Parameters = new List<Parameter>();

        internal Component() { }

        public Component(Tree tree)
        {
            m_Tree = tree;
            // Registration happens here, so constructing a component is enough to put it on the
            // tree.
            m_Tree.Add(this);
        }

        public Component(Component original, Tree tree)
            : base(original)
        {
            m_Tree = tree;
            m_Tree.Add(this);
            m_Invert = original.m_Invert;
            m_Instant = original.m_Instant;
            m_Context = original.m_Context;
            m_Comment = original.m_Comment;

            // Runs after the copy is on its tree; each clone gets this copy as its owner, and the
            // returned object is not kept here.
            foreach (var param in original.Parameters)
            {
                new Parameter(param, this);
            }
        }

        internal virtual void Pack()
        {
            foreach (Parameter parameter in m_Parameters)
            {
                // Until Unpack runs, every parameter's back-link is null; Unpack restores it from
                // this component's list.
                parameter.m_Component = null;
            }
        }

        internal virtual void Unpack()
        {
            foreach (Parameter parameter in m_Parameters)
            {
                parameter.m_Component = this;
            }
        }

        #endregion

        /// <summary>
        /// The component is dirty if it or any of its parameters is; assigning false clears each
        /// parameter first, while assigning true marks only the component.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty) { return true; }
                foreach (Parameter parameter in m_Parameters) { if (parameter.IsDirty) { return true; } }
                return false;
            }
            set
            {
                if (value == false) { foreach (Parameter parameter in m_Parameters) { parameter.IsDirty = false; } }
                base.IsDirty = value;
            }
        }

        public abstract string Description { get; }

        #region Properties

        public Tree Tree { get { return m_Tree; } }

        public int ID { get { return m_Tree.ComponentID(this); } }

        /// <summary>
        /// Dangling indicates whether the component is part of the desired node tree. A node is dangling if it isn't tied back to the root node in the tree.
        /// </summary>
        public bool Dangling
        {
            get
            {
                // Walks upward through each node's input. Example: root R holds the tree's
                // BaseConnection B, whose From is null, and child C has input c1 from R; the loop
                // visits c1, then B, finds B.From is null and returns false because B is the base
                // connection. The body returns before conn.From.Input would be read with a null
                // From.
                for (Connection conn = Input; conn != null; conn = conn.From.Input)
                {
                    if (conn.From == null) { return !(Tree.BaseConnection == conn); }
                }

                // Reached when some node on the way up has no input, which counts as dangling.
                return true;
            }
        }

        public Connection Input
        {
            get { return m_Input; }
            set
            {
                if (m_Input == value) { return; }
                m_Input = value;
                IsDirty = true;
            }
        }

        public bool Invert
        {
            get { return m_Invert; }
            set
            {
                if (m_Invert == value) { return; }
                m_Invert = value;
                IsDirty = true;
            }
        }

        public virtual bool Instant
        {
            get { return m_Instant; }
            set
            {
                if (m_Instant == value) { return; }
                m_Instant = value;
                IsDirty = true;
            }
        }

        public string Context
        {
            get { return string.IsNullOrEmpty(m_Context) ? string.Empty : m_Context; }
            set
            {
                // A null m_Context skips the check and always writes; null or empty input is
                // stored as string.Empty.
                if (m_Context != null && m_Context.Equals(value)) { return; }
                m_Context = string.IsNullOrEmpty(value) ? string.Empty : Library.CleanName(value);
                IsDirty = true;
            }
        }

        public string Comment
        {
            get { return m_Comment; }
            set
            {
                if (string.Equals(m_Comment, value)) { return; }
                m_Comment = value;
                IsDirty = true;
            }
        }

        #endregion

        #region Children

        public ReadOnlyCollection<Parameter> Parameters { get { return m_Parameters.AsReadOnly(); } }

        #endregion

        #region Methods

        public virtual bool Valid { get { return true; } }

        public Parameter Add(Parameter parameter)
        {
            if (m_Parameters.Contains(parameter)) { return parameter; }
            m_Parameters.Add(parameter);

            // Every Reference in the library whose target is this component's tree re-evaluates
            // its parameters; the walk covers all components of all trees.
            foreach (Tree tree in m_Tree.Library.Trees)
            {
                foreach (Component component in tree.Components)
                {
                    Reference reference = component as Reference;
                    if (reference != null && reference.Target == m_Tree) { reference.EvaluateParameters(); }
                }
            }

            IsDirty = true;
            return parameter;
        }

        public bool Remove(Parameter parameter)
        {
            if (m_Parameters.Contains(parameter) == false) { return false; }
            // Clears the tree's selection first so it cannot stay on a removed parameter; removal
            // then re-evaluates only through this tree.
            if (parameter.Component.Tree.SelectedParameter == parameter) { parameter.Component.Tree.SelectedParameter = null; }
            m_Parameters.Remove(parameter);
            m_Tree.EvaluateParameters();
            IsDirty = true;
            return true;
        }

        /// <summary>
        /// Returns -1 when the parameter is not on this component.
        /// </summary>
        public int ParameterID(Parameter parameter)
        {
            return m_Parameters.IndexOf(parameter);
        }

        public static Component Copy(Component original, Tree destinationTree)
        {
            // Reflection looks for a public constructor taking the runtime type and a Tree, such
            // as Action(Action, Tree); for a subclass without one, GetConstructor returns null and
            // the Invoke call throws a NullReferenceException.
            return (Component)original.GetType().GetConstructor(new Type[2] { original.GetType(), typeof(Tree) }).
                Invoke(new object[2] { original, destinationTree });
        }

        public static void Delete(Component component)
        {
            // Remove component from tree
            component.Tree.Remove(component);

            // Disconnect this component from its parent if it isn't the root.
            if (component.Input != null)
            {
                // A null From marks the tree's root link, so the tree's base connection is cleared
                // instead of a parent's output.
                if (component.Input.From != null) { component.Input.From.RemoveOutput(component.Input); }
                else { component.Tree.BaseConnection = null; }
                component.Input.To = null;
                component.Input = null;
            }

            // Disconnect all connections from this component to its children if applicable.
            OutputComponent oc = component as OutputComponent;
            if (oc != null)
            {
                foreach (Connection connection in oc.Output)
                {
                    // The connections stay in this component's output list with To cleared, so the
                    // children remain on the tree with no input.
                    if (connection.To != null) { connection.To.Input = null; connection.To = null; }
                }
            }

            // Disconnect control connection from this component to its children if applicable.
            DecoratorComponent dc = component as DecoratorComponent;
            if (dc != null && dc.Control != null && dc.Control.To != null) { dc.Control.To.Input = null; dc.Control.To = null; }
        }

        public static Tree FormNewTree(Component component)
        {
            // Create new tree
            Tree tree = component.m_Tree.Library.Add(new Tree(component.m_Tree.Library.UniqueTreeName, component.m_Tree.Library));

            // Copy component to new tree, set it as base node and set its position them in the neighborhood of origo
            tree.SelectedComponent = Copy(component, tree);
            // A connection with no From is the tree's root link; the constructor also sets the
            // copy's Input to it.
            tree.BaseConnection = new Connection(null, tree.SelectedComponent);
            // Moves the copy and its subtree so the copy lands at x 0, y kDefaultYPosition: a copy
            // at (120, 40) is dragged by (-120, 30) and ends at (0, 70).
            Drag(tree.SelectedComponent, new Point(-tree.SelectedComponent.Position.X, -tree.SelectedComponent.Position.Y + kDefaultYPosition), true);

            // Create a reference node in its place
            Component replacedReference = new Reference(tree, component.m_Tree);
            replacedReference.Position = component.Position;

            // Connect the new reference node to the place's old parent if applicable
            if (component.m_Input != null)
            {
                // The parent's connection object is reused, so its place in the parent's output
                // list is kept while its To now points at the reference; clearing
                // component.m_Input keeps Delete below from detaching the parent.
                replacedReference.m_Input = component.m_Input;
                replacedReference.m_Input.To = replacedReference;
                component.m_Input = null;
            }

            // Purge the old component's sub tree if the component is a branch (isn't a leaf node and thus can have a child structure)
            if (component is OutputComponent) { ((OutputComponent)component).PurgeSubTree(); }

            // Delete the component from its old location
            Delete(component);

            return tree;
        }

        public static bool CanAddParameter(Component component)
        {
            // Any component may hold one parameter and an Action up to three: an Action with 2
            // returns true, an Action with 3 returns false, and a Writer with 1 returns false.
            if (component.Parameters.Count < 1) { return true; }
            return component is Action && component.Parameters.Count < 3;
        }

        public static void Drag(Component component, Point drag, bool subtree = true)
        {
            component.Position = new Point(
                component.Position.X + drag.X,
                component.Position.Y + drag.Y);

            if (subtree)
            {
                OutputComponent oc = component as OutputComponent;
                if (oc != null)
                {
                    // The recursion follows both output and control links, so the subtree keeps
                    // its layout relative to the dragged node.
                    foreach (Connection connection in oc.Output) { Drag(connection.To, drag, true); }

                    DecoratorComponent dc = oc as DecoratorComponent;
                    if (dc != null && dc.Control != null) { Drag(dc.Control.To, drag, true); }
                }
            }
        }

        #endregion

        /// <summary>
        /// The base version changes nothing and returns false.
        /// </summary>
        public virtual bool ReplaceReferences(Asset original, Asset replacement)
        {
            return false;
        }
    }
}
