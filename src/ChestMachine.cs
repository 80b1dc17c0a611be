/*
 * Plays the chest machine's animation, particles and sound while its child Container holds a
 * character, and stops them when the character leaves. Start repeats the receive steps when the
 * container already has a child at scene load, taking the particle system from that child. A
 * stopped effect is hidden a second later through Invoke, and each start cancels that pending
 * hide.
 */
using UnityEngine;

namespace Zalmera
{
	public class ChestMachine : MonoBehaviour 
	{
		public AudioClip sound;

		PickController pc;
		Animator Anim;
		Container con;
		ParticleSystem charPs;
		AudioController ac;
		bool charIn;

		public ParticleSystem particleEffect;

		void Start () 
		{
			pc = GetComponent<PickController> ();
			con = GetComponentInChildren<Container> ();
			Anim = GetComponent<Animator> ();
			con.OnReceivedObject += HandleRecievedObject;
			con.OnRemovedObject += HandleRemovedObject;
			// The sound name falls back to "no sound" when no clip is assigned.
			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound ? sound.name : "no sound", 1, true, transform, true);
			if (con.transform.childCount != 0) 
			{
				charPs = con.transform.GetChild (0).GetComponentInChildren<ParticleSystem> ();
				charIn = true;
				charPs.Play ();
				pc.GetComponentInChildren<HeadChilds> ().isSweating = true;
				Anim.Play ("Start");
				CancelInvoke ();
				particleEffect.gameObject.SetActive (true);
				particleEffect.Play ();
				ac.Play ();
			}
		}

		void HandleRecievedObject (PickController character)
		{
			charPs = character.GetComponentInChildren<ParticleSystem> ();
			charIn = true;
			charPs.Play ();
			pc.GetComponentInChildren<HeadChilds> ().isSweating = true;
			Anim.Play ("Start");
			CancelInvoke ();
			particleEffect.gameObject.SetActive (true);
			particleEffect.Play ();
			ac.Play ();
		}

		void HandleRemovedObject (PickController pc)
		{
			charIn = false;
			particleEffect.Stop ();
			Invoke ("DelayedPsHide", 1);
			charPs.Stop ();
			pc.GetComponentInChildren<HeadChilds> ().isSweating = false;
			Anim.Play ("Stop");
			ac.Stop ();
		}

		void DelayedPsHide ()
		{
			particleEffect.gameObject.SetActive (false);
		}
	}
}
