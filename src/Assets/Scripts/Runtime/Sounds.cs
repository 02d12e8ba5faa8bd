/*
 * Plays sound effects by clip name and keeps music in step with the player's settings. PlaySound
 * does nothing when sound is off and plays only the first clip whose name matches, silently
 * ignoring unknown names. Update starts or stops Music only when its playing flag differs from
 * MusicOn.
 */
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class Sounds : MonoBehaviour
    {
        public AudioClip[] Clips;
        public AudioSource Effects;
        public AudioSource Music;

        public static void PlaySound(string name)
        {
            if (!Persistence.Database.Player.SoundOn)
            {
                return;
            }

            Sounds sounds = MainModel.Instance.Sounds;
            foreach (AudioClip clip in sounds.Clips)
            {
                if (clip.name == name)
                {
                    sounds.Effects.PlayOneShot(clip);
                    return;
                }
            }
        }

        private void Update()
        {
            bool musicOn = Persistence.Database.Player.MusicOn;
            if (musicOn == Music.isPlaying)
            {
                return;
            }

            if (musicOn)
            {
                Music.Play();
            }
            else
            {
                Music.Stop();
            }
        }
    }
}
