/*
 * Locks or frees the character standing in this shower when the shower is clicked, based on the
 * ToggleAnimation's closed flag. Closing removes the character's pick and switches off its enabled
 * box colliders, remembering them in charColliders. Opening restores pick, re-enables exactly
 * those colliders and then starts a fresh list.
 */
namespace Zalmera
{
    #region Using
    using UnityEngine;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Shower container enable.
    /// </summary>
    public class ShowerContainerEnable : MonoBehaviour
    {
        /// <summary>
        /// The box collider2d.
        /// </summary>
        public BoxCollider2D boxCollider2D;

        // cache
        private PickController pc;
        private ToggleAnimation toggle;

        /// <summary>
        ///  The character colliders
        /// </summary>
        public List<BoxCollider2D> charColliders;


        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            pc = GetComponent<PickController>();
            toggle = GetComponent<ToggleAnimation>();
            // Any list assigned in the inspector is replaced, so the list only holds colliders
            // this handler disabled.
            charColliders = new List<BoxCollider2D>();
            pc.OnMouseDown += HandleMouseDown;

        }

        /// <summary>
        /// Bc2ds the enable.
        /// </summary>
        public void Bc2dEnable()
        {
            boxCollider2D.enabled = true;
        }

        /// <summary>
        /// Bc2ds the disable.
        /// </summary>
        public void Bc2dDisable()
        {
            boxCollider2D.enabled = false;
        }

        /// <summary>
        /// Handles the mouse down.
        /// </summary>
        void HandleMouseDown()
        {
            // Without a character child, clicks do nothing.
            if (GetComponentInChildren<CharController>() != null)
            {
                if (!toggle.closed)
                {
                    GetComponentInChildren<CharController>().GetComponent<PickController>().EnablePick();
                    foreach (BoxCollider2D col in charColliders)
                    {
                        col.enabled = true;
                    }
                    charColliders = new List<BoxCollider2D>();
                }
                else
                {
                    GetComponentInChildren<CharController>().GetComponent<PickController>().DisablePick();
                    BoxCollider2D[] cols = GetComponentInChildren<CharController>().GetComponentsInChildren<BoxCollider2D>();
                    foreach (BoxCollider2D col in cols)
                    {
                        // Only colliders that were on are recorded, so colliders already off stay
                        // off when the shower opens. A second close without an open adds nothing
                        // new, since the already disabled colliders are skipped.
                        if (col.enabled)
                        {
                            col.enabled = false;
                            charColliders.Add(col);
                        }
                    }
                }
            }
        }
    }
}
