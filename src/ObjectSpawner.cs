using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Makes copies of a prefab inside generateInThis (CashMachine's bill in the drawer).
    /// </summary>
    public class ObjectSpawner : MonoBehaviour
    {
        public GameObject prefab;
        public Transform generateInThis;

        /// <summary>
        /// Makes an active copy of the prefab at generateInThis's origin, held still there until
        /// it is picked, and returns it.
        /// </summary>
        public GameObject GeneratePrefab()
        {
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(generateInThis);
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);
            Rigidbody2D body = go.GetComponent<Rigidbody2D>();
            if (body != null)
                body.isKinematic = true;
            return go;
        }
    }
}
