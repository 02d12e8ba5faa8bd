using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemController
    {
        public readonly GridModel Grid;
        public readonly GameContext Context;
        public int GroupId;
        public int X;
        public int Y;
        public GameModel.EffectType Effect;

        private ItemState state;

        public ItemController(int groupId, GridModel grid, GameContext context)
        {
            GroupId = groupId;
            Grid = grid;
            Context = context;
        }

        public void SetState(ItemState newState)
        {
            GenericState.SwitchState(ref state, newState);
        }

        public void Update(float deltaTime, float time)
        {
        }

        public static Vector3 PropPosition(GameModel.PropType propType)
        {
            return Vector3.zero;
        }
    }
}
