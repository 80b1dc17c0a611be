/*
 * Steps a shop display through outfits behind two curtains, driven by an up arrow and a down
 * arrow. A press, unless a change is running, starts OpenAndClose. It shows block, sets isMoving
 * and opens any closed curtain. It then steps the outfit index with wraparound, shows the matching
 * left and right dummy outfits, closes the curtains and hides block again. Each curtain's
 * ToggleAnimation.closed flag records its state between calls. Arrows show GreenArrow while held
 * and the starting sprite once released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class ShopArrow : MonoBehaviour
    {
        Sprite yellowArrow;

        bool isMoving;

        public GameObject block;
        public GameObject upArrow;
        public GameObject downArrow;
        public Sprite GreenArrow;
        public Animator leftCurtainAnimation;
        public Animator rightCurtainAnimation;

        int currentOutfit;

        public GameObject[] leftDummyOutfits;
        public GameObject[] rightDummyOutfits;

        bool next;
        bool leftCurtainClosed;
        bool rightCurtainClosed;

        public AudioClip openingSound;
        public AudioClip closingSound;

        void Start()
        {
            upArrow.GetComponent<PickController>().OnMouseDown += UpHandleMouseDown;
            downArrow.GetComponent<PickController>().OnMouseDown += DownHandleMouseDown;
            upArrow.GetComponent<PickController>().OnMouseUp += UpHandleMouseUp;
            downArrow.GetComponent<PickController>().OnMouseUp += DownHandleMouseUp;
            // The first SpriteRenderer found under this object supplies the released sprite for
            // both arrows.
            yellowArrow = GetComponentInChildren<SpriteRenderer>().sprite;
            // currentOutfit starts at 0, so the first outfit pair is shown at start.
            ShowClotheNr(currentOutfit);
            block.SetActive(false);
            leftCurtainClosed = leftCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed;
            rightCurtainClosed = rightCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed;
        }

        void UpHandleMouseDown()
        {
            if (!isMoving)
            {
                next = true;
                StartCoroutine(OpenAndClose(next));
            }
            // The arrow turns green even when a running change makes the press do nothing.
            upArrow.GetComponentInChildren<SpriteRenderer>().sprite = GreenArrow;
        }

        void DownHandleMouseDown()
        {
            if (!isMoving)
            {
                next = false;
                StartCoroutine(OpenAndClose(next));
            }
            downArrow.GetComponentInChildren<SpriteRenderer>().sprite = GreenArrow;
        }

        void UpHandleMouseUp()
        {
            upArrow.GetComponentInChildren<SpriteRenderer>().sprite = yellowArrow;
        }

        void DownHandleMouseUp()
        {
            downArrow.GetComponentInChildren<SpriteRenderer>().sprite = yellowArrow;
        }

        IEnumerator OpenAndClose(bool next)
        {
            block.SetActive(true);
            isMoving = true;
            // Only closed curtains are opened, and the flag flips so the closing step below finds
            // them open.
            if (leftCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed)
            {
                leftCurtainAnimation.Play("Open");
                leftCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed = false;
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, openingSound ? openingSound.name : "no sound");
            }
            if (rightCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed)
            {
                rightCurtainAnimation.Play("Open");
                rightCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed = false;
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, openingSound ? openingSound.name : "no sound");
            }

            // Both waits use the length of the left curtain's current animator state.
            yield return new WaitForSeconds(leftCurtainAnimation.GetCurrentAnimatorStateInfo(0).length);

            // The index wraps both ways: with three outfits, up from 2 gives 0 and down from 0
            // gives 2.
            if (next)
            {
                currentOutfit++;
                if (currentOutfit > leftDummyOutfits.Length - 1)
                {
                    currentOutfit = 0;
                }
            }
            else
            {
                currentOutfit--;
                if (currentOutfit < 0)
                {
                    currentOutfit = leftDummyOutfits.Length - 1;
                }
            }
            ShowClotheNr(currentOutfit);

            if (!leftCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed)
            {
                leftCurtainAnimation.Play("Close");
                leftCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed = true;
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, closingSound ? closingSound.name : "no sound");
            }
            if (!rightCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed)
            {
                rightCurtainAnimation.Play("Close");
                rightCurtainAnimation.transform.GetComponent<ToggleAnimation>().closed = true;
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, closingSound ? closingSound.name : "no sound");
            }

            yield return new WaitForSeconds(leftCurtainAnimation.GetCurrentAnimatorStateInfo(0).length);

            // Only now can another press start a change.
            isMoving = false;
            block.SetActive(false);
        }

        /// <summary>
        /// Outfits are hidden by the left array's length, so rightDummyOutfits needs at least as
        /// many entries, and nr must be a valid index.
        /// </summary>
        void ShowClotheNr(int nr)
        {
            for (int i = 0; i < leftDummyOutfits.Length; i++)
            {
                leftDummyOutfits[i].SetActive(false);
                rightDummyOutfits[i].SetActive(false);
            }
            leftDummyOutfits[nr].SetActive(true);
            rightDummyOutfits[nr].SetActive(true);
        }
    }
}
