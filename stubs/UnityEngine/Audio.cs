// Stand-in for Unity's audio (AudioClip, AudioSource). Nothing is heard: a source keeps the clips
// it was asked to play, in order, and whether its own clip is playing or paused.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        bool started;
        bool paused;

        // Every clip this source was asked to play: its clip for Play, the given one for PlayOneShot.
        public List<AudioClip> Played { get; } = new List<AudioClip>();

        // True from Play until Pause, and again after UnPause.
        public bool isPlaying { get { return started && !paused; } }

        public void Play()
        {
            Played.Add(clip);
            started = true;
            paused = false;
        }

        public void PlayOneShot(AudioClip oneShot) { Played.Add(oneShot); }

        public void Pause() { paused = true; }

        public void UnPause() { paused = false; }
    }
}
