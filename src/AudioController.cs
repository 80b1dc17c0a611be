using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// One sound: an AudioSource on its own GameObject, made by SoundManager. Play and Stop may be
    /// called any number of times; a controller without a clip ("no sound") stays silent.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        /// <summary>The source it plays through; taken from (or added to) this object when unset.</summary>
        public AudioSource source;
        /// <summary>When true the object destroys itself once its sound has ended or is stopped.</summary>
        public bool destroyWhenDone;

        // Play was asked (now or after a delay) and no Stop since; waiting: the delayed start is due.
        bool started;
        bool waiting;

        /// <summary>
        /// The clip it plays; setting it swaps the clip, and a sound that was playing goes on with
        /// the new one.
        /// </summary>
        public AudioClip SoundClip
        {
            get { return Source.clip; }
            set
            {
                bool wasPlaying = Source.isPlaying;
                Source.Stop();
                Source.clip = value;
                if (wasPlaying)
                    Play();
            }
        }

        /// <summary>True while the clip is sounding.</summary>
        public bool IsPlaying
        {
            get { return source != null && source.isPlaying; }
        }

        AudioSource Source
        {
            get
            {
                if (source == null)
                    source = GetComponent<AudioSource>();
                if (source == null)
                    source = gameObject.AddComponent<AudioSource>();
                return source;
            }
        }

        /// <summary>Starts the clip from its beginning (a playing one restarts).</summary>
        public void Play()
        {
            CancelInvoke("StartSound");
            StartSound();
        }

        /// <summary>Starts the clip after the given seconds (at once when zero or less).</summary>
        public void PlayDelayed(float delay)
        {
            CancelInvoke("StartSound");
            if (delay <= 0 || Source.clip == null)
            {
                StartSound();
                return;
            }
            waiting = true;
            started = true;
            Invoke("StartSound", delay);
        }

        /// <summary>Stops the sound (and a delayed start); a destroyWhenDone sound goes away.</summary>
        public void Stop()
        {
            CancelInvoke("StartSound");
            waiting = false;
            started = false;
            Source.Stop();
            if (destroyWhenDone)
                Destroy(gameObject);
        }

        void StartSound()
        {
            waiting = false;
            if (Source.clip == null)
                return;
            Source.Play();
            started = true;
        }

        void Update()
        {
            // A one-shot that has run out removes its object; a delayed one waits for its start.
            if (destroyWhenDone && started && !waiting && !Source.isPlaying)
                Destroy(gameObject);
        }

        void OnDisable()
        {
            // As in Unity, a sound on an object turned off stops (ReactivateSound restarts it).
            if (source != null)
                source.Stop();
        }
    }
}
