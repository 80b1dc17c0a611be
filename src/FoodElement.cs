using System.Collections.Generic;
using UnityEngine;
using System;
namespace Zalmera
{
    public class FoodElement : MonoBehaviour
    {
        PickController pc;
        Container mouth;
        bool alreadyCalled;
        public Action OnConsumed;
        public AudioClip sound;
        /// <summary>
        /// Offset the detection point of mouth from the middle 
        /// </summary>
        [Tooltip("Offset the detection point of mouth from the middle ")]
        public Vector2 offset;
        /// <summary>
        /// The time interval when the object will be consumed
        /// </summary>
        public float consumeInterval;

        /// <summary>
        /// What layer it will search for when detecting which 
        /// </summary>
        public LayerMask layerMask;
        /// <summary>
        /// Destroy the object if it is consumed
        /// </summary>
        [Tooltip("Destroy the object if it is consumed")]
        public bool destroyIfStageZero;

        /// <summary>
        /// Type the state that you want it to start with 0 means its empty
        /// </summary>
        [Tooltip("Type the state that you want it to start with 0 means its empty ")]
        public int currentState;
        /// <summary>
        /// The sprite that will be changed each interval
        /// </summary>
        [Tooltip("The sprite that will be changed each interval")]
        public SpriteRenderer foodSprite;
        /// <summary>
        ///  The sprites that will be replacing the sprite from foodSprite
        /// </summary>
        [Tooltip("The sprites that will be replacing the sprite from foodSprite")]
        public List<Sprite> foodStates;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDrag += HandleMouseDrag;
            pc.OnMouseUp += HandleMouseUp;

            // currentState indexes foodStates directly, so it must be between 0 and the count
            // minus one.
            foodSprite.sprite = foodStates[currentState];
        }

        /// <summary>
        ///  Search for what it will eat 
        /// </summary>
        void HandleMouseDrag()
        {
            // A zero-distance ray only tests the point at the offset position, so the mouth
            // collider must cover that point and sit on layerMask.
            RaycastHit2D hit = Physics2D.Raycast((Vector2)transform.position + offset, Vector2.down, 0, layerMask);
            if (hit.transform != null && hit.transform.GetComponent<Container>() != null && hit.transform.GetComponent<Container>().tagName == TagName.CharMouth)
            {
                mouth = hit.transform.GetComponent<Container>();
            }
            else
            {
                mouth = null;
            }

            if (mouth != null)
            {
                // The flag ensures only one Consume is queued per contact; leaving the mouth
                // cancels it, so a bite needs consumeInterval of uninterrupted contact.
                if (!alreadyCalled)
                {
                    alreadyCalled = true;
                    if (currentState > 0) Invoke("Consume", consumeInterval);
                }
            }
            else
            {
                StopDrinking();
            }
        }

        /// <summary>
        /// Resets now    
        /// </summary>
        void HandleMouseUp()
        {
            StopDrinking();
        }

        /// <summary>
        /// Called after the cosume interval has passed 
        /// </summary>
        void Consume()
        {
            // Each bite steps one state down; for example, starting at 3 with destroyIfStageZero,
            // three bites remove the item on the third.
            currentState--;
            // On reaching zero with destruction on, the item is destroyed and OnConsumed is not
            // raised for that final bite.
            if (currentState == 0 && destroyIfStageZero)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound ? sound.name : "no sound");
                pc.SelfDestroy();
                return;
            }
            else if (currentState >= 0)
            {
                foodSprite.sprite = foodStates[currentState];
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound ? sound.name : "no sound");
            }
            alreadyCalled = false;

            if (OnConsumed != null)
                OnConsumed();
        }

        /// <summary>
        /// Stops the consuming by resetting everything
        /// </summary>
        void StopDrinking()
        {
            CancelInvoke("Consume");
            alreadyCalled = false;

        }

        /// <summary>
        /// The stage number must be a valid index into foodStates.
        /// </summary>
        public void SetStageto(int stageNr)
        {
            currentState = stageNr;
            foodSprite.sprite = foodStates[currentState];
        }
    }
}
