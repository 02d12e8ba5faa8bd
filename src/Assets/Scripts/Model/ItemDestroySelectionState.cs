/*
 * Drives the destruction of items by bonus effects. A MagicColor item enters this state to destroy
 * every idle item of one group, and after MagicDestroyDelay it destroys itself. SetOff and the
 * three static effects clear a 3x3 block, a column or a row. Each of them plays the effect's
 * particles and sound, then hands every affected cell to DestroyCell, which starts an
 * ItemSimpleDestroyState there. Because those states can call SetOff in turn, bonuses caught in a
 * blast chain into further blasts.
 */
using Assets.Scripts.Runtime;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemDestroySelectionState : ItemState
    {
        private readonly int groupId;
        /// <summary>
        /// Counts down in Update; when it runs out, the magic item itself is destroyed.
        /// </summary>
        private float delay = Constants.MagicDestroyDelay;

        public ItemDestroySelectionState(ItemController item, int groupId) : base(item, true)
        {
            this.groupId = groupId;
        }

        public override void PostInitialize()
        {
            base.PostInitialize();
            Play(item.Context, EffectType.MagicColor, GridModel.WorldPos(item.X, item.Y));
            // Targets skip MagicColor items, so neither this item nor another magic item is
            // removed by the colour sweep.
            foreach (ItemController target in item.Grid.Items)
            {
                if (target != null && target.GroupId == groupId && target.Effect != EffectType.MagicColor)
                {
                    DestroyCell(item.Context, target.X, target.Y, true, true);
                }
            }
        }

        public override void Update(float deltaTime)
        {
            delay -= deltaTime;
            if (delay <= 0f)
            {
                // The magic item clears its props and scores 1, but its own effect is not set off
                // again.
                item.SetState(new ItemSimpleDestroyState(item, 0f, true, false, 1));
            }
        }

        public static void SetOff(ItemController item)
        {
            // Only the three line and area bonuses fire; an item with any other effect is
            // destroyed without a blast.
            switch (item.Effect)
            {
                case EffectType.NearbyBonus3X3:
                    NineCellsMagicEffect(item.Context, item.X, item.Y, true, true);
                    break;
                case EffectType.BonusHorizontal:
                    HorizontalMagicEffect(item.Context, item.Y, true, true);
                    break;
                case EffectType.BonusVertical:
                    VerticalMagicEffect(item.Context, item.X, true, true);
                    break;
            }
        }

        public static void NineCellsMagicEffect(GameContext context, int x, int y, bool chained, bool scored)
        {
            Play(context, EffectType.NearbyBonus3X3, GridModel.WorldPos(x, y));
            for (int i = 0; i < 9; i++)
            {
                // Offsets run from -1 to 1 on both axes; for example i = 5 gives (x + 1, y), and i
                // = 4 is the centre cell itself.
                DestroyCell(context, x + i % 3 - 1, y + i / 3 - 1, chained, scored);
            }
        }

        public static void VerticalMagicEffect(GameContext context, int x, bool chained, bool scored)
        {
            // The midpoint of rows 3 and 4 is world y = 0, so the column effect is centred on the
            // grid vertically.
            Play(context, EffectType.BonusVertical, (GridModel.WorldPos(x, 3) + GridModel.WorldPos(x, 4)) / 2f);
            for (int y = 0; y < Constants.GridHeight; y++)
            {
                DestroyCell(context, x, y, chained, scored);
            }
        }

        public static void HorizontalMagicEffect(GameContext context, int y, bool chained, bool scored)
        {
            Play(context, EffectType.BonusHorizontal, (GridModel.WorldPos(3, y) + GridModel.WorldPos(4, y)) / 2f);
            for (int x = 0; x < Constants.GridWidth; x++)
            {
                DestroyCell(context, x, y, chained, scored);
            }
        }

        private static void Play(GameContext context, EffectType effect, Vector3 position)
        {
            MainModel.Instance.MapMagicPools[effect].Play(MainModel.Instance.PlayField.transform.TransformPoint(position));
            Sounds.PlaySound(context.MapEffectStyles[effect].SoundExplode);
        }

        private static void DestroyCell(GameContext context, int x, int y, bool chained, bool scored)
        {
            // Off-grid and empty cells are ignored. Items that are not idle, including any already
            // being destroyed, keep their current state, so a chain does not start a second
            // destroy on the same item.
            ItemController item = GridModel.IsInside(x, y) ? context.Grid[x, y] : null;
            if (item != null && item.IsIdle)
            {
                // Chained blasts wait MagicDestroyDelay before going off; unscored ones pass 0 to
                // the destroy state.
                item.SetState(new ItemSimpleDestroyState(item, chained ? Constants.MagicDestroyDelay : 0f, true, true, scored ? 1 : 0));
            }
        }
    }
}
