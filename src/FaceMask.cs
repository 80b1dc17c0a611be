/*
 * Applies a face mask while this item is dragged over a character mask area. Staying on one area
 * for 0.5 seconds runs GenerateMask. If the area is empty, that creates a copy of the mask object
 * under it. Otherwise it swaps the existing child's sprite and name. Leaving every collider
 * cancels the pending call and forgets the area. When a new mask is created and the area's Fauchet
 * has hot or cold water running, the mask is washed off one second later.
 */
using UnityEngine;


namespace Zalmera
{
    public class FaceMask : MonoBehaviour
    {
        public SpriteRenderer mask;
        public AudioClip maskSound;
        private bool maskHit;
        private GameObject generatedMask;
        PickController pc;
        Container lastMaskArea;
        Fauchet fauchet;
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDragCollHit += HandleOnMouseDragCollHit;
            pc.OnMouseDragNoCollHit += HandleOnMouseDragNoCollHit;
        }

        private void HandleOnMouseDragCollHit(Container Hit)
        {
            if (Hit.tagName == TagName.CharMask)
            {
                // Only a change of area, compared by hash code, schedules a call; repeated hit
                // events on the same area leave the pending delay running instead of restarting
                // it.
                if (lastMaskArea == null || lastMaskArea.GetHashCode() != Hit.GetHashCode())
                {
                    lastMaskArea = Hit;
                    // fauchet is the new area's own, or null when it has none.
                    fauchet = Hit.GetComponentInParent<Fauchet>();
                    Invoke("GenerateMask", 0.5f);
                }
            }
        }

        private void HandleOnMouseDragNoCollHit()
        {
            lastMaskArea = null;
            CancelInvoke("GenerateMask");
        }

        private void GenerateMask()
        {
            // lastMaskArea is still set here because leaving the area cancels this Invoke at the
            // same time as it clears the field.
            if (lastMaskArea.transform.childCount == 0)
            {
                generatedMask = Instantiate(mask.gameObject);
                generatedMask.transform.SetParent(lastMaskArea.transform);
                generatedMask.transform.localPosition = Vector3.zero;
                // The area must carry an OverriderSortOrder, whose sortingOrder the new mask
                // copies so it draws at that area's depth.
                generatedMask.GetComponent<SpriteRenderer>().sortingOrder = lastMaskArea.GetComponent<OverriderSortOrder>().sortingOrder;
                //Play face mask sound
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, maskSound ? maskSound.name : "no sound", 1f, false, false, true, 0f, null, false);
                //Cast wash face mask
                if (fauchet != null)
                {
                    if (fauchet.hotWaterOn || fauchet.coldWaterOn)
                    {
                        Invoke("WashMaskIfInShower", 1);
                    }
                }
            }
            else
            {
                Transform child = lastMaskArea.transform.GetChild(0);
                // The sound plays only when the sprite actually changes, while the sprite and name
                // are overwritten every time.
                if(child.GetComponent<SpriteRenderer>().sprite != mask.sprite)
                {
                    SoundManager.Instance.Play(SoundManager.SoundType.Effect, maskSound ? maskSound.name : "no sound", 1f, false, false, true, 0f, null, false);
                }
                
                child.GetComponent<SpriteRenderer>().sprite = mask.sprite;
                child.name = mask.name;
            }
        }

        private void WashMaskIfInShower()
        {
            fauchet.WashMakeUp();
        }
    }
}
