/*
 * Snaps a dragged nail polish bottle onto a nail polish container under it while that container is
 * empty.
 */
using UnityEngine;

namespace Zalmera
{
    public class NailPolish : MonoBehaviour
    {
        PickController pc;
        Container nailPolishContainer;
        public LayerMask layerMask;


        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDrag += HandleMouseDrag;
        }

        void HandleMouseDrag()
        {

            RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 0, layerMask);
            {
                // Anything other than a Container tagged NailpolishContainer clears the target, so
                // an old one is not reused after the bottle moves away.
                if (hit.transform != null && hit.transform.GetComponent<Container>() != null && hit.transform.GetComponent<Container>().tagName == TagName.NailpolishContainer)
                {
                    nailPolishContainer = hit.transform.GetComponent<Container>();
                }
                else
                {
                    nailPolishContainer = null;
                }
            }

            // A container already holding something never pulls in the bottle.
            if (nailPolishContainer != null && nailPolishContainer.IsEmpty)
            {
                transform.position = nailPolishContainer.transform.position;
            }
        }
    }

}
