/*
 * Lets a tissue wipe off a face mask. While the tissue is dragged, a point raycast looks for a
 * non-empty CharMask container. Staying over one for removeDelay seconds destroys that container's
 * first child, plays a sound and switches the tissue to its used sprite, after which it removes
 * nothing more. Moving off the mask or releasing cancels the pending removal. Dropping the tissue
 * into a Trash container plays a throw-away sound.
 */
using UnityEngine;

namespace Zalmera
{
    public class MakeUpRemover : MonoBehaviour
    {
        public LayerMask layerMask;
        public float removeDelay;
        PickController pc;
        SpriteRenderer sr;
        bool alreadyCalled;
        Transform mask;

        public AudioClip removeSound;
        public AudioClip throwInTrashCanSound;
        public Sprite usedSprite;

        void Start()
        {
            pc = GetComponent<PickController>();
            sr = GetComponentInChildren<SpriteRenderer>();

            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;

            pc.OnWasAccepted += HandleWasAccepted;
        }

        private void HandleMouseDrag()
        {
            // A distance of zero reports only a collider overlapping the tissue's own position,
            // filtered by layerMask.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 0.0f, layerMask);
            if(hit.transform != null && hit.transform.GetComponent<Container>() != null && hit.transform.GetComponent<Container>().tagName == TagName.CharMask && !hit.transform.GetComponent<Container>().IsEmpty)
            {
                mask = hit.transform.GetComponent<Container>().transform.GetChild(0);
            }
            else
            {
                mask = null;
            }

            if (mask != null && sr.sprite != usedSprite)
            {   
                // The drag handler runs every frame, so this flag stops rescheduling and the delay
                // counts from first contact.
                if(!alreadyCalled)
                {
                    alreadyCalled = true;
                    Invoke("RemoveMaskWithTissues", removeDelay);
                }                
            }
            else
            {
                alreadyCalled = false;
                // CancelInvoke with no name drops every pending Invoke on this component,
                // including the scheduled removal.
                CancelInvoke();
            }
            
            
        }
        private void HandleMouseUp()
        {
            alreadyCalled = false;
            CancelInvoke();
            pc.IgnoreSounds = false;
        }

        private void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.Trash)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, throwInTrashCanSound ? throwInTrashCanSound.name : "no sound", 1f, false, false, true, 0f, null, false);
            }
        }
        private void RemoveMaskWithTissues()
        {
            Destroy(mask.gameObject);
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, removeSound ? removeSound.name : "no sound", 1f, false, false, true, 0f, null, false);
            sr.sprite = usedSprite;
            GetComponent<PolygonCollider2D>().offset = new Vector2(0, 0.14f);
        }
    }
}
