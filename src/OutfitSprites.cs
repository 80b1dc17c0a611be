using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// On an outfit: its sprite for each stance of the character wearing it. The first
    /// SpriteRenderer of the outfit (itself or a child) is the one swapped.
    /// </summary>
    public class OutfitSprites : MonoBehaviour
    {
        public Sprite standing;
        /// <summary>
        /// Left empty, the standing sprite is used; the same for sleeping.
        /// </summary>
        public Sprite sitting;
        public Sprite sleeping;

        public void Show(CharController.StanceTypes stance)
        {
            Sprite sprite = standing;
            if (stance == CharController.StanceTypes.SITTING && sitting != null)
                sprite = sitting;
            else if (stance == CharController.StanceTypes.SLEEPING && sleeping != null)
                sprite = sleeping;

            SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>(true);
            if (sr != null && sprite != null)
                sr.sprite = sprite;
        }
    }
}
