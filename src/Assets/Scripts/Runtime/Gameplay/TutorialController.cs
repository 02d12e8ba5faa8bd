/*
 * Runs the scripted tutorial steps of the first levels, keyed by the level index and by which
 * TutorialType keys the player's CompletedTutorials dictionary already holds. OnStart picks a
 * tutorial random seed before a level plays. OnContinue shows the pending step's overlay, label,
 * hand and arrow, or its static panel. IsSwapAllowed, IsHintAllowed and IsPowerFree restrict input
 * while a step is pending. OnSwapEnd and OnPowerActivated record a step by adding its key and then
 * call OnContinue, so the next pending step on the same level appears. A step counts as done when
 * its key is present; the stored bool is never read.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public static class TutorialController
    {
        /// <summary>
        /// Only the first tutorial of levels 0 to 3 gets its own seed. Every other case falls
        /// through to TutorialType.None. For example, level 1 with TutorialLock recorded gets None
        /// even while TutorialLockVictory is still pending.
        /// </summary>
        public static void OnStart(GameContext context)
        {
            int level = context.LevelIndex;
            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;

            if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMove))
            {
                Rnd.SetupTutorialSeed(TutorialType.TutorialMove);
            }
            else if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLock))
            {
                Rnd.SetupTutorialSeed(TutorialType.TutorialLock);
            }
            else if (level == 2 && !completed.ContainsKey(TutorialType.TutorialSpider))
            {
                Rnd.SetupTutorialSeed(TutorialType.TutorialSpider);
            }
            else if (level == 3 && !completed.ContainsKey(TutorialType.TutorialPower))
            {
                Rnd.SetupTutorialSeed(TutorialType.TutorialPower);
            }
            else
            {
                Rnd.SetupTutorialSeed(TutorialType.None);
            }
        }

        /// <summary>
        /// Clears the overlay and every tutorial panel first, so the visuals of a step just
        /// completed are gone before the chain shows at most one new step. Branches are ordered per
        /// level: on level 0, Move is shown until it is recorded, then MixMatch. If no step is
        /// pending, everything stays hidden. Only ActivateTutorial turns the overlay back on, so
        /// the panels for levels 4 to 6 appear without it.
        /// </summary>
        public static void OnContinue(GameContext context)
        {
            MenuBinding menu = MainModel.Instance.Menu;
            int level = context.LevelIndex;
            menu.GameMenu.PanelOverlay.SetActive(false);
            menu.TutorialMenu.HideAll();

            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;
            if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMove))
            {
                // The hand slides from cell (3,3) to (2,3). This matches the only swap
                // IsSwapAllowed accepts while this step is pending.
                ActivateTutorial(3, 3, 2, 3, "Tutorial Move", true);
                RestoreSelection(context);
            }
            else if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMixMatch))
            {
                // The hand is hidden, so only the label and the arrow pointing at (5,2) are
                // visible. The (0,0) target just gives the hidden tween an end point.
                ActivateTutorial(5, 2, 0, 0, "Tutorial Block", false);
                ShowSelection(context, 5, 2);
            }
            else if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLock))
            {
                ActivateTutorial(3, 3, 2, 3, "Tutorial Lock", true);
                RestoreSelection(context);
            }
            else if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLockVictory))
            {
                ActivateTutorial(5, 2, 0, 0, "Tutorial Lock Victory", false);
                ShowSelection(context, 5, 2);
            }
            else if (level == 2 && !completed.ContainsKey(TutorialType.TutorialSpider))
            {
                ActivateTutorial(2, 2, 2, 2, "Tutorial Spider", false);
                ShowSelection(context, 2, 2);
            }
            else if (level == 2 && !completed.ContainsKey(TutorialType.TutorialSpiderVictory))
            {
                ActivateTutorial(5, 2, 0, 0, "Tutorial Spider Victory", false);
                ShowSelection(context, 5, 2);
            }
            else if (level == 3 && !completed.ContainsKey(TutorialType.TutorialPower))
            {
                ActivateTutorial(3, 4, 3, 3, "Tutorial Power", true);
                RestoreSelection(context);
            }
            else if (level == 3 && !completed.ContainsKey(TutorialType.TutorialD))
            {
                ActivateTutorial(5, 2, 0, 0, "Tutorial Skull", false);
                // RestoreSelection selects nothing here, because its level 3 branch needs
                // TutorialPower to be missing, and the branch above has already ruled that out.
                RestoreSelection(context);
            }
            else if (level == 4 && !completed.ContainsKey(TutorialType.TutorialSquare))
            {
                // Levels 4 to 6 show a static panel instead of a hand. These steps are completed
                // by OnPowerActivated, not by OnSwapEnd.
                menu.TutorialMenu.TutorialNineCells.SetActive(true);
            }
            else if (level == 5 && !completed.ContainsKey(TutorialType.TutorialHorizontal))
            {
                menu.TutorialMenu.TutorialHorizontal.SetActive(true);
            }
            else if (level == 6 && !completed.ContainsKey(TutorialType.TutorialVertical))
            {
                menu.TutorialMenu.TutorialVertical.SetActive(true);
            }
            else if (level == 7 && !completed.ContainsKey(TutorialType.TutorialHole))
            {
                // No selection is set for this step. It is recorded at the next swap end on level
                // 7.
                ActivateTutorial(6, 4, 0, 0, "Tutorial Hole", false);
            }
        }

        /// <summary>
        /// (x1,y1) is where the hand starts and where the arrow points; (x2,y2) is where the hand
        /// tweens to. Each grid cell goes from play-field local space to world space, then through
        /// the main camera's viewport into the interface camera's world space. This makes the UI
        /// marker sit over the same screen spot as the board cell.
        /// </summary>
        static void ActivateTutorial(int x1, int y1, int x2, int y2, string textKey, bool hand)
        {
            MainModel model = MainModel.Instance;
            model.Menu.GameMenu.PanelOverlay.SetActive(true);
            TutorialMenuBinding tutorial = model.Menu.TutorialMenu;
            tutorial.TutorialRoot.SetActive(true);
            tutorial.Label.text = Localization.Get(textKey);

            Vector3 cell1 = model.PlayField.transform.TransformPoint(GridModel.WorldPos(x1, y1));
            Vector3 cell2 = model.PlayField.transform.TransformPoint(GridModel.WorldPos(x2, y2));

            // The viewport point is the frame both cameras share. The same viewport coordinates in
            // the interface camera land on the same screen pixel the main camera drew the cell at.
            cell1 = model.MainCamera.WorldToViewportPoint(cell1);
            cell1 = model.InterfaceCamera.ViewportToWorldPoint(cell1);
            // Zeroing z keeps the marker on the UI plane, whatever depth the interface camera's
            // conversion produced.
            cell1.z = 0;
            cell2 = model.MainCamera.WorldToViewportPoint(cell2);
            cell2 = model.InterfaceCamera.ViewportToWorldPoint(cell2);
            cell2.z = 0;

            tutorial.Sprite.position = cell1;
            tutorial.Sprite.gameObject.SetActive(hand);
            // The hand moves back and forth between the two cells once per second. The tween also
            // runs when the hand is hidden.
            TweenPosition pos = TweenPosition.Begin(tutorial.Sprite.gameObject, 1, cell2, true);
            pos.style = UITweener.Style.PingPong;

            // The arrow is turned toward cell1, measured from its own position. Atan2 gives the
            // angle from the +x axis, and the +90 offsets the sprite a quarter turn from it. For
            // example, a target straight to the right gives angle 0 and a rotation of 90 degrees.
            Vector3 direction = (cell1 - tutorial.Arrow.transform.position).normalized;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            tutorial.Arrow.transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
            // The height is the rounded local distance from the arrow to the hand, minus 45, so
            // the arrow stops short of the hand.
            tutorial.Arrow.height = Mathf.RoundToInt(Vector2.Distance(tutorial.Arrow.transform.localPosition, tutorial.Sprite.transform.localPosition)) - 45;
        }

        /// <summary>
        /// While the first step of level 0, 1 or 3 is pending, only the demonstrated swap is
        /// accepted, in either direction. Levels 4 to 6 reject every swap until their power is
        /// used. All other cases are unrestricted, including level 2 and every second step.
        /// Example: on level 0, (2,3) to (3,3) returns true, but (3,3) to (3,4) returns false.
        /// </summary>
        public static bool IsSwapAllowed(GameContext context, int x1, int y1, int x2, int y2)
        {
            int level = context.LevelIndex;
            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;
            if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMove))
            {
                // && binds tighter than ||, so this compares two complete coordinate tuples, one
                // for each swap direction.
                return x1 == 3 && y1 == 3 && x2 == 2 && y2 == 3 || x1 == 2 && y1 == 3 && x2 == 3 && y2 == 3;
            }
            if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLock))
            {
                return x1 == 3 && y1 == 3 && x2 == 2 && y2 == 3 || x1 == 2 && y1 == 3 && x2 == 3 && y2 == 3;
            }
            if (level == 3 && !completed.ContainsKey(TutorialType.TutorialPower))
            {
                return x1 == 3 && y1 == 4 && x2 == 3 && y2 == 3 || x1 == 3 && y1 == 3 && x2 == 3 && y2 == 4;
            }
            if (level == 4 && !completed.ContainsKey(TutorialType.TutorialSquare))
            {
                return false;
            }
            if (level == 5 && !completed.ContainsKey(TutorialType.TutorialHorizontal))
            {
                return false;
            }
            if (level == 6 && !completed.ContainsKey(TutorialType.TutorialVertical))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks hints in the same cases where IsSwapAllowed restricts swaps, so a hint never
        /// points at a move the tutorial would reject.
        /// </summary>
        public static bool IsHintAllowed(GameContext context)
        {
            int level = context.LevelIndex;
            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;
            if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMove)) return false;
            if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLock)) return false;
            if (level == 3 && !completed.ContainsKey(TutorialType.TutorialPower)) return false;
            if (level == 4 && !completed.ContainsKey(TutorialType.TutorialSquare)) return false;
            if (level == 5 && !completed.ContainsKey(TutorialType.TutorialHorizontal)) return false;
            if (level == 6 && !completed.ContainsKey(TutorialType.TutorialVertical)) return false;
            return true;
        }

        /// <summary>
        /// Re-selects the source cell of the demonstrated swap for the three hand-guided first
        /// steps. Each cell matches the x1,y1 given to ActivateTutorial for that step. The level
        /// conditions exclude each other, so at most one branch runs.
        /// </summary>
        public static void RestoreSelection(GameContext context)
        {
            int level = context.LevelIndex;
            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;
            if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMove))
            {
                ShowSelection(context, 3, 3);
            }
            if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLock))
            {
                ShowSelection(context, 3, 3);
            }
            if (level == 3 && !completed.ContainsKey(TutorialType.TutorialPower))
            {
                ShowSelection(context, 3, 4);
            }
        }

        /// <summary>
        /// Sets both the context's logical selection and the visible marker, so game state and
        /// display agree. The marker uses the cell position directly as a local position.
        /// </summary>
        static void ShowSelection(GameContext context, int x, int y)
        {
            context.SetSelection(new Point(x, y));
            MainModel.Instance.Selection.transform.localPosition = GridModel.WorldPos(x, y);
            MainModel.Instance.Selection.gameObject.SetActive(true);
        }

        public static void OnSwapBegin(GameContext context)
        {
        }

        /// <summary>
        /// Any finished swap records exactly one pending swap-driven step for the level, then shows
        /// the next one. Each branch checks ContainsKey before calling Add, which keeps
        /// Dictionary.Add from throwing on a key that already exists. Levels 4 to 6 are absent
        /// because their steps end through OnPowerActivated.
        /// </summary>
        public static void OnSwapEnd(GameContext context)
        {
            int level = context.LevelIndex;
            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;
            if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMove))
            {
                completed.Add(TutorialType.TutorialMove, true);
                OnContinue(context);
            }
            else if (level == 0 && !completed.ContainsKey(TutorialType.TutorialMixMatch))
            {
                completed.Add(TutorialType.TutorialMixMatch, true);
                OnContinue(context);
            }
            else if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLock))
            {
                completed.Add(TutorialType.TutorialLock, true);
                OnContinue(context);
            }
            else if (level == 1 && !completed.ContainsKey(TutorialType.TutorialLockVictory))
            {
                completed.Add(TutorialType.TutorialLockVictory, true);
                OnContinue(context);
            }
            else if (level == 2 && !completed.ContainsKey(TutorialType.TutorialSpider))
            {
                completed.Add(TutorialType.TutorialSpider, true);
                OnContinue(context);
            }
            else if (level == 2 && !completed.ContainsKey(TutorialType.TutorialSpiderVictory))
            {
                completed.Add(TutorialType.TutorialSpiderVictory, true);
                OnContinue(context);
            }
            else if (level == 3 && !completed.ContainsKey(TutorialType.TutorialPower))
            {
                completed.Add(TutorialType.TutorialPower, true);
                OnContinue(context);
            }
            else if (level == 3 && !completed.ContainsKey(TutorialType.TutorialD))
            {
                completed.Add(TutorialType.TutorialD, true);
                OnContinue(context);
            }
            else if (level == 7 && !completed.ContainsKey(TutorialType.TutorialHole))
            {
                completed.Add(TutorialType.TutorialHole, true);
                OnContinue(context);
            }
        }

        /// <summary>
        /// A power is free only while its level's power tutorial is pending and the effect matches
        /// that level. Example: on level 5 with TutorialHorizontal missing, BonusHorizontal returns
        /// true and BonusVertical returns false.
        /// </summary>
        public static bool IsPowerFree(GameContext context, EffectType effectType)
        {
            int level = context.LevelIndex;
            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;
            if (level == 4 && !completed.ContainsKey(TutorialType.TutorialSquare) && (effectType == EffectType.NearbyBonus3X3))
            {
                return true;
            }
            if (level == 5 && !completed.ContainsKey(TutorialType.TutorialHorizontal) && (effectType == EffectType.BonusHorizontal))
            {
                return true;
            }
            if (level == 6 && !completed.ContainsKey(TutorialType.TutorialVertical) && (effectType == EffectType.BonusVertical))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records the power tutorial of level 4, 5 or 6 when the matching effect fires. OnContinue
        /// then hides the panel, and these levels have no further step to show.
        /// </summary>
        public static void OnPowerActivated(GameContext context, EffectType effectType)
        {
            int level = context.LevelIndex;
            Dictionary<TutorialType, bool> completed = context.Player.CompletedTutorials;
            if (level == 4 && !completed.ContainsKey(TutorialType.TutorialSquare) && (effectType == EffectType.NearbyBonus3X3))
            {
                completed.Add(TutorialType.TutorialSquare, true);
                OnContinue(context);
            }
            else if (level == 5 && !completed.ContainsKey(TutorialType.TutorialHorizontal) && (effectType == EffectType.BonusHorizontal))
            {
                completed.Add(TutorialType.TutorialHorizontal, true);
                OnContinue(context);
            }
            else if (level == 6 && !completed.ContainsKey(TutorialType.TutorialVertical) && (effectType == EffectType.BonusVertical))
            {
                completed.Add(TutorialType.TutorialVertical, true);
                OnContinue(context);
            }
        }

        /// <summary>
        /// Depends only on the level index: from index 3 on, whatever the tutorial state.
        /// </summary>
        public static bool IsMagicAllowed(GameContext context)
        {
            return context.LevelIndex >= 3;
        }
    }

    /// <summary>
    /// The hand (Sprite), arrow and label used by ActivateTutorial, plus the static panels for
    /// levels 4 to 6. It is serializable so a Unity-serialized object can hold it as a field.
    /// </summary>
    [System.Serializable]
    public class TutorialMenuBinding
    {
        public GameObject TutorialRoot;
        public Transform Sprite;
        public UISprite Arrow;
        public UILabel Label;

        public GameObject TutorialNineCells;
        public GameObject TutorialHorizontal;
        public GameObject TutorialVertical;

        /// <summary>
        /// Does not touch the game menu's PanelOverlay. OnContinue hides that separately.
        /// </summary>
        public void HideAll()
        {
            TutorialRoot.SetActive(false);
            TutorialNineCells.SetActive(false);
            TutorialHorizontal.SetActive(false);
            TutorialVertical.SetActive(false);
        }
    }
}
