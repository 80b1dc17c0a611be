using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Plays the game's sounds by clip name. Each sound is an AudioController with its own
    /// AudioSource on its own GameObject, made under the manager or under a given parent.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        public enum SoundType { Effect }

        /// <summary>The effect clips, set as a scene would; a sound is found by AudioClip.name.</summary>
        public List<AudioClip> effects = new List<AudioClip>();

        // The sounds made here, for the one-at-a-time check.
        readonly List<AudioController> made = new List<AudioController>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>The first clip of that type with that name, or null (also for a null or empty name).</summary>
        public AudioClip GetClip(SoundType type, string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            List<AudioClip> clips = null;
            switch (type)
            {
                case SoundType.Effect:
                    clips = effects;
                    break;
            }
            if (clips == null)
                return null;
            foreach (AudioClip clip in clips)
            {
                if (clip != null && clip.name == name)
                    return clip;
            }
            return null;
        }

        /// <summary>
        /// Makes a sound and starts it. A name it does not hold plays nothing and returns null.
        /// oneAtATime: nothing new starts while a sound made here already plays that clip.
        /// destroyWhenDone: the sound's object destroys itself when the clip ends or is stopped.
        /// delay: seconds before it starts. parent: the sound's object is made under it (null:
        /// under the manager). spatial: heard from the parent's position (3D) instead of everywhere.
        /// </summary>
        public AudioController Play(SoundType type, string name, float volume = 1, bool loop = false,
            bool oneAtATime = false, bool destroyWhenDone = true, float delay = 0,
            Transform parent = null, bool spatial = false)
        {
            AudioClip clip = GetClip(type, name);
            if (clip == null)
                return null;
            if (oneAtATime && IsPlaying(clip))
                return null;
            AudioController ac = Make(clip, volume, loop, parent, spatial);
            ac.destroyWhenDone = destroyWhenDone;
            ac.PlayDelayed(delay);
            return ac;
        }

        /// <summary>
        /// Makes a sound like Play, not started and kept after it ends, for the caller to Play and
        /// Stop. A name it does not hold gives a silent controller (callers Play and Stop it
        /// without checking), which a later SoundClip can give a sound.
        /// </summary>
        public AudioController Init(SoundType type, string name, float volume = 1, bool loop = false,
            Transform parent = null, bool spatial = false)
        {
            return Make(GetClip(type, name), volume, loop, parent, spatial);
        }

        /// <summary>True while a sound made here plays that clip.</summary>
        public bool IsPlaying(AudioClip clip)
        {
            made.RemoveAll(ac => ac == null);
            foreach (AudioController ac in made)
            {
                if (ac.SoundClip == clip && ac.IsPlaying)
                    return true;
            }
            return false;
        }

        AudioController Make(AudioClip clip, float volume, bool loop, Transform parent, bool spatial)
        {
            GameObject obj = new GameObject("Sound " + (clip != null ? clip.name : "(none)"));
            obj.transform.SetParent(parent != null ? parent : transform);
            obj.transform.localPosition = Vector3.zero;
            AudioSource source = obj.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.spatialBlend = spatial ? 1f : 0f;
            AudioController ac = obj.AddComponent<AudioController>();
            ac.source = source;
            made.Add(ac);
            return ac;
        }
    }
}
