/*
 * Builds a library with a Main tree and a Patrol tree that references Main, then forms a tree from
 * Main's Sequence. It saves the library to a file, reloads it with Serializer and lists each
 * loaded component with its position and parent. Last, it round-trips a BroadcastAvailable message
 * through memory.
 */
using Behave.Assets;
using Behave.Debugger;
using System;
using System.IO;
using System.Net;

namespace Behave.Example
{
    /// <summary>
    /// Builds a small library, forms a new tree from part of it, saves and loads it, and sends a
    /// debugger message through the serializer.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Library library = new Library();
            Tree main = library.Add(new Tree("Main", library));
            Sequence sequence = new Sequence(main);
            // A connection with a null source makes the Sequence the tree's root, and the listing
            // prints its parent as base.
            main.BaseConnection = new Connection(null, sequence);
            Behave.Assets.Action moveTo = new Behave.Assets.Action(main) { Name = "Move To!", Position = new Point(-60.0f, 140.0f) };
            new Connection(sequence, moveTo);
            new Connection(sequence, new Behave.Assets.Action(main) { Name = "Attack", Position = new Point(0.0f, 140.0f) });
            Decorator decorator = new Decorator(main) { Position = new Point(60.0f, 140.0f) };
            new Connection(sequence, decorator);
            // The trailing true is the form DecoratorComponent's copy constructor uses for a
            // control child, so the listing shows IsHealthy's parent as Decorator (control).
            new Connection(decorator, new Behave.Assets.Action(main) { Name = "IsHealthy", Position = new Point(60.0f, 210.0f) }, true);
            // This must come before Patrol's Reference is built: the Reference's constructor
            // evaluates parameters once, and gives values only to parameters the target's
            // components have at that moment.
            new Parameter(moveTo);

            Tree patrol = library.Add(new Tree("Patrol", library));
            patrol.BaseConnection = new Connection(null, new Reference(main, patrol));

            Tree formed = Component.FormNewTree(sequence);
            Console.WriteLine("Formed {0} from the Sequence of Main", formed);

            // Without an argument a new temporary file is used, and File.Create then overwrites
            // it.
            string path = args.Length > 0 ? args[0] : Path.GetTempFileName();
            Serializer serializer = new Serializer();
            using (FileStream file = File.Create(path)) { serializer.Serialize(file, library); }
            Library loaded;
            // No existing value is passed, so Deserialize returns new objects, and the listing
            // below reads those rather than the ones built above.
            using (FileStream file = File.OpenRead(path)) { loaded = (Library)serializer.Deserialize(file, null, typeof(Library)); }
            Console.WriteLine("Saved to and loaded from {0}", path);

            foreach (Tree tree in loaded.Trees)
            {
                Console.WriteLine("Tree {0}", tree);
                foreach (Component component in tree.Components)
                {
                    Behave.Assets.Action action = component as Behave.Assets.Action;
                    Reference reference = component as Reference;
                    // For example, a component with no input prints none, the Sequence prints
                    // base, and IsHealthy prints Decorator (control).
                    string parent = component.Input == null ? "none" : component.Input.From == null ? "base" : component.Input.From.GetType().Name + (component.Input.Control ? " (control)" : "");
                    Console.WriteLine("  {0}{1} at ({2}, {3}), parent {4}", component.GetType().Name,
                        action != null ? " " + action.Name : reference != null ? " to " + reference.Target : "",
                        component.Position.X, component.Position.Y, parent);
                }
            }

            MemoryStream message = new MemoryStream();
            serializer.Serialize(message, new BroadcastAvailable(new IPEndPoint(IPAddress.Loopback, 9000)));
            // Serialize leaves the stream at its end, so it must be rewound before reading.
            message.Position = 0;
            BroadcastAvailable broadcast = (BroadcastAvailable)serializer.Deserialize(message, null, typeof(BroadcastAvailable));
            Console.WriteLine("BroadcastAvailable from {0}", broadcast.EndPoint);
        }
    }
}
