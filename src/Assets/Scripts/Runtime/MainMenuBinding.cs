/*
 * Holds the Inspector-assigned widgets of the main menu, grouped by panel, and hides all of its
 * panels in one call; MenuBinding.HideAll calls it when hiding every menu.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    [Serializable]
    public class MainMenuBinding
    {
        public GameObject PanelLoading;
        public GameObject Panel;
        public GameObject ButtonPlay;
        public GameObject ButtonRate;
        public UISprite ButtonSound;
        public UISprite ButtonMusic;

        public GameObject ButtonHints;
        public UILabel LabelHints;

        public GameObject PanelSocial;
        public UILabel LabelSocialName;
        public UITexture TextureSocialPortrait;
        public GameObject ButtonTwitter;

        public GameObject PanelTwitter;
        public UIInput InputTweet;
        public GameObject ButtonTweetSubmit;
        public GameObject ButtonTweetBack;

        public GameObject PanelBegRate;
        public GameObject ButtonBegRateYes;
        public GameObject ButtonBegRateNo;
        public GameObject ButtonBegRateDisable;

        public void HideAll()
        {
            PanelLoading.SetActive(false);
            Panel.SetActive(false);
            PanelSocial.SetActive(false);
            // The Twitter and rate-request panels go through Unity's object truth check, so they
            // may be left unassigned. The other panels are used directly and must be set.
            if (PanelTwitter)
                PanelTwitter.SetActive(false);
            if (PanelBegRate)
                PanelBegRate.SetActive(false);
        }
    }

}
