/*
 * Poses an item held in a character's hand, using Inspector-set position, scale and rotation for
 * the left hand, the right hand and the right hand while sitting. Start saves the resting pose,
 * and pickup, drop, discard and ground hits restore its scale and rotation. While the item is in a
 * right hand, it follows that character's OnChangeState so the pose tracks sitting and standing.
 */
using UnityEngine;

namespace Zalmera
{
	public class InHandRotate : MonoBehaviour
	{
		private PickController pc;
		private bool wasAccepted;
		private Vector3 localPositionOnStart;
		private Vector3 localScaleOnStart;
		private Vector3 eulerAnglesOnStart;
		/// <summary>
		/// When false, the resting rotation is taken as zero instead of the transform's starting
		/// angles.
		/// </summary>
		public bool rotationOnStartNotZero;

		[Header ("In Left Hand")]
		public Vector3 localPositionInLeftH = new Vector3 (0, 0, 0);
		public Vector3 localScaleInLeftH = new Vector3 (1, 1, 1);
		public Vector3 eulerAnglesInLeftH = new Vector3 (0, 0, 0);
		[Header ("In Right Hand")]
		public Vector3 localPositionInRightH = new Vector3 (0, 0, 0);
		public Vector3 localScaleInRightH = new Vector3 (1, 1, 1);
		public Vector3 eulerAnglesInRightH = new Vector3 (0, 0, 0);
		[Header ("In Right Hand When Sat")]
		public Vector3 localPositionInRightHSat = new Vector3 (0, 0, 0);
		public Vector3 localScaleInRightHSat = new Vector3 (1, 1, 1);
		public Vector3 eulerAnglesInRightHSat = new Vector3 (0, 0, 0);

		private void Start ()
		{
			pc = GetComponent<PickController> ();
			pc.OnMouseDown += HandleMouseDown;
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnHitGround += OnHitGround;
			pc.OnMouseUp += HandleMouseUp;
			pc.OnWasRemoved += HandleWasRemoved;
			pc.OnWasDiscarded += HandleWasDiscarded;
			localPositionOnStart = transform.localPosition;
			localScaleOnStart = transform.localScale;
			if (rotationOnStartNotZero) {
				eulerAnglesOnStart = transform.eulerAngles;
			} else {
				eulerAnglesOnStart = new Vector3 (0, 0, 0);
			}

			// An item that already starts in a hand is posed at once, and a right-hand one follows
			// stance changes, since no accept event fires for it.
			if (transform.parent != null && transform.parent.GetComponentInParent<CharController> () != null) {
				if (transform.parent.GetComponent<Container> ().tagName == TagName.CharHandR)
					transform.parent.GetComponentInParent<CharController> ().OnChangeState += HandleChangeState;
				// This runs only if the parent has a Container component. A sleeping character
				// leaves the item's transform untouched.
				if (transform.parent.GetComponentInParent<CharController> ().CurrentStance == CharController.StanceTypes.SITTING && transform.parent.GetComponent<Container> ().tagName == TagName.CharHandR) {
					// Each sat value is compared with its default and otherwise replaced by that
					// same default, so in every case the field's value ends up applied.
					if (localPositionInRightHSat != new Vector3 (0, 0, 0)) {
						transform.localPosition = localPositionInRightHSat;
					} else {
						transform.localPosition = new Vector3 (0, 0, 0);
					}
					if (localScaleInRightHSat != new Vector3 (1, 1, 1)) {
						transform.localScale = localScaleInRightHSat;
					} else {
						transform.localScale = new Vector3 (1, 1, 1);
					}
					if (eulerAnglesInRightHSat != new Vector3 (0, 0, 0)) {
						transform.eulerAngles = eulerAnglesInRightHSat;
					} else {
						transform.eulerAngles = new Vector3 (0, 0, 0);
					}

				} else if (transform.parent.GetComponentInParent<CharController> ().CurrentStance != CharController.StanceTypes.SLEEPING) {
					// Otherwise (a left hand, or standing), a parent that is neither CharHandL nor
					// CharHandR leaves the transform as it is.
					if (transform.parent.GetComponent<Container> ().tagName == TagName.CharHandL) {
						transform.localPosition = localPositionInLeftH;
						transform.localScale = localScaleInLeftH;
						transform.eulerAngles = eulerAnglesInLeftH;
					} else if (transform.parent.GetComponent<Container> ().tagName == TagName.CharHandR) {
						transform.localPosition = localPositionInRightH;
						transform.localScale = localScaleInRightH;
						transform.eulerAngles = eulerAnglesInRightH;
					}
				}
			}
				
			// The flag starts false even for an item placed in a hand at start.
			wasAccepted = false;
		}

		/// <summary>
		/// Only scale and rotation are reset; position is left to the drag.
		/// </summary>
		private void HandleMouseDown ()
		{
			transform.localScale = localScaleOnStart;
			transform.eulerAngles = eulerAnglesOnStart;
		}

		private void HandleWasAccepted (Container con)
		{
			if (con.tagName == TagName.CharHandL) {
				transform.localPosition = localPositionInLeftH;
				transform.localScale = localScaleInLeftH;
				transform.eulerAngles = eulerAnglesInLeftH;
			}
			if (con.tagName == TagName.CharHandR) {
				
				// The sitting pose is used only when a CharController is found above the container
				// and it is currently SITTING.
				if (con.GetComponentInParent<CharController> () != null && con.GetComponentInParent<CharController> ().CurrentStance == CharController.StanceTypes.SITTING) {
					if (localPositionInRightHSat != new Vector3 (0, 0, 0)) {
						transform.localPosition = localPositionInRightHSat;
					} else {
						transform.localPosition = new Vector3 (0, 0, 0);
					}
					if (localScaleInRightHSat != new Vector3 (1, 1, 1)) {
						transform.localScale = localScaleInRightHSat;
					} else {
						transform.localScale = new Vector3 (1, 1, 1);
					}
					if (eulerAnglesInRightHSat != new Vector3 (0, 0, 0)) {
						transform.eulerAngles = eulerAnglesInRightHSat;
					} else {
						transform.eulerAngles = new Vector3 (0, 0, 0);
					}

				} else {
					transform.localPosition = localPositionInRightH;
					transform.localScale = localScaleInRightH;
					transform.eulerAngles = eulerAnglesInRightH;
				}


				// The subscription is added only for the right hand, and HandleWasDiscarded or
				// HandleWasRemoved takes it away.
				if (con.GetComponentInParent<CharController> () != null) {
					con.GetComponentInParent<CharController> ().OnChangeState += HandleChangeState;
				}
			}
			wasAccepted = true;
		}

		private void OnHitGround (Collision2D c2d)
		{
			transform.localScale = localScaleOnStart;
			transform.eulerAngles = eulerAnglesOnStart;
			wasAccepted = false;
		}

		/// <summary>
		/// Releasing the item resets its pose unless HandleWasAccepted has set the flag since the
		/// last reset.
		/// </summary>
		private void HandleMouseUp ()
		{
			if (!wasAccepted) {

				transform.localScale = localScaleOnStart;
				transform.eulerAngles = eulerAnglesOnStart;
			
			}
		}

		private void HandleWasDiscarded (Container con)
		{
			transform.localScale = localScaleOnStart;
			transform.eulerAngles = eulerAnglesOnStart;
			wasAccepted = false;
			// Any exception from finding the character or unsubscribing is ignored, so the reset
			// above still holds.
			try {
				con.GetComponentInParent<CharController> ().OnChangeState -= HandleChangeState;
		
			} catch {
			
			}
		}

		private void HandleWasRemoved (Container con)
		{
			transform.localScale = localScaleOnStart;
			transform.eulerAngles = eulerAnglesOnStart;
			wasAccepted = false;
			try {
				con.GetComponentInParent<CharController> ().OnChangeState -= HandleChangeState;
			} catch {

			}
		}

		/// <summary>
		/// SITTING always applies the sat pose, and STANDING applies the right-hand pose only if
		/// the parent container is CharHandR. Other stances leave the transform unchanged.
		/// </summary>
		private void HandleChangeState (CharController.StanceTypes stance)
		{
			if (stance == CharController.StanceTypes.SITTING) {
				if (localPositionInRightHSat != new Vector3 (0, 0, 0)) {
					transform.localPosition = localPositionInRightHSat;
				} else {
					transform.localPosition = new Vector3 (0, 0, 0);
				}
				if (localScaleInRightHSat != new Vector3 (1, 1, 1)) {
					transform.localScale = localScaleInRightHSat;
				} else {
					transform.localScale = new Vector3 (1, 1, 1);
				}
				if (eulerAnglesInRightHSat != new Vector3 (0, 0, 0)) {
					transform.eulerAngles = eulerAnglesInRightHSat;
				} else {
					transform.eulerAngles = new Vector3 (0, 0, 0);
				}

			} else if (stance == CharController.StanceTypes.STANDING) {
				if (transform.parent.GetComponent<Container> ().tagName == TagName.CharHandR) {
					transform.localPosition = localPositionInRightH;
					transform.localScale = localScaleInRightH;
					transform.eulerAngles = eulerAnglesInRightH;
				}
			} 
		}
	}
}
