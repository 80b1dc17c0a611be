/*
 * Applies newScale when the item is accepted into a container whose GameObject is named
 * "FruitContainer"; any other container leaves the scale unchanged.
 */
using UnityEngine;


namespace Zalmera
{
    public class RescaleOnRecieved : MonoBehaviour
    {
        public Vector3 newScale;

        private PickController pc;


        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
        }

        void HandleWasAccepted(Container con)
        {
            if (con.name == "FruitContainer")
            {
                transform.localScale = newScale;
            }
        }
    }
}
