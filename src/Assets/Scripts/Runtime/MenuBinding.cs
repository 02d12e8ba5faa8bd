/*
 * Component that groups the main, game, map and tutorial menu bindings, so HideAll can hide every
 * menu and the decoration root in one call.
 */
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class MenuBinding : MonoBehaviour
    {
        public MainMenuBinding MainMenu;
        public GameMenuBinding GameMenu;
        public MapMenuBinding MapMenu;
        public TutorialMenuBinding TutorialMenu;
        public GameObject MenuDecorationRoot;

        public void HideAll()
        {
            MainMenu.HideAll();
            GameMenu.HideAll();
            MapMenu.HideAll();
            TutorialMenu.HideAll();
            MenuDecorationRoot.SetActive(false);
        }
    }
}
