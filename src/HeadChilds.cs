/*
 * Restarts the sweating particle system each time this object is enabled, but only while
 * isSweating is set.
 */
using UnityEngine;
namespace Zalmera
{
    public class HeadChilds : MonoBehaviour
    {
        public Transform hairWhileHatIsOn;
        public ParticleSystem sweating;
        public bool isSweating;

        void OnEnable()
        {
            if (isSweating)
                sweating.Play();
        }
    }
}
