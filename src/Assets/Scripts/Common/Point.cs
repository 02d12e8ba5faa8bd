/*
 * An immutable grid coordinate compared by value, with (-1, -1) as the invalid marker.
 */
namespace Assets.Scripts.Common
{
    public struct Point
    {
        public static readonly Point Invalid = new Point(-1, -1);

        public readonly int X;
        public readonly int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// A point is valid only when both coordinates are zero or more.
        /// </summary>
        public bool IsValid
        {
            get { return X >= 0 && Y >= 0; }
        }

        public static bool operator ==(Point a, Point b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Point && (Point)obj == this;
        }

        public override int GetHashCode()
        {
            // Y * 8 + X is distinct for every cell of an 8-wide grid, so (3, 2) hashes to 19.
            return Y * 8 + X;
        }
    }
}
