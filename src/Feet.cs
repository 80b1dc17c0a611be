/*
 * When the feet container receives an object, asks the character's ClothSetup to recompute the
 * shoes' depth.
 */
using UnityEngine;
namespace Zalmera
{
    public class Feet : MonoBehaviour
    {
        Container con;
        // Use this for initialization
        void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleReceivedObject;

            if (transform.childCount > 0)
            {
                // A child already present at Start keeps its z instead of being zeroed, and the
                // shoe depth is set once straight away.
                con.setZtoZero = false;
                GetComponentInParent<CharController>().GetComponentInChildren<ClothSetup>().setShoeZPosition();
            }
        }

        private void HandleReceivedObject(PickController pc)
        {
            if (GetComponentInParent<CharController>().GetComponentInChildren<ClothSetup>() != null)
            {
                GetComponentInParent<CharController>().GetComponentInChildren<ClothSetup>().setShoeZPosition();
            }
        }
    }
}
