/*
 * Swims each fish back and forth between the left and right limit transforms, with one coroutine
 * per fish. Each leg lerps from the fish's current position to the target limit's x, at a random
 * height between the two limits. A leg takes 2 to 5 seconds. The sprite then flips and a new leg
 * starts in the opposite direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class Fishtank : MonoBehaviour
    {
        public Transform[] fishes;

        public Transform leftLimit;
        public Transform rightLimit;
        void Start()
        {
            foreach (Transform t in fishes)
            {
                // A fish whose sprite starts flipped on X heads for the left limit first.
                StartCoroutine(YPatrol(t, (t.GetComponent<SpriteRenderer>().flipX)));
            }
        }

        IEnumerator YPatrol(Transform fish, bool goingLeft)
        {
            Vector3 startPos = fish.position;

            Vector3 endPos = rightLimit.position;

            float startTime = Time.time;
            // Integer arguments select the int overload, so the leg lasts a whole 2, 3, 4 or 5
            // seconds.
            float speed = Random.Range(2, 6);
            float progress = 0;
            float randomY = Random.Range(rightLimit.position.y, leftLimit.position.y);

            if (goingLeft)
            {
                endPos = leftLimit.position;
            }

            endPos = new Vector3(endPos.x, randomY, startPos.z);
            while (progress < 1)
            {
                progress = (Time.time - startTime) / speed;
                fish.position = Vector3.Lerp(startPos, endPos, progress);
                yield return null;
            }
            fish.position = endPos;
            fish.GetComponent<SpriteRenderer>().flipX = !goingLeft;
            // Each leg starts a fresh coroutine instead of looping, so every fish keeps patrolling
            // for as long as this component runs.
            StartCoroutine(YPatrol(fish, !goingLeft));
        }
    }
}
