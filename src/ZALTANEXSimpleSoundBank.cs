using UnityEngine;

namespace Galtefen.Utilities
{
    /// <summary>
    /// A set of clips for one moment, such as a birdie; each play picks one of them at random.
    /// </summary>
    [System.Serializable]
    public class ZALTANEXSimpleSoundBank
    {
        [SerializeField]
        private AudioClip[] clips = new AudioClip[0];

        /// <summary>
        /// Plays as a one-shot, so it layers over whatever the speaker is already playing. An
        /// empty bank plays nothing.
        /// </summary>
        public void Play(AudioSource speaker)
        {
            if (clips.Length > 0)
            {
                speaker.PlayOneShot(clips[Random.Range(0, clips.Length)]);
            }
        }
    }
}
