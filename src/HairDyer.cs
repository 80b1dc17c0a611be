/*
 * Recolors a character's hair sprite when this picked object is dragged over a hair container, and
 * spawns a tinted particle burst and a sound. The PickController drag events drive it: a collision
 * hit may dye once, and the no-hit event re-arms it, so staying over the same hair dyes at most
 * once per visit.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
	/// <summary>
	/// Hair dyer.
	/// </summary>
    public class HairDyer : MonoBehaviour
    {
        private PickController pc;
        private SpriteRenderer hair;
        private bool alreadyCalled;

		/// <summary>
		/// The hair color.
		/// </summary>
		public Color hairColor;
		/// <summary>
		/// The sound.
		/// </summary>
		public AudioClip sound;
		/// <summary>
		/// The particle effect.
		/// </summary>
		public GameObject prefabParticleEffect;
        private GameObject paintEffect;
        // Use this for initialization
        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDragCollHit += HandleMouseDragCollHit;
            pc.OnMouseDragNoCollHit += HandleMouseDragNoCollHit;
        }

		/// <summary>
		/// Handles the mouse drag coll hit.
		/// </summary>
		/// <param name="con">Con.</param>
        void HandleMouseDragCollHit(Container con)
        {
			// All of these must hold: the container is hair, the character's hat slot is empty,
			// hair is present, no dye has happened this visit, and the hair's first child sprite
			// is not already this color.
			if (con.tagName == TagName.CharHair && con.GetComponentInParent<CharController> ().Hat.container.IsEmpty && !con.IsEmpty && !alreadyCalled && con.transform.GetChild (0).GetComponent<SpriteRenderer> ().color != hairColor) {
                // The colors and position are written to the prefab before Instantiate, so the
                // spawned copy starts with them.
                prefabParticleEffect.GetComponent<ParticleSystem>().startColor = hairColor;
                prefabParticleEffect.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = hairColor;
                prefabParticleEffect.transform.position = con.transform.position;
                paintEffect = Instantiate(prefabParticleEffect);
                StartCoroutine (destroyWithDelay (paintEffect));
                hair = con.transform.GetChild(0).GetComponent<SpriteRenderer>();
                alreadyCalled = true;
                hair.color = hairColor;
				SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, false, false, true,0 , null, false);
            }
        }
			
		/// <summary>
		/// Removes a spawned effect once its particle system's duration has passed.
		/// </summary>
		IEnumerator destroyWithDelay(GameObject effect){
            yield return new WaitForSeconds(effect.GetComponent<ParticleSystem>().duration);
            Destroy(effect.gameObject);
        }

		/// <summary>
		/// Handles the mouse drag non coll hit.
		/// </summary>
        void HandleMouseDragNoCollHit()
        {
            alreadyCalled = false;

        }
    }
}
