/*
 * Lets a pair of shoes be picked up and worn on a character's feet slot. Start subscribes to
 * PickController events. When a CharFeet container accepts the shoes, they scale to the character
 * type, show the worn sprites and follow the character's stance changes. Clicking the shoes
 * switches back to the loose sprites at scale one. Removal stops following the character and gives
 * back the loose collider. The collider swaps between the values it had at Start (worn) and the
 * collider on the loose shoes' parent (loose).
 */
using UnityEngine;
using Zalmera;

namespace Zalmera
{
    public class Shoe : MonoBehaviour
    {
		private PickController pc;
		private CharController currentCharacter;
        public SpriteRenderer leftShoeOn, rightShoeOn, leftShoeOff, rightShoeOff;
        /// <summary>
        /// Recorded at Start and copied back when the character stands, so standing always returns
        /// the worn sprites to their prefab placement.
        /// </summary>
        private Vector3 leftShoePositionOnStart, rightShoePositionOnStart;
        /// <summary>
        /// Extra degrees added to both sitting rotations: 8 for BOY and GIRL, otherwise 0. For
        /// example, with shoeRotationZSitLeft = 20 and shoeRotationZSitRight = 20, a girl's left
        /// shoe turns to 28 and her right shoe to -28.
        /// </summary>
        private float kidOffset;
        private BoxCollider2D shoeOffBc;
        private Vector2 shoeOnBcOffset, shoeOnBcSize;
        public float shoeRotationZSitLeft, shoeRotationZSitRight, showRotationZSleepLeft, showRotationZSleepRight;
        public Vector2 shoeSitPositionLeft, shoeSitPositionRight;
        public Vector2 shoeSleepPositionLeft, shoeSleepPositionRight;
        public bool DebugPos=false;

		
        void Start()
        {
			pc = GetComponent<PickController>();
            pc.OnWasAccepted += HandleWasAccepted;
            pc.OnWasRemoved += HandleWasRemoved;
            pc.OnMouseDown += HandleMouseDown;
            leftShoePositionOnStart = leftShoeOn.transform.localPosition;
            rightShoePositionOnStart = rightShoeOn.transform.localPosition;
            shoeOnBcOffset = GetComponent<BoxCollider2D>().offset;
            shoeOnBcSize = GetComponent<BoxCollider2D>().size;
            shoeOffBc = leftShoeOff.transform.parent.GetComponent<BoxCollider2D>();
            // Shoes that start inside a non-empty Container under a CharController count as
            // already worn and start following that character's stance changes.
            if (transform.parent != null)
            {
                if (transform.parent.GetComponent<Container>() != null)
                {
                    if (!transform.parent.GetComponent<Container>().IsEmpty)
                    {
                        currentCharacter = GetComponentInParent<CharController>();
                        if (currentCharacter != null)
                            currentCharacter.OnChangeState += HandleOnChangeState;
                    }
                }
            }
            // Shoes with no character above them start with the loose collider, taken from the
            // parent of the loose sprites.
            if (GetComponentInParent<CharController>() == null)
            {
                GetComponent<BoxCollider2D>().offset = shoeOffBc.offset;
                GetComponent<BoxCollider2D>().size = shoeOffBc.size;
            }
            if (currentCharacter != null)
            {
            if (currentCharacter.CharType == CharController.CharacterType.BOY || 
                currentCharacter.CharType == CharController.CharacterType.GIRL)
            {
                kidOffset = 8f;
            }
            else
            {
                kidOffset = 0f;
            }
            }
        }

        /// <summary>
        /// The character is only unsubscribed, not cleared. A second removal is harmless because
        /// removing a handler that is not attached does nothing.
        /// </summary>
        private void HandleWasRemoved(Container cont)
        {
            if (currentCharacter != null)
            {
                currentCharacter.OnChangeState -= HandleOnChangeState;
            }
            GetComponent<BoxCollider2D>().offset = shoeOffBc.offset;
            GetComponent<BoxCollider2D>().size = shoeOffBc.size;
        }

        /// <summary>
        /// Containers with any other tag are ignored, so the shoes keep their loose look and
        /// collider there.
        /// </summary>
        private void HandleWasAccepted(Container con)
        {
            if (con.tagName == TagName.CharFeet)
            {
				currentCharacter = con.GetComponentInParent<CharController>();
                currentCharacter.OnChangeState += HandleOnChangeState;
                GetComponent<BoxCollider2D>().offset = shoeOnBcOffset;
                GetComponent<BoxCollider2D>().size = shoeOnBcSize;
				// The value is reset first so that only kid characters get the 8 degree sitting
				// offset. Types not listed below keep their current scale, which is one after a
				// click.
				kidOffset = 0;
				if (currentCharacter.CharType == CharController.CharacterType.TEENBOY ||
               		currentCharacter.CharType == CharController.CharacterType.TEENGIRL)
				{
					transform.localScale = new Vector3(.67f,.67f, 1);
				}
                else if(currentCharacter.CharType == CharController.CharacterType.MOM)
                {
                    transform.localScale = new Vector3(.93f, .93f, 1);
                }
                else if (currentCharacter.CharType == CharController.CharacterType.BOY ||
               		currentCharacter.CharType == CharController.CharacterType.GIRL)
				{
                    transform.localScale = new Vector3(.60f, .60f, 1);
					kidOffset = 8f;
				}
				// Applies the character's present stance at once, since the stance event only
				// fires on later changes.
				ChangeShoeState(currentCharacter.CurrentStance);
                leftShoeOn.enabled = true;
                rightShoeOn.enabled = true;
                leftShoeOff.enabled = false;
                rightShoeOff.enabled = false;
            }
        }

        private void HandleMouseDown()
        {
            // Picking the shoes up shows the loose sprites at scale one. The collider keeps its
            // worn values until HandleWasRemoved runs.
            leftShoeOn.enabled = false;
            rightShoeOn.enabled = false;
            leftShoeOff.enabled = true;
            rightShoeOff.enabled = true;
            transform.localScale = Vector3.one;
        }

        private void HandleOnChangeState(CharController.StanceTypes stanceType)
        {
            ChangeShoeState(stanceType);
        }

        /// <summary>
        /// Each stance first reads the Container on the shoes' parent, so this expects a parent
        /// with a Container. Nothing moves while that container is empty. The left position uses
        /// the negated x, so a single positive value mirrors the pair: shoeSitPositionLeft.x = 0.3
        /// puts the left shoe at -0.3. The right rotation is negated for the same reason.
        /// </summary>
        public void ChangeShoeState(CharController.StanceTypes stanceType)
        {
            if (stanceType == CharController.StanceTypes.SITTING)
            {
                    if (!transform.parent.GetComponent<Container>().IsEmpty)
                    {
						// Sitting and standing flip the right sprite with x scale -1; sleeping
						// sets its scale back to one.
						rightShoeOn.transform.localScale = new Vector3(-1,1,1);
						leftShoeOn.transform.eulerAngles = new Vector3(0, 0, shoeRotationZSitLeft + kidOffset);
						rightShoeOn.transform.eulerAngles = new Vector3(0, 0, -(shoeRotationZSitRight + kidOffset));
						leftShoeOn.transform.localPosition = new Vector3(-shoeSitPositionLeft.x, shoeSitPositionLeft.y, leftShoeOn.transform.localPosition.z);
						rightShoeOn.transform.localPosition = new Vector3(shoeSitPositionRight.x, shoeSitPositionRight.y, rightShoeOn.transform.localPosition.z);
					}
            }
            else if (stanceType == CharController.StanceTypes.STANDING)
            {
                    if (!transform.parent.GetComponent<Container>().IsEmpty)
                    {
						rightShoeOn.transform.localScale = new Vector3(-1,1,1);
						leftShoeOn.transform.localPosition = leftShoePositionOnStart;
						// eulerAngles is a world rotation, so standing sets both sprites upright
						// whatever their parents' rotation is.
						leftShoeOn.transform.eulerAngles = new Vector3(0, 0, 0);
						rightShoeOn.transform.localPosition = rightShoePositionOnStart;
						rightShoeOn.transform.eulerAngles = new Vector3(0, 0, 0);
					}
            }
            else if (stanceType == CharController.StanceTypes.SLEEPING)
            {
                    if (!transform.parent.GetComponent<Container>().IsEmpty)
                    {
                        leftShoeOn.transform.eulerAngles = new Vector3(0, 0, showRotationZSleepLeft);
                        rightShoeOn.transform.eulerAngles = new Vector3(0, 0, -showRotationZSleepRight);
                        rightShoeOn.transform.localScale = Vector3.one;
						leftShoeOn.transform.localPosition = new Vector3(-shoeSleepPositionLeft.x, shoeSleepPositionLeft.y, leftShoeOn.transform.localPosition.z);
						rightShoeOn.transform.localPosition = new Vector3(shoeSleepPositionRight.x, shoeSleepPositionRight.y, rightShoeOn.transform.localPosition.z);
                }
            }
        }
    }
}
