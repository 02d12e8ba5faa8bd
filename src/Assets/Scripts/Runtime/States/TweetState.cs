/*
 * Menu state for posting a tweet. On entry it shows the Twitter panel, wires the submit and back
 * buttons and the input field, registers itself as the Twitter callback, and starts sign-in. The
 * Twitter object reports back through SetSubmitStatus, OnAuthCancel and OnAuthFailed. Each way out
 * goes to MainMenuState behind the ignoreEvents flag, so only the first of several triggers
 * switches state. Destroy undoes every hook that PostInitialize set.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.Model;

namespace Assets.Scripts.Runtime
{
    public class TweetState : GameState, ITwitterCallback
    {
        public TweetState() { }

        public override void PostInitialize()
        {
            MainModel.Instance.Menu.HideAll();
            MainMenuBinding binding = MainModel.Instance.Menu.MainMenu;
            binding.PanelTwitter.SetActive(true);

            UIEventListener.Get(binding.ButtonTweetSubmit).onClick = OnTweet;
            UIEventListener.Get(binding.ButtonTweetBack).onClick = OnCancel;
            UIEventListener.Get(binding.InputTweet.gameObject).onSubmit = OnTweet;
            // Upper-cases each character as it is typed.
            binding.InputTweet.onValidate = (text, charindex, addedchar) => char.ToUpper(addedchar);

            // The callback is registered before SignIn, so status reports from sign-in reach this
            // state.
            MainModel.Instance.Twitter.SetCallback(this);
            MainModel.Instance.Twitter.SignIn();
        }

        public override void Destroy()
        {
            MainMenuBinding binding = MainModel.Instance.Menu.MainMenu;
            UIEventListener.Get(binding.ButtonTweetSubmit).onClick = null;
            UIEventListener.Get(binding.ButtonTweetBack).onClick = null;
            UIEventListener.Get(binding.InputTweet.gameObject).onSubmit = null;
            binding.InputTweet.onValidate = null;
            MainModel.Instance.Twitter.SetCallback(null);
        }

        static UIInput.OnValidate bt;

        /// <summary>
        /// Sends whatever the input currently holds and returns to the main menu at once, without
        /// waiting for a result.
        /// </summary>
        void OnTweet(UnityEngine.GameObject go)
        {
            if (ignoreEvents) return;
            ignoreEvents = true;
            MainModel.Instance.Twitter.Tweet(MainModel.Instance.Menu.MainMenu.InputTweet.value);
            MainModel.Instance.SetState(new MainMenuState());
        }

        void OnCancel(UnityEngine.GameObject go)
        {
            this.OnAuthCancel();
        }

        #region ITwitterCallback Members

        /// <summary>
        /// Enabled shows the submit button and fills in default text. Disabled hides the button and
        /// clears the field.
        /// </summary>
        public void SetSubmitStatus(bool enabled)
        {
            UnityEngine.Debug.Log("Submit: " + enabled);
            MainMenuBinding binding = MainModel.Instance.Menu.MainMenu;
            binding.ButtonTweetSubmit.SetActive(enabled);
            binding.InputTweet.enabled = enabled;
            binding.InputTweet.value = enabled ? "CHECK THIS GAME OUT!" : string.Empty;
        }

        public void OnAuthCancel()
        {
            if (ignoreEvents)
            {
                return;
            }
            ignoreEvents = true;
            MainModel.Instance.SetState(new MainMenuState());
        }

        public override void OnBack()
        {
            if (ignoreEvents) return;
            ignoreEvents = true;
            MainModel.Instance.SetState(new MainMenuState());
        }

        /// <summary>
        /// Shows an error text only. It does not set ignoreEvents or leave the state, so the back
        /// and cancel paths still work.
        /// </summary>
        public void OnAuthFailed()
        {
            MainModel.Instance.Menu.MainMenu.InputTweet.value = "ERROR";
        }

        #endregion
    }
}
