/*
 * Reads the device language on Android, sets the UI language from it, and then moves to
 * InitializePoolsState. The read must run on the Android UI thread, so Update posts it there and
 * blocks the game thread on Constants.Lock until lang is filled.
 */
using System.Threading;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class InitializeLanguageState : GameState
    {
        private string lang;

        public InitializeLanguageState()
        {
        }

        public override void Update(float deltaTime)
        {
            SetupAndroidLanguage();
            MainModel.Instance.SetState(new InitializePoolsState());
        }

        private void SetupLanguage(string lang)
        {
            Debug.Log("Locale: " + lang);
            // Only the listed Russian spellings select Russian; every other value falls back to
            // English.
            switch (lang)
            {
                case "ru":
                case "ru-RU":
                case "ru_RU":
                case "rus":
                case "Russian":
                    Localization.language = "Russian";
                    break;

                default:
                    Localization.language = "English";
                    break;
            }
        }

        private void SetupAndroidLanguage()
        {
            var javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(SetupAndroidLanguageUiThread));

            lock (Constants.Lock)
            {
                // The wait is skipped when lang is already set, which covers a pulse that came
                // before this thread began waiting. The loop also covers wakeups that bring no
                // value. Monitor.Wait releases the lock so the UI thread can enter and set lang.
                while (lang == null)
                {
                    Monitor.Wait(Constants.Lock);
                }

                SetupLanguage(lang);
            }
        }

        private void SetupAndroidLanguageUiThread()
        {
            var javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");

            var resource = activity.Call<AndroidJavaObject>("getResources");
            var configuration = resource.Call<AndroidJavaObject>("getConfiguration");
            var locale = configuration.Get<AndroidJavaObject>("locale");

            lock (Constants.Lock)
            {
                // The value is set and the pulse sent inside the lock, so the waiting thread sees
                // the value when it wakes.
                lang = locale.Call<string>("getLanguage");
                Monitor.Pulse(Constants.Lock);
            }
        }
    }
}
