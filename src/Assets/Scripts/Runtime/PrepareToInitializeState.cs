/*
 * First game state. It hides all menus and the play field and shows the loading panel. After 0.1
 * seconds of frame time it adds ad support, saves the user and moves to Facebook initialization.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Common.Persistence;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class PrepareToInitializeState : GameState
    {
        private float time;

        public override void PostInitialize()
        {
            time = 0.1f;
            var menu = MainModel.Instance.Menu;
            menu.MainMenu.TextureSocialPortrait.gameObject.SetActive(false);
            menu.MainMenu.LabelSocialName.gameObject.SetActive(false);
            menu.HideAll();
            MainModel.Instance.PlayField.SetActive(false);
            MainModel.Instance.Menu.MainMenu.PanelLoading.SetActive(true);
        }

        public override void Update(float deltaTime)
        {
            // At the 60 fps target each frame subtracts about 0.017, so the wait lasts roughly six
            // frames.
            time -= deltaTime;
            if (time > 0)
                return;
            MainModel.Instance.gameObject.AddComponent<AdSupport>();
            Persistence.SaveUser();
            MainModel.Instance.SetState(new InitializeFacebookMobileState());
        }
    }
}
