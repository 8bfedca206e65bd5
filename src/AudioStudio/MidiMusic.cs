using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.AudioStudio
{
    /// <summary>
    /// Plays a melody a note at a time by pitching one instrument sample. Notes are MIDI numbers
    /// (60 is middle C, played at pitch 1; 72 is an octave up, at pitch 2).
    /// </summary>
    public class MidiMusic : MonoBehaviour
    {
        public AudioSource audioSource;
        /// <summary>
        /// 乐器采样，音高为中央C
        /// </summary>
        public AudioClip clip;
        public List<int> notes;
        public float stepTime = 0.25f;
        public UnityEvent evt_onStepPlayEnd;

        public bool isTimePlaying { get; private set; }

        private int stepIndex;
        private float stepTimer;

        private void Update()
        {
            if (!isTimePlaying)
            {
                return;
            }
            stepTimer += Time.deltaTime;
            // 结束事件可能停止计时播放，所以每步都检查
            while (isTimePlaying && stepTimer >= stepTime)
            {
                stepTimer -= stepTime;
                Act_StepPlay();
            }
        }

        /// <summary>
        /// Plays the current note and moves on. After the last note the index returns to the
        /// start and evt_onStepPlayEnd is raised.
        /// </summary>
        public void Act_StepPlay()
        {
            audioSource.clip = clip;
            audioSource.pitch = Mathf.Pow(2, (notes[stepIndex] - 60) / 12f);
            audioSource.Play();

            stepIndex++;
            if (stepIndex >= notes.Count)
            {
                stepIndex = 0;
                evt_onStepPlayEnd?.Invoke();
            }
        }

        public void StepPlay_ResetIndex()
        {
            stepIndex = 0;
        }

        public void Act_TimePlayStart()
        {
            stepTimer = 0;
            isTimePlaying = true;
        }

        public void Act_TimePlayEnd()
        {
            isTimePlaying = false;
        }
    }
}
