/*
 * Drives a barbell bar that can carry a weight in each of two end slots and can rest on a wall
 * rack, on the barbell stand or in a character's hands. Events from its own PickController and
 * from the two slot Containers feed handlers that tilt the bar, move its collider to match the
 * weights, switch which containers accept drops, and show or hide the stand target and the wall
 * containers. A drag hit test records the character under the bar, and mouse up then hands the bar
 * to that character's left hand. lastCharacter carries state from one mouse up to the next mouse
 * down.
 */
using UnityEngine;

namespace Zalmera
{
	public class Bar : MonoBehaviour 
	{
		PickController pc;
		/// <summary>
		/// Container found under barBell in Start; it is enabled, and its bar sprite shown, only
		/// while the bar is being picked and the stand is empty.
		/// </summary>
		Container barbellCon;
		public Transform[] onWallContainer;
		Transform character;
		/// <summary>
		/// Character that last took the bar; its right hand stays blocked while it holds the bar
		/// and is unblocked at the next mouse down.
		/// </summary>
		Transform lastCharacter;
		/// <summary>
		/// Collider whose offset drops with the weights: -0.35 for one small weight, -0.48 for one
		/// big weight, -0.53 for two, and -0.72 when both are big.
		/// </summary>
		PolygonCollider2D pc2d;

		/// <summary>
		/// Slot whose events go to the Right handlers; a weight here with the other slot empty
		/// tilts the bar to a positive angle.
		/// </summary>
		public Container firstContainer1;
		/// <summary>
		/// Slot whose events go to the Left handlers; a weight here with the other slot empty tilts
		/// the bar to a negative angle.
		/// </summary>
		public Container firstContainer2;
		public Transform barBell;
		public SpriteRenderer barBellSrBar;
		public SpriteRenderer barBellSrRight;
		public SpriteRenderer barBellSrLeft;
		public LayerMask rayCastFilter;
	 
		void Start()
		{
			pc = GetComponent<PickController> ();

			pc.OnMouseDown += HandleMouseDown;
			pc.OnMouseDrag += HandleMouseDrag;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnWasAccepted += HandleWasAccecpted;

			firstContainer1.OnReceivedObject += HandleRightReceivedObject;
			firstContainer2.OnReceivedObject += HandleLeftReceivedObject;

			firstContainer1.OnRemovedObject += HandleRightRemovedObject;
			firstContainer2.OnRemovedObject += HandleLeftRemovedObject;

			barbellCon = barBell.GetComponentInChildren<Container> ();
			// The stand target starts hidden and unable to accept anything until a pick starts.
			barBellSrBar.enabled = false;
			barbellCon.enabled = false;
			pc2d = GetComponent<PolygonCollider2D>();
		}

		void HandleMouseDown ()
		{
			// The bar is being lifted away from the character, so the right-hand block set when
			// the character took it is undone.
			if (lastCharacter != null) 
			{
				lastCharacter.GetComponent<CharController> ().RightHand.container.DoNotAcceptAnything = false;
				lastCharacter = null;
			}
			// With at least one free slot and an empty stand, the stand is shown as a drop target.
			if (firstContainer1.transform.childCount == 0 || firstContainer2.transform.childCount == 0) 
			{
				if (barbellCon.transform.childCount == 0) 
				{
					barbellCon.enabled = true;
					barBellSrBar.enabled = true;
				}
			}
			// While the bar carries any weight, empty wall containers are hidden so they can't
			// take it; a bar with no weights makes every wall container visible again.
			if (firstContainer1.transform.childCount != 0 || firstContainer2.transform.childCount != 0) 
			{
				foreach (Transform t in onWallContainer) 
				{
					if (t.childCount == 0) 
					{
						t.gameObject.SetActive (false);
					}
				}
			}
			else 
			{
				foreach (Transform t in onWallContainer) 
				{
					t.gameObject.SetActive (true);
				}
			}
		}

		void HandleMouseDrag ()
		{
			// A distance of 0 makes this a hit test at the bar's pivot only. character is cleared
			// first, so moving off a character forgets it.
			RaycastHit2D[] rays = Physics2D.RaycastAll(transform.position,Vector2.down,0,rayCastFilter);
			character = null;

			foreach (RaycastHit2D ray in rays)
			{
				if (ray.transform != null) 
				{
					if (ray.transform.GetComponent<CharController>() != null) 
					{
						character = ray.transform.GetComponent<CharController> ().transform;
						break;
					}
				}
			}
		}

		void HandleMouseUp ()
		{
			// The stand target is hidden again if the bar was not dropped there.
			if (barbellCon.transform.childCount == 0) 
			{
				barbellCon.enabled = false;
				barBellSrBar.enabled = false;
			}

			// Resting on the wall rack blocks every child container, so no weights can be added
			// there.
			if (transform.parent != null)
			{
				if (transform.parent.GetComponent<Container> () != null) 
				{
					if (transform.parent.GetComponent<Container> ().tagName == TagName.BarsOnWall) 
					{
						ContainersAcceptEnable (false);	
					}
				}
			}

			// A free bar with both slots empty lets its slots accept weights again.
			if (transform.parent == null) 
			{
				if (firstContainer1.transform.childCount == 0 && firstContainer2.transform.childCount == 0) 
				{
					ContainersAcceptEnable (true);
					print (transform.parent);
					print (firstContainer1.transform.childCount);
					print (firstContainer2.transform.childCount);
				}	
			}

			if (character != null) 
			{
				// The bar goes to the character only if its left-hand container is active and both
				// hands are empty; otherwise it stays where it was released.
				if (character.GetComponent<CharController> ().LeftHand.container.gameObject.activeSelf) 
				{
					if (character.GetComponent<CharController> ().LeftHand.container.transform.childCount == 0) 
					{
						if (character.GetComponent<CharController> ().RightHand.container.transform.childCount == 0) 
						{
							character.GetComponent<CharController> ().LeftHand.container.Receive (pc);
							// Snaps to the character's x and y but keeps the bar's own z, then
							// blocks the right hand while the bar is held.
							transform.position = new Vector3 (character.position.x, character.position.y, transform.position.z);
							character.GetComponent<CharController>().RightHand.container.DoNotAcceptAnything = true;
							ContainersAcceptEnable (true);
							lastCharacter = character;
							transform.eulerAngles = new Vector3(0,0,0);
						}
					}
				}
			} 
			else 
			{
				// With no character under the bar, tiltBar applies the angle and collider offset
				// again for the current weights.
				tiltBar ();
			}
		}

		void HandleWasAccecpted (Container con)
		{
			// On the stand the target sprite is no longer needed, and an empty bar opens its slots
			// again.
			if (con.tagName == TagName.Bar) 
			{
				barBellSrBar.enabled = false;
				if (firstContainer1.transform.childCount == 0 && firstContainer2.transform.childCount == 0) 
				{
					ContainersAcceptEnable (true);
				}
			}

			// On the wall rack an empty bar closes its slots.
			if (con.tagName == TagName.BarsOnWall) 
			{
				if (firstContainer1.transform.childCount == 0 && firstContainer2.transform.childCount == 0) 
				{
					ContainersAcceptEnable (false);	
				}
			}
		}

		void HandleRightReceivedObject (PickController pc)
		{
			// Tilting applies only while the bar is not under a character; GetComponentInParent
			// also checks this object itself.
			if (gameObject.GetComponentInParent<CharController> () == null) 
			{
				barBellSrRight.enabled = false;
				tiltBar ();
			}
		}

		void HandleLeftReceivedObject (PickController pc)
		{
			if (gameObject.GetComponentInParent<CharController> () == null) 
			{
				barBellSrLeft.enabled = false;
				tiltBar ();
			}
		}

		void HandleRightRemovedObject (PickController pc)
		{
			if (gameObject.GetComponentInParent<CharController>() == null) 
			{
				tiltBarRemove (pc, false);
			}
		}

		void HandleLeftRemovedObject (PickController pc)
		{
			if (gameObject.GetComponentInParent<CharController> () == null) 
			{
				tiltBarRemove (pc, true);
			}
		}

		/// <summary>
		/// Sets the angle, collider offset and height for the current slot contents. Heights pair
		/// with tiltBarRemove: adding one weight raises the bar 0.35, and adding a second raises it
		/// 0.3 and levels it. Removing one lowers it 0.3, and removing the last lowers it 0.35, so
		/// a full cycle ends at the starting height. Big weights tilt 7.5 degrees and small ones
		/// 6.5.
		/// </summary>
		void tiltBar()
		{
			if (!firstContainer1.IsEmpty && firstContainer2.IsEmpty) 
			{
				if (firstContainer1.transform.GetChild (0).GetComponent<Weights> ().bigWeight) 
				{
					transform.eulerAngles = new Vector3(0,0,7.5f);
					pc2d.offset = new Vector2(0,-0.48f);
				}
				else 
				{
					transform.eulerAngles = new Vector3(0,0,6.5f);
					pc2d.offset = new Vector2(0,-0.35f);
				}
				transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y + 0.35f,transform.localPosition.z);
			} 
			else if (firstContainer1.IsEmpty && !firstContainer2.IsEmpty) 
			{
				if (firstContainer2.transform.GetChild (0).GetComponent<Weights> ().bigWeight) 
				{
					transform.eulerAngles = new Vector3(0,0,-7.5f);
					pc2d.offset = new Vector2(0,-0.48f);
				}
				else 
				{
					transform.eulerAngles = new Vector3(0,0,-6.5f);
					pc2d.offset = new Vector2(0,-0.35f);
				}
				transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y + 0.35f,transform.localPosition.z);
			}
			else if (!firstContainer1.IsEmpty && !firstContainer2.IsEmpty) 
			{
				// The 0.3 rise applies only when a tilted bar is being levelled.
				if (transform.eulerAngles != Vector3.zero) 
				{
					transform.eulerAngles = new Vector3(0,0,0);
					transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y + 0.3f,transform.localPosition.z);
				}
				// Only the first child of each slot is read, and the code expects it to carry a
				// Weights component.
				if (firstContainer1.transform.GetChild (0).GetComponent<Weights> ().bigWeight && firstContainer2.transform.GetChild (0).GetComponent<Weights> ().bigWeight) 
				{
					pc2d.offset = new Vector2(0,-0.72f);
				}
				else 
				{
					pc2d.offset = new Vector2(0,-0.53f);
				}
			}
		}

		/// <summary>
		/// Runs after a weight leaves a slot. pc is the removed weight; the tilt angle is chosen
		/// from the size of the weight left. removedLeft true means firstContainer2 lost its weight.
		/// </summary>
		void tiltBarRemove(PickController pc, bool removedLeft)
		{
			if (removedLeft) 
			{
				if (!firstContainer1.IsEmpty) 
				{
					if (firstContainer1.transform.GetChild (0).GetComponent<Weights> ().bigWeight) 
					{
						transform.eulerAngles = new Vector3(0,0,7.5f);
						pc2d.offset = new Vector2(0,-0.48f);
					}
					else 
					{
						transform.eulerAngles = new Vector3(0,0,6.5f);
						pc2d.offset = new Vector2(0,-0.35f);
					}
					// With one weight left, the bar is lowered 0.3. With none left and the bar
					// tilted, it is lowered 0.35 and levelled.
					transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y - 0.3f,transform.localPosition.z);
				} 
				else 
				{
					if (transform.eulerAngles != Vector3.zero)
					{
						transform.eulerAngles = new Vector3(0,0,0);
						transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y - 0.35f,transform.localPosition.z);
					}
					pc2d.offset = new Vector2(0,0);
				}
			}
			else if (!firstContainer2.IsEmpty) 
			{
	 			if (firstContainer2.transform.GetChild (0).GetComponent<Weights> ().bigWeight) 
				{
						transform.eulerAngles = new Vector3(0,0,-7.5f);
						pc2d.offset = new Vector2(0,-0.48f);
				}
				else 
				{
						transform.eulerAngles = new Vector3(0,0,-6.5f);
						pc2d.offset = new Vector2(0,-0.35f);
				}
				transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y - 0.3f,transform.localPosition.z);
			}
			else 
			{
				if (transform.eulerAngles != Vector3.zero)
				{
					transform.eulerAngles = new Vector3(0,0,0);
					transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y - 0.35f,transform.localPosition.z);
				}
				pc2d.offset = new Vector2(0,0);
			}
		}

		/// <summary>
		/// Sets DoNotAcceptAnything on every Container returned by GetComponentsInChildren, which
		/// includes this object and skips inactive children; true lets them accept and false blocks
		/// them.
		/// </summary>
		void ContainersAcceptEnable (bool enable)
		{
			Container[] CONS = GetComponentsInChildren<Container> ();
			foreach (Container c in CONS) 
			{
				c.DoNotAcceptAnything = !enable;
			}
		}
	}
}
