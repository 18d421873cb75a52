/*
 * Round-trips object graphs through a Serializer in memory and checks what comes back. The
 * RoundTrip helper writes an object with Serialize to a MemoryStream, rewinds it and reads it back
 * with Deserialize as the wanted type. The tests check shared references in a behaviour-tree
 * library and debugger messages, including fields that the reading type lacks. They also cover
 * graphs whose members point back at the root, and refusal of a type the serializer does not
 * handle.
 */
using Behave.Assets;
using Behave.Debugger;
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;
using Action = Behave.Assets.Action;

namespace Behave.Tests
{
    public class SerializerTests
    {
        /// <summary>
        /// Has no members and is used nowhere else here, so the serializer has nothing to handle it
        /// by; the last test relies on that.
        /// </summary>
        private class Unknown { }

        private readonly Serializer serializer = new Serializer();

        /// <summary>
        /// Writes value and reads it back as T; the cast throws if the stream yields something
        /// else. A fresh stream per call keeps each round trip independent.
        /// </summary>
        private T RoundTrip<T>(object value)
        {
            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, value);
            // Serialize leaves the stream position at the end, so without rewinding, Deserialize
            // would start reading there.
            stream.Position = 0;
            return (T)serializer.Deserialize(stream, null, typeof(T));
        }

        [Fact]
        public void ALibraryComesBackWithItsSharedObjectsShared()
        {
            Library library = new Library();
            Tree main = library.Add(new Tree("Main", library));
            Repeater repeater = new Repeater(main);
            main.BaseConnection = new Connection(null, repeater);
            Action action = new Action(main) { Name = "Attack", StringParameter = "sword", FloatParameter = 2.5f, Invert = true, Instant = true, Context = "Combat", Comment = "hits", Position = new Point(30.0f, 140.0f) };
            new Connection(repeater, action);
            // The test expects the connection made with the extra true argument to come back as
            // the repeater's Control rather than as an entry in Output.
            new Connection(repeater, new Writer(main), true);
            // This parameter is built on action, and the Reference in the other tree is expected
            // to link back to it after loading.
            Parameter parameter = new Parameter(action);
            Tree other = library.Add(new Tree("Other", library));
            other.BaseConnection = new Connection(null, new Reference(main, other));
            Collection collection = library.Add(new Collection("Stats"));
            collection.Add(new UtilityCurve());
            library.Add(new AgentBlueprint("Guard")).Add(main);

            Library loaded = RoundTrip<Library>(library);

            // Checks that the source graph still links parameter to action after it has been
            // written.
            Assert.Same(action, parameter.Component);
            Assert.Equal(new[] { "Main", "Other" }, loaded.Trees.Select(tree => tree.Name));
            Tree loadedMain = loaded.Trees[0];
            Assert.Same(loaded, loadedMain.Library);
            Repeater loadedRepeater = Assert.IsType<Repeater>(loadedMain.BaseConnection.To);
            Action loadedAction = Assert.IsType<Action>(loadedRepeater.Output[0].To);
            Assert.IsType<Writer>(loadedRepeater.Control.To);
            Assert.Same(loadedRepeater, loadedAction.Input.From);
            Assert.Same(loadedMain, loadedAction.Tree);
            // Components are expected back in creation order: repeater, action, then writer.
            Assert.Equal(new Component[] { loadedRepeater, loadedAction, loadedRepeater.Control.To }, loadedMain.Components);
            Assert.Equal(new object[] { "Attack", "sword", 2.5f, true, true, "Combat", "hits", 30.0f, 140.0f },
                new object[] { loadedAction.Name, loadedAction.StringParameter, loadedAction.FloatParameter, loadedAction.Invert, loadedAction.Instant, loadedAction.Context, loadedAction.Comment, loadedAction.Position.X, loadedAction.Position.Y });
            Assert.Same(loadedAction, loadedAction.Parameters[0].Component);

            Reference reference = Assert.IsType<Reference>(loaded.Trees[1].BaseConnection.To);
            Assert.Same(loadedMain, reference.Target);
            // The parameter reached through the second tree must be the very object found through
            // the first, so a shared object is not duplicated on load.
            Assert.Same(loadedAction.Parameters[0], reference.ParameterValues[0].Parameter);
            Assert.IsType<UtilityCurve>(loaded.Collections[0].Records[0]);
            Assert.Equal(0, loaded.Collections[0].ID);
            Assert.Same(loadedMain, loaded.AgentBlueprints[0].SupportedTrees[0]);
            // A freshly loaded graph must come back with nothing marked dirty.
            Assert.False(loaded.IsDirty || loadedMain.IsDirty || loadedAction.IsDirty || loadedMain.BaseConnection.IsDirty);
        }

        [Fact]
        public void DebuggerMessagesComeBackAsWritten()
        {
            BroadcastAvailable broadcast = new BroadcastAvailable(new IPEndPoint(IPAddress.Loopback, 9000));
            BroadcastAvailable loadedBroadcast = RoundTrip<BroadcastAvailable>(broadcast);
            Assert.Equal(broadcast.EndPoint, loadedBroadcast.EndPoint);
            Assert.Equal(broadcast.Ticks, loadedBroadcast.Ticks);

            AddAgent agent = RoundTrip<AddAgent>(new AddAgent { ID = 7, Name = "Guard" });
            Assert.Equal(7, agent.ID);
            Assert.Equal("Guard", agent.Name);
            Assert.IsType<InitialStateEnd>(RoundTrip<InitialStateEnd>(new InitialStateEnd()));
            Assert.IsType<Ping>(RoundTrip<Ping>(new Ping()));

            // Reads the BroadcastAvailable bytes as InitialStateEnd, which lacks its fields.
            // Writing that object again must still yield the same endpoint and ticks, so unknown
            // fields are carried along.
            InitialStateEnd unknownFields = RoundTrip<InitialStateEnd>(broadcast);
            BroadcastAvailable kept = RoundTrip<BroadcastAvailable>(unknownFields);
            Assert.Equal(broadcast.EndPoint, kept.EndPoint);
            Assert.Equal(broadcast.Ticks, kept.Ticks);
        }

        [Fact]
        public void TheRootResolvesWhenItsMembersPointBackAtIt()
        {
            Library library = new Library();
            Tree tree = library.Add(new Tree("Main", library));
            Interrupter interrupter = new Interrupter(tree);
            tree.BaseConnection = new Connection(null, interrupter);
            new Connection(interrupter, new Selector(tree));

            Tree loaded = RoundTrip<Tree>(tree);
            Assert.All(loaded.Components, component => Assert.Same(loaded, component.Tree));
            Assert.Same(loaded, loaded.Library.Trees[0]);

            Component root = RoundTrip<Component>(interrupter);
            Assert.IsType<Interrupter>(root);
            // When only the interrupter is serialized, its input connection must come back
            // pointing at the loaded interrupter itself.
            Assert.Same(root, root.Input.To);
            Assert.IsType<Selector>(((Interrupter)root).Output[0].To);
        }

        [Fact]
        public void ATypeTheModelDoesNotKnowIsRefused()
        {
            // Serializing an instance of Unknown must throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => serializer.Serialize(new MemoryStream(), new Unknown()));
        }
    }
}
