// Stands in for the Twitter sign-in and posting that the Android build runs in a web view (Twitter can't be reached from here):
// sign-in waits for MainModel's OnTwitterAuthCallback or OnTwitterAuthCancel, and a tweet prints its text.
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class TwitterAndroidWeb : ITwitter
    {
        private ITwitterCallback callback;

        public void SetCallback(ITwitterCallback callback)
        {
            this.callback = callback;
        }

        public void SignIn()
        {
            callback.SetSubmitStatus(false);
        }

        public void AuthCallback(string url)
        {
            if (callback == null)
            {
                return;
            }
            if (url != null && url.Contains("oauth_verifier"))
            {
                callback.SetSubmitStatus(true);
            }
            else
            {
                callback.OnAuthFailed();
            }
        }

        public void AuthCancel()
        {
            if (callback != null)
            {
                callback.OnAuthCancel();
            }
        }

        public void Tweet(string text)
        {
            Debug.Log("Tweet: " + text);
        }
    }
}
