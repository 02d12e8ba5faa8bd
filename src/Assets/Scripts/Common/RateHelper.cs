/*
 * Opens this game's market listing through Unity's Application.OpenURL so the player can rate it.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
    public static class RateHelper
    {
        private const string StoreUrl = "market://details?id=com.alchemia.match3";

        public static void Rate()
        {
            Application.OpenURL(StoreUrl);
        }
    }
}
