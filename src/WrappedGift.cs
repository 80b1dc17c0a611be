/*
 * Unwraps a gift that is held still while being dragged. Its PickController down, drag and up
 * events feed Down, Dragg and Up. Down resets the still-time counter and the last pointer sample.
 * Each drag call with the pointer moved less than 0.1 units adds the time since the previous call
 * and jiggles the gift. After more than 1.4 seconds of stillness, Swap replaces the gift with
 * original at the same position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class WrappedGift : MonoBehaviour
    {
        [HideInInspector]
        public GameObject original;
        PickController pc;
        float NonMove;
        float lastTime;
        Vector3 last;
        float Angle;
        bool right;

        public AudioClip clip;

        IEnumerator wait_frame()
        {
            yield return null;
            // This runs one frame after Swap, re-enabling input and hiding the wrapper once the
            // original is active.
            InputManager.Instance.Disable = false;
            gameObject.SetActive(false);
        }

        public void Swap()
        { 
            // The drag is released and input is blocked so the wrapper receives no further pointer
            // events during the swap.
            pc.MouseUp();
            InputManager.Instance.Disable = true;

            StartCoroutine(wait_frame());

            original.SetActive(true);
            original.transform.position = transform.position;
            PickController tpc= original.GetComponent<PickController>();
            // Making the rigidbody non-kinematic lets physics move the revealed object.
            tpc.RigidbodyObj.isKinematic = false;
            tpc.SetSpritesSortingOrders();

        }

        void Dragg()
        {
            if (!gameObject.activeInHierarchy)
                return;
            if (Vector2.Distance(last, InputManager.Instance.GetMousePosition) < 0.1f)
            {
                // Two calls 0.3 s apart with the pointer still add 0.3; five such calls exceed 1.4
                // and trigger the swap.
                NonMove += Time.time - lastTime;
                // Each still drag call turns the gift by a random angle between -2 and 2 degrees.
                Angle = UnityEngine.Random.Range(-2.0f, 2.0f);
                // Once the tilt leaves the ±9 degree band the rotation is reset; eulerAngles reads
                // a negative tilt as 351 to 360.
                if (transform.eulerAngles.z < 9f || transform.eulerAngles.z > 351f)
                {
                    transform.Rotate(0f, 0f, Angle);
                }
                else
                    transform.localRotation = Quaternion.identity;

            }
            else
            {
                // Any movement of 0.1 units or more restarts the stillness count from zero.
                NonMove = 0.0f;
            }

            if (NonMove > 1.4f)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, "unwrap_gift", 1.0f);
                Swap();


                transform.localRotation = Quaternion.identity;
            }

            lastTime = Time.time;
            last = InputManager.Instance.GetMousePosition;




        }

        void Down()
        {
            NonMove = 0.0f;
            last = InputManager.Instance.GetMousePosition;
            lastTime = Time.time;
        }

        void Up()
        {
            // Releasing the gift clears the jiggle tilt.
            transform.localRotation = Quaternion.identity;
        }
        void Awake()
        {
            Help.FillComponent(gameObject, ref pc, Help.Fill.Default);
            pc.OnMouseDrag += Dragg;
            pc.OnMouseDown += Down;
            pc.OnMouseUp += Up;
        }



    }
}
