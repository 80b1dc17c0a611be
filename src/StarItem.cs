using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Zalmera
{
    public class StarItem : MonoBehaviour
    {
        /// <summary>
        /// Go the star to the upper part of the screen then destroy it
        /// </summary>
        IEnumerator GoBar()
        {
            float i = 0;
            Vector3 pos = transform.position;
            Vector3 target = MenuCanvas.Instance.StarsImage.transform.position;

            // Time.deltaTime * 2 makes the flight last about half a second; i can overshoot 1, and
            // Lerp clamps it to the target.
            while (i < 1)
            {
                i += Time.deltaTime * 2;

                transform.position = Vector3.Lerp(pos, target, i);
                transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, i);

                yield return null;
            }
            // The star counts only when the flight finishes, so destroying it mid-flight awards
            // nothing.
            GameManager.Instance.StarsColected += 1;
            SaveManager.Instance.SaveGame();
            MenuCanvas.Instance.UpdateStarsAmmount();
            Destroy(gameObject);
        }

        /// <summary>
        /// Event that is thrown when player suceeds in the level, its attached to Lean tween parameter
        /// </summary>
        public void StarGo()
        {
            StartCoroutine(GoBar());
        }
    }
}
