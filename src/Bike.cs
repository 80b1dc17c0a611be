/*
 * Runs the bike while a character sits in its child Container. On receive it starts its own
 * particle system and the character's, sets the character's sweating flag, and plays the sound and
 * the first animation pair. On removal it stops these and plays the second animation pair. The
 * effect object is hidden one second after it stops, through Invoke.
 */
using UnityEngine;

namespace Zalmera
{
	public class Bike : MonoBehaviour 
	{
		Container con;
		ParticleSystem charPs;
		AudioController ac;

		public ParticleSystem particleEffect;
		public AudioClip sound;
		public Animator threadsAnim;
		public string threadsAnimationName1;
		public string threadsAnimationName2;
		public Animator pedalsAnim;
		public string pedalAnimationName1;
		public string pedalAnimationName2;

		void Start ()
		{
			con = GetComponentInChildren<Container> ();
			con.OnReceivedObject += HandleRecieveObject;
			con.OnRemovedObject += HandleRemovedObject;

			// The sound name falls back to "no sound" when no clip is assigned.
			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound ? sound.name:"no sound", 1, true, transform, true);
		}

		void HandleRecieveObject (PickController pc)
		{
			charPs = pc.GetComponentInChildren<ParticleSystem> ();
			// Cancels a pending DelayedPsHide, so a hide scheduled by a recent removal can't
			// switch off the effect that is starting now.
			CancelInvoke ();
			particleEffect.gameObject.SetActive (true);
			particleEffect.Play ();
			charPs.Play ();
			pc.GetComponentInChildren<HeadChilds> ().isSweating = true;
			ac.Play ();
			threadsAnim.Play (threadsAnimationName1);
			pedalsAnim.Play (pedalAnimationName1);
		}

		void HandleRemovedObject (PickController pc)
		{
			particleEffect.Stop ();
			Invoke ("DelayedPsHide", 1f);
			// charPs is the system cached by the last receive.
			charPs.Stop ();
			pc.GetComponentInChildren<HeadChilds> ().isSweating = false;
			ac.Stop ();
			threadsAnim.Play (threadsAnimationName2);
			pedalsAnim.Play (pedalAnimationName2);
		}

		void DelayedPsHide ()
		{
			particleEffect.gameObject.SetActive (false);
		}
	}
}
