using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Under a character (found by Feet through GetComponentInChildren): puts the worn shoes in
    /// front of the outfit by depth.
    /// </summary>
    public class ClothSetup : MonoBehaviour
    {
        /// <summary>
        /// World z of the shoes relative to the Outfit container; negative is nearer the camera,
        /// so the shoes draw in front of the outfit.
        /// </summary>
        public float shoeZOffset = -0.01f;

        public void setShoeZPosition()
        {
            CharController character = GetComponentInParent<CharController>(true);
            if (character == null || character.Feet.container == null)
                return;
            Transform outfit = character.Outfit.container != null ? character.Outfit.container.transform : character.transform;
            float z = outfit.position.z + shoeZOffset;
            foreach (Transform shoe in character.Feet.container.transform)
            {
                if (shoe.GetComponent<PickController>() == null)
                    continue;
                Vector3 p = shoe.position;
                shoe.position = new Vector3(p.x, p.y, z);
            }
        }
    }
}
