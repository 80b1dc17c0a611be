/*
 * Tilts the dumbbell to 41 degrees when a Container tagged Dumbell accepts it, and levels it again
 * as soon as it is pressed.
 */
using UnityEngine;

namespace Zalmera
{
	public class Dumbell : MonoBehaviour 
	{
		PickController pc;

		void Start () 
		{
			pc = GetComponent<PickController> ();
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnMouseDown += HandleMouseDown;
		}

		void HandleWasAccepted (Container con)
		{
			if (con.tagName == TagName.Dumbell) 
			{
				transform.eulerAngles = new Vector3(0,0,41);
			}
		}

		void HandleMouseDown ()
		{
			transform.eulerAngles = new Vector3(0,0,0);
		}
	}
}
