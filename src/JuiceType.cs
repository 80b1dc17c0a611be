/*
 * Holds inspector-assigned sprites for five juice kinds and three colours of spill frames.
 * MixerCup uses this component's presence among its children to find the juice object to destroy.
 */
using UnityEngine;

namespace Zalmera
{
    public class JuiceType : MonoBehaviour
    {
        [Header("Juice Type")]
        public Sprite banana;
        public Sprite lime;
        public Sprite apple;
        public Sprite broccoli;
        public Sprite celery;

        [Header("Juice Type Spill")]
        public Sprite[] yellowSpill;
        public Sprite[] lightGreenSpill;
        public Sprite[] greenSpill;
    }
}
