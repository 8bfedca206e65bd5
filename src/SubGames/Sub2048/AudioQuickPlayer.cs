/*
 * Forwards BGM, effect and MIDI-step requests to the shared AudioManager, so a component can call
 * these methods without holding a reference to the manager.
 */
using UnityEngine;

namespace EvlaLio.SubGames.Sub2048
{
    public class AudioQuickPlayer : MonoBehaviour
    {
        private AudioManager _audioManager;
        public int bgmIndex;

        /// <summary>
        /// Resolves the manager once and caches it. If no static instance is set yet, the scene is
        /// searched and the result is stored back into AudioManager.instance for other users.
        /// </summary>
        private AudioManager audioManager
        {
            get
            {
                if (!_audioManager)
                {
                    if (!AudioManager.instance)
                    {
                        AudioManager.instance = FindObjectOfType<AudioManager>();
                    }

                    _audioManager = AudioManager.instance;
                }

                return _audioManager;
            }
            set => _audioManager = value;
        }

        public void PlayBGM()
        {
            // A negative bgmIndex turns the parameterless PlayBGM into a no-op.
            if (bgmIndex < 0) return;
            PlayBGM(bgmIndex);
        }

        public void PlayEffect(int index)
        {
            audioManager.PlayEffect(index);
        }

        public void PlayBGM(int index)
        {
            audioManager.PlayBGM(index);
        }

        public void PlayMidi()
        {
            audioManager.PlayMidiMusic_ByNote();
        }
    }
}
