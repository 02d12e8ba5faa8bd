using System.Collections.Generic;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class GridModel
    {
        public readonly ItemController[] Items = new ItemController[64];
        public readonly StaticPropController[] BackProps = new StaticPropController[64];
        public readonly StaticPropController[] FrontProps = new StaticPropController[64];
        public readonly DynamicPropController[] DynamicProps = new DynamicPropController[64];
        public readonly LinkedList<IUpdateItem> UpdateList = new LinkedList<IUpdateItem>();

        public long WorldVersion;
        public bool ItemSwapLocked;

        public ItemController this[int x, int y]
        {
            get { return Items[y * 8 + x]; }
            set { Items[y * 8 + x] = value; }
        }

        public ItemController this[Point p]
        {
            get { return this[p.X, p.Y]; }
        }

        public bool IsReady
        {
            get { return true; }
        }

        public void Busy()
        {
        }

        public void Ready()
        {
        }

        public static Vector3 WorldPos(int x, int y)
        {
            return Vector3.zero;
        }

        public static Vector3 WorldPos(Point p)
        {
            return WorldPos(p.X, p.Y);
        }

        public static Point GridPos(Vector2 pos)
        {
            return Point.Invalid;
        }

        public bool IsHole(int x, int y)
        {
            return false;
        }

        public bool IsMoveLocked(int x, int y)
        {
            return false;
        }

        public bool CanInteract(int x, int y)
        {
            return false;
        }

        public bool CheckNeighbors(int x, int y, int groupId, bool checkCell)
        {
            return false;
        }

        public int CountBlockStats()
        {
            return 0;
        }
    }
}
