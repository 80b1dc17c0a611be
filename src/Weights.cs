/*
 * On click, straightens the weight and recalculates its pick bounds. Then, for each bar not
 * sitting directly in a BarsOnWall container, it shows the left or right barbell highlight where
 * the matching end slot is empty. Releasing hides every highlight.
 */
using UnityEngine;

namespace Zalmera
{
    public class Weights : MonoBehaviour
    {
        PickController pc;
        public bool bigWeight;
        public Bar[] Bars;
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
            pc.OnMouseUp += HandleMouseUp;
        }

        private void HandleMouseDown()
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
            // Bounds are recalculated after the rotation reset so they match the upright pose.
            pc.RecalculateBounds();

            foreach (Bar c in Bars)
            {
                bool isOnWall = false;
                print(c.transform.position.y);
                // Only the bar's direct parent is inspected for the BarsOnWall tag.
                if (c.transform.parent != null && c.transform.parent.GetComponent<Container>() != null && (c.transform.parent.GetComponent<Container>().tagName == TagName.BarsOnWall))
                {
                    isOnWall = true;
                }
                if (!isOnWall)
                {
                    // The pairing is crossed by name: firstContainer2 governs the left sprite and
                    // firstContainer1 the right.
                    if (c.firstContainer2.transform.childCount == 0)
                    {
                        c.barBellSrLeft.enabled = true;
                    }

                    if (c.firstContainer1.transform.childCount == 0)
                    {
                        c.barBellSrRight.enabled = true;
                    }
                }
            }            
        }
        
        private void HandleMouseUp()
        {
            foreach (Bar c in Bars)
            {
                c.barBellSrLeft.enabled = false;
                c.barBellSrRight.enabled = false;
            }
        }
    }
}
