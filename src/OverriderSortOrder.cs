using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Sorting that a container hands to what it takes in (FaceMask's mask, JacuzziTable's table).
    /// </summary>
    public class OverriderSortOrder : MonoBehaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
