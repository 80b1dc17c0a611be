using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Small helpers shared by the scripts.
    /// </summary>
    public static class Help
    {
        /// <summary>
        /// Where FillComponent looks. Default: the given object itself.
        /// </summary>
        public enum Fill
        {
            Default
        }

        /// <summary>
        /// Fills a field left empty in the inspector with the component of that type on go; a
        /// field that is already set is kept.
        /// </summary>
        public static void FillComponent<T>(GameObject go, ref T field) where T : Component
        {
            FillComponent(go, ref field, Fill.Default);
        }

        public static void FillComponent<T>(GameObject go, ref T field, Fill mode) where T : Component
        {
            // Default is the only mode: the object's own component.
            if (field == null && go != null)
                field = go.GetComponent<T>();
        }
    }
}
