/*
 * Every time this object becomes enabled, all AudioControllers on it and its active children are
 * played again.
 */
using UnityEngine;

namespace Zalmera
{
    public class ReactivateSound : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        void OnEnable()
        {
            foreach (AudioController sound in GetComponentsInChildren<AudioController>())
            {
                sound.Play();
            }
        }
    }
}
