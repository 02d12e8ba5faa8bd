/*
 * Enables the main and interface cameras, hides every menu, shows the loading panel, and at once
 * moves on to InitializeLanguageState.
 */
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class InitializeFacebookMobileState : GameState
    {
        public InitializeFacebookMobileState()
        {
        }

        public override void PostInitialize()
        {
            MainModel.Instance.MainCamera.enabled = true;
            MainModel.Instance.InterfaceCamera.enabled = true;

            MainModel.Instance.Menu.HideAll();
            MainModel.Instance.Menu.MainMenu.PanelLoading.SetActive(true);

            MainModel.Instance.SetState(new InitializeLanguageState());
        }
    }
}
