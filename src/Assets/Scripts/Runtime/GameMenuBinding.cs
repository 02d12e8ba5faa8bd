/*
 * Groups references to the in-game UI: the static and dynamic game panels, the power and pause
 * buttons, the coin label, the moves bar and star rows, and the pause, restart, lose, win and
 * overlay panels with their buttons. Being [Serializable] with public fields, it can be filled in
 * by Unity when a serialized component holds it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    [Serializable]
    public class GameMenuBinding
    {
        public GameObject PanelGameStatic;
        public GameObject PanelGameDynamicTop;
        public GameObject PanelGameDynamicBot;
        public GameObject ButtonPause;

        public GameObject ButtonPowerHorizontal;
        public GameObject ButtonPowerVertical;
        public GameObject ButtonPowerNineCells;

        public UILabel LabelCoins;

        public UIProgressBar ProgressBarMoves;
        public Transform StarsBestRoot;
        public UISprite[] StarsBest;
        public Transform StarsGoodRoot;
        public UISprite[] StarsGood;

        public GameObject PanelPause;
        public GameObject ButtonPauseResume;
        public GameObject ButtonPauseQuit;
        public GameObject ButtonPauseRestart;

        public GameObject PanelRestart;
        public GameObject ButtonRestartYes;
        public GameObject ButtonRestartNo;

        public GameObject PanelLose;
        public UILabel LabelLoseReason;
        public GameObject ButtonLoseRestart;
        public GameObject ButtonLoseQuit;

        public GameObject PanelWin;
        public GameObject[] Stars;
        public GameObject ButtonWinQuit;
        public GameObject ButtonWinRestart;
        public GameObject ButtonWinContinue;

        public GameObject PanelOverlay;
        public GameObject LabelOverlayVictory;

        /// <summary>
        /// Hides the three game panels, the pause, restart, lose, win and overlay panels, and the
        /// victory label. Buttons, labels and star sprites are not touched directly. Each of these
        /// fields must be set, or the call throws.
        /// </summary>
        public void HideAll()
        {
            PanelGameStatic.SetActive(false);
            PanelGameDynamicTop.SetActive(false);
            PanelGameDynamicBot.SetActive(false);

            PanelPause.SetActive(false);

            PanelRestart.SetActive(false);
            PanelLose.SetActive(false);
            PanelWin.SetActive(false);
            PanelOverlay.SetActive(false);
            LabelOverlayVictory.SetActive(false);
        }
    }
}
