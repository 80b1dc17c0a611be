// Stand-in for the Unity engine (no audio device): clips and sources that report what they play.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        // Stand-in constructor: a named clip of a given length in seconds.
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Play reports "sound play NAME VOLUME", Stop (of a playing source) "sound stop NAME".</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake; // stand-in default: silent until played (Unity's default is true)
        public bool mute;
        public float spatialBlend;
        [NonSerialized] bool playing, paused;
        [NonSerialized] double startTime, pausedAt;

        // A non-looping source stops by itself once its clip's length of game time has passed.
        public bool isPlaying => playing && (loop || clip == null || Time.now + 1e-5 < startTime + clip.length);

        public float time
        {
            get
            {
                if (!playing && !paused) return 0f;
                float t = (float)((paused ? pausedAt : Time.now) - startTime);
                return clip != null && loop && clip.length > 0 ? t % clip.length : t;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true; paused = false;
            startTime = Time.now;
            Host.Emit("sound play " + clip.name + " " + volume.ToString(CultureInfo.InvariantCulture));
        }

        public void Stop()
        {
            bool was = isPlaying || paused;
            playing = false; paused = false;
            if (was && clip != null) Host.Emit("sound stop " + clip.name);
        }

        public void Pause()
        {
            if (!isPlaying) return;
            playing = false; paused = true; pausedAt = Time.now;
        }

        public void UnPause()
        {
            if (!paused) return;
            startTime += Time.now - pausedAt;
            paused = false; playing = true;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) Host.Emit("sound play " + oneShot.name + " " + (volume * volumeScale).ToString(CultureInfo.InvariantCulture));
        }

        internal override void Activate(bool on)
        {
            if (on) { if (playOnAwake && clip != null) Play(); }
            else Stop();
        }
    }
}
