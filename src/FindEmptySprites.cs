/*
 * At Start, collects every active SpriteRenderer on this object or its children that has no sprite
 * assigned, and exposes them in the public sr list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    public class FindEmptySprites : MonoBehaviour
    {
        public List<SpriteRenderer> sr;
        // Use this for initialization
        void Start()
        {
            sr = new List<SpriteRenderer>();
            foreach (SpriteRenderer child in GetComponentsInChildren<SpriteRenderer>())
            { 
                if(child.sprite == null)
                {
                    sr.Add(child);
                }
            }
        }
    }
}
