/*
 * Point holds a pair of canvas coordinates, and Node gives each canvas asset one, starting at (0,
 * 0) from the field initializer. Node's copy constructor builds a new Point, so a copy and its
 * original never share one Point object.
 */
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// Position in the editor's canvas.
    /// </summary>
    [ProtoContract(Name = @"Point")]
    internal class Point
    {
        [ProtoMember(1, Name = @"X")]
        internal float m_X;

        [ProtoMember(2, Name = @"Y")]
        internal float m_Y;

        internal Point() { }

        public Point(float x, float y)
        {
            m_X = x;
            m_Y = y;
        }

        public float X { get { return m_X; } }

        public float Y { get { return m_Y; } }
    }

    /// <summary>
    /// Asset placed in the editor's canvas. Its position is never null.
    /// </summary>
    [ProtoContract(Name = @"Node")]
    [ProtoInclude(101, typeof(Component))]
    internal abstract class Node : Asset
    {
        [ProtoMember(1, Name = @"Position")]
        internal Point m_Position = new Point(0.0f, 0.0f);

        internal Node() { }

        public Node(Node original)
        {
            m_Position = new Point(original.m_Position.X, original.m_Position.Y);
        }

        #region Properties

        public Point Position
        {
            get { return m_Position; }
            set
            {
                // Point defines no ==, so this compares references: assigning new Point(0, 0) to a
                // node already at (0, 0) still marks it dirty, while assigning the same Point
                // object again does not.
                if (m_Position == value) { return; }
                m_Position = value;
                IsDirty = true;
            }
        }

        #endregion
    }
}
