/*
 * Keeps this particle system in its character's sorting layer and order by copying both from the
 * character's main sprite on each mouse up of that character's PickController. Outside a character
 * nothing is hooked up.
 */
using UnityEngine;

namespace Zalmera
{
	public class UpdatePESortingOrder : MonoBehaviour 
	{
		PickController pc;

		void Start () 
		{
			if (GetComponentInParent<CharController> () != null)
			{
				pc = GetComponentInParent<CharController> ().GetComponent<PickController> ();
				pc.OnMouseUp += HandleMouseUp;
			}
		}

		void HandleMouseUp ()
		{
			GetComponent<ParticleSystemRenderer> ().sortingOrder = pc.MainSprite.sortingOrder;
			GetComponent<ParticleSystemRenderer> ().sortingLayerName = pc.MainSprite.sortingLayerName;
		}
	}
}
