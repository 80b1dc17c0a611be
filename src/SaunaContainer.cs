using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Sauna container.
	/// </summary>
    public class SaunaContainer : MonoBehaviour
    {
        private Container con;
        private ParticleSystem charPs;

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleReceivedObject;
            con.OnRemovedObject += HandleRemovedObject;
        }

        /// <summary>
        /// Handles the received object.
        /// </summary>
        void HandleReceivedObject(PickController pc)
        {
            // The particle system is cached on receive so removal stops the same one.
            charPs = pc.GetComponentInChildren<ParticleSystem>();
            charPs.Play();
            // Sweating is driven by the container, set on entry and cleared on removal.
            pc.GetComponentInChildren<HeadChilds>().isSweating = true;
        }

        /// <summary>
        /// Handles the removed object.
        /// </summary>
        void HandleRemovedObject(PickController pc)
        {
            charPs.Stop();
            pc.GetComponentInChildren<HeadChilds>().isSweating = false;
        }
    }
}
