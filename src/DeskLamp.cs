/*
 * Flips the visibility of the PickController's main sprite on every click, through the OnMouseDown
 * event subscribed in Start.
 */
using UnityEngine;

namespace Zalmera
{
    public class DeskLamp : MonoBehaviour
    {
        private PickController pc;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
        }
        private void HandleMouseDown()
        {
            pc.MainSprite.enabled = pc.MainSprite.enabled ? false : true;
        }
    }
}
