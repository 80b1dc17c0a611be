/*
 * Plays the bottle's sound while the dragged bottle is over a character's mouth. Each drag step
 * tests the point at the bottle's position plus offset for a Container tagged CharMouth.
 * soundIsPlaying keeps the sound from restarting on every step, and moving off the mouth or
 * releasing the bottle stops it.
 */
using UnityEngine;

namespace Zalmera
{
	public class WaterBottle : MonoBehaviour 
	{
		PickController pc;
		AudioController ac;
		bool soundIsPlaying;
		Transform mouth;
		public AudioClip sound;
		public Vector2 offset;
		public LayerMask rayCastFilter;

		void Start () 
		{
			pc = GetComponent<PickController> ();
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;

			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect,sound ?sound.name:"no sound",1,true);
		}

		void HandleMouseDrag ()
		{	
			// A distance of 0 makes this a hit test at the offset point only.
			RaycastHit2D[] rays = Physics2D.RaycastAll(transform.position + new Vector3(offset.x,offset.y,0),Vector2.down,0,rayCastFilter);
			mouth = null;
			foreach (RaycastHit2D ray in rays)
			{
				if (ray.transform != null)
				{
					if (ray.transform.GetComponent<Container> () != null) 
					{
						if (ray.transform.GetComponent<Container> ().tagName == TagName.CharMouth) 
						{
							mouth = ray.transform.GetComponent<Container> ().transform;
							break;
						}
					}
				}
			}

			if (mouth != null && !soundIsPlaying) 
			{
				soundIsPlaying = true;
				ac.Play ();
			}
			else if (mouth == null)
			{
				soundIsPlaying = false;
				ac.Stop ();
			}
		}

		void HandleMouseUp ()
		{
			soundIsPlaying = false;
			ac.Stop ();
		}
	}
}
