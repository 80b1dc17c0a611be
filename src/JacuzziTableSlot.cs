using UnityEngine;

namespace Zalmera
{
	/// <summary>
	/// Jacuzzi table slot.
	/// </summary>
    public class JacuzziTableSlot : MonoBehaviour
    {
        /// <summary>
        /// The flower container under this.
        /// </summary>
        public Container flowerContainerUnderThis;
        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Toggles both the component and its collider so the flower slot neither handles nor
        /// detects drops.
        /// </summary>
        public void EnabledFlowerContainer(bool enabled)
        {
            flowerContainerUnderThis.enabled = enabled;
            flowerContainerUnderThis.transform.GetComponent<BoxCollider2D>().enabled = enabled;
        }
    }
}
