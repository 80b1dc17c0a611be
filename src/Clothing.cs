using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// On a character's Outfit container: the outfit worn there shows the sprite for the
    /// character's stance (its OutfitSprites), and a removed outfit goes back to its standing one.
    /// </summary>
    public class Clothing : MonoBehaviour
    {
        CharController character;

        void Start()
        {
            Container con = GetComponent<Container>();
            if (con != null)
            {
                con.OnReceivedObject += HandleReceived;
                con.OnRemovedObject += HandleRemoved;
            }
            // An outfit worn from the start takes the starting stance.
            StanceChanged();
        }

        /// <summary>
        /// Called by CharController.ChangeStance (possibly before this Start runs).
        /// </summary>
        public void StanceChanged()
        {
            if (character == null)
                character = GetComponentInParent<CharController>(true);
            if (character == null)
                return;
            foreach (Transform child in transform)
            {
                OutfitSprites outfit = child.GetComponent<OutfitSprites>();
                if (outfit != null)
                    outfit.Show(character.CurrentStance);
            }
        }

        private void HandleReceived(PickController pc)
        {
            StanceChanged();
        }

        private void HandleRemoved(PickController pc)
        {
            OutfitSprites outfit = pc.GetComponent<OutfitSprites>();
            if (outfit != null)
                outfit.Show(CharController.StanceTypes.STANDING);
        }
    }
}
