/*
 * Switches the towel between a folded look and a neck look. Start records the folded sprite and
 * the collider size and offset. A CharNeck container swaps in the onNeck sprite, copies the neck
 * collider and scales the towel by character type. A mouse down restores the recorded folded
 * values, and removal from a neck resets the scale to 1.
 */
using UnityEngine;

namespace Zalmera
{
	public class NeckTowel : MonoBehaviour 
	{
		PickController pc;
		BoxCollider2D bc2d;
		SpriteRenderer sr;
		public Sprite onNeck;
		Sprite foldedTowel;
		Vector2 bcSize;
		Vector2 bcOffset;
	 
		void Start () 
		{
			pc = GetComponent<PickController> ();
			bc2d = GetComponent<BoxCollider2D> ();
			sr = pc.MainSprite;

			pc.OnMouseDown += HandleMouseDown;
			pc.OnWasAccepted += HandleWasAccepted;
			pc.OnWasRemoved += HandleWasRemoved;

			foldedTowel = sr.sprite;
			bcSize = bc2d.size;
			bcOffset = bc2d.offset;
			// A towel already under a character at load gets the neck sprite and collider, but not
			// the type-based scale.
			if (transform.parent != null) 
			{
				if (transform.parent.GetComponentInParent<CharController> () != null) 
				{
					sr.sprite = onNeck;
					transform.GetComponent<BoxCollider2D> ().size = new Vector2 (transform.parent.GetComponent<BoxCollider2D> ().size.x, transform.parent.GetComponent<BoxCollider2D> ().size.y);
					transform.GetComponent<BoxCollider2D> ().offset = new Vector2 (transform.parent.GetComponent<BoxCollider2D> ().offset.x, -0.75f);
				}
			}
		}

		void HandleMouseDown ()
		{
			sr.sprite = foldedTowel;
			bc2d.size = bcSize;
			bc2d.offset = bcOffset;
		}

		void HandleWasAccepted (Container con)
		{
			if (con.tagName == TagName.CharNeck) 
			{
				sr.sprite = onNeck;
				// The collider takes the neck's size and x offset, with a fixed y offset of -0.75.
				transform.GetComponent<BoxCollider2D> ().size = new Vector2 (con.GetComponent<BoxCollider2D> ().size.x, con.GetComponent<BoxCollider2D> ().size.y);
				transform.GetComponent<BoxCollider2D> ().offset = new Vector2 ( con.GetComponent<BoxCollider2D> ().offset.x, -0.75f);
				// Scale by type: 0.93 for MOM, 0.67 for TEENBOY and TEENGIRL, 0.6 for BOY and
				// GIRL; any other type keeps its current scale.
				if (con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.MOM)
				{
					transform.localScale = new Vector3(0.93f,0.93f,0.93f);
				}
				else if (con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.TEENBOY ||
					     con.GetComponentInParent<CharController> ().CharType == CharController.CharacterType.TEENGIRL) 
				{
					transform.localScale = new Vector3(0.67f,0.67f,0.67f);
				}
				else if (con.GetComponentInParent<CharController>().CharType == CharController.CharacterType.BOY ||
					     con.GetComponentInParent<CharController> ().CharType == CharController.CharacterType.GIRL) 
				{
					transform.localScale = new Vector3(0.6f,0.6f,0.6f);
				}
			}
		}

		void HandleWasRemoved (Container con)
		{
			if (con.tagName == TagName.CharNeck) 
			{
				transform.localScale = new Vector3(1,1,1);
			}
		}
	}
}
