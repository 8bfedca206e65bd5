/*
 * Plays background music and sound effects by index on two AudioSources, and steps through a list
 * of MidiMusic objects. Awake publishes the component as the static instance. Start selects the
 * first MIDI music and subscribes OnNotePlayEnd to every MidiMusic's step-end event, so finishing
 * one advances to the next (wrapping) and then raises evt_onNotePlayEnd. When isPreview is true,
 * the selected music is also kept time-playing, and the previous one is stopped on each switch.
 */
using System;
using System.Collections.Generic;
using EvlaLio.AudioStudio;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;
        public AudioSource audio_bgm;
        public AudioSource audio_effct;
        public List<AudioClip> bgms;
        public List<AudioClip> effects;
        public int beatPerStep = 2;
        public List<MidiMusic> midiMusics;
        public int currentMidiMusicIndex;
        public UnityEvent evt_onNotePlayEnd;
        public bool isPreview;

        private void Awake()
        {
            // The last AudioManager to run Awake becomes the instance that AudioQuickPlayer uses.
            instance = this;
        }

        private void Start()
        {
            SetMidiMusic(0);
            foreach (var midiMusic in midiMusics)
            {
                midiMusic.evt_onStepPlayEnd.AddListener(OnNotePlayEnd);
            }
        }

        public void PlayBGM(int index)
        {
            if (!audio_bgm) return;
            // Only indices at or above Count are wrapped. With 3 clips, index 5 becomes 5 % 3 = 2.
            if (index >= bgms.Count)
            {
                Debug.Log("索引超出列表范围");
                index %= bgms.Count;
            }

            audio_bgm.clip = bgms[index];
            audio_bgm.Play();
        }

        public void StopBGM()
        {
            if (!audio_bgm) return;
            audio_bgm.Stop();
        }

        public void PlayEffect(int index)
        {
            if (!audio_effct) return;
            if (index >= effects.Count)
            {
                Debug.Log("索引超出列表范围");
                // Same wrapping as PlayBGM: with 4 effects, index 6 plays effects[2].
                index %= effects.Count;
            }

            audio_effct.clip = effects[index];
            audio_effct.Play();
        }

        public void PlayMidiMusic_ByNote()
        {
            // Each call advances the current MIDI music by one step.
            midiMusics[currentMidiMusicIndex].Act_StepPlay();
        }


        public void OnNotePlayEnd()
        {
            // Advances before invoking, so listeners of evt_onNotePlayEnd already see the next
            // music selected.
            ChangeMidiMusic();
            evt_onNotePlayEnd.Invoke();
        }

        public void SetMidiMusic(int index)
        {
            // Captured before the change so preview mode can stop the music that was playing.
            var oldIndex = currentMidiMusicIndex;

            if (index >= midiMusics.Count)
            {
                index %= midiMusics.Count;
            }

            currentMidiMusicIndex = index;
            // The step index is reset on every selection, including a reselection of the same
            // index.
            midiMusics[currentMidiMusicIndex].StepPlay_ResetIndex();
            if (isPreview)
            {
                if (midiMusics[oldIndex].isTimePlaying)
                {
                    midiMusics[oldIndex].Act_TimePlayEnd();
                }

                if (!midiMusics[currentMidiMusicIndex].isTimePlaying)
                {
                    midiMusics[currentMidiMusicIndex].Act_TimePlayStart();
                }
            }
        }

        public void ChangeMidiMusic()
        {
            // Wraps after the last entry: with 4 musics, index 3 goes to 4 % 4 = 0.
            SetMidiMusic(currentMidiMusicIndex + 1);
        }

        public void SwitchPreviewMidi()
        {
            if (!isPreview)
                PreviewMidi();
            else
                EndPreviewMidi();
        }

        public void PreviewMidi()
        {
            isPreview = true;
            if (!midiMusics[currentMidiMusicIndex].isTimePlaying)
            {
                midiMusics[currentMidiMusicIndex].Act_TimePlayStart();
            }
        }

        public void EndPreviewMidi()
        {
            isPreview = false;
            if (midiMusics[currentMidiMusicIndex].isTimePlaying)
            {
                midiMusics[currentMidiMusicIndex].Act_TimePlayEnd();
            }
        }
    }
}
