using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class ReactivateSound : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Restarts every child AudioController each time this object is enabled, since turning an
        /// object off stops its sounds.
        /// </summary>
        void OnEnable()
        {
            List<AudioController> sounds = new List<AudioController>();

            sounds.AddRange( GetComponentsInChildren<AudioController>());

            foreach (AudioController sound in sounds)
            {
                sound.Play();
            }
        }
    }
}
