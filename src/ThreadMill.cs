/*
 * A click toggles the treadmill on and off, but only while a character stands in its child
 * Container. Receiving a character only records it, caches its particle system and sets its
 * sweating flag. Turning the machine on shows the button sprite and starts the effects, animation
 * and sound. Removing the character forces everything off, whatever the current state.
 */
using UnityEngine;

namespace Zalmera
{
	public class ThreadMill : MonoBehaviour 
	{
		PickController pc;
		bool isOn;
		Container con;
		bool charIn;
		ParticleSystem charPs;
		AudioController ac;

		public SpriteRenderer onButton;
		public ParticleSystem particleEffect;
		public Animator Anim;
		public string AnimatinName1;
		public string AnimatinName2;
		public AudioClip sound;

		void Start () 
		{
			con = GetComponentInChildren<Container> ();
			pc = GetComponent<PickController> ();
			pc.OnMouseDown += HandleMouseDown;
			con.OnReceivedObject += HandleRecieveObject;
			con.OnRemovedObject += HandleRemovedObject;
			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound ? sound.name:"no sound", 1, true, transform, true);
		}

		void HandleMouseDown ()
		{
			if (charIn) 
			{
				if (!isOn)
				{
					isOn = true;
					onButton.enabled = true;
					// Cancels a pending DelayedPsHide from an earlier stop, so it can't hide the
					// effect that is restarting now.
					CancelInvoke ();
					particleEffect.gameObject.SetActive (true);
					particleEffect.Play ();
					charPs.Play ();
					Anim.Play (AnimatinName1);
					ac.Play ();
				} 
				else 
				{
					isOn = false;
					onButton.enabled = false;
					particleEffect.Stop ();
					Invoke ("DelayedPsHide", 1f);
					charPs.Stop ();
					Anim.Play (AnimatinName2);
					ac.Stop ();
				}
			}
		}

		void HandleRecieveObject (PickController pc)
		{
			charIn = true;
			charPs = pc.GetComponentInChildren<ParticleSystem> ();
			pc.GetComponentInChildren<HeadChilds> ().isSweating = true;
		}

		void HandleRemovedObject (PickController pc)
		{
			charIn = false;
			// isOn is reset so that the next character starts with the machine off.
			isOn = false;
			onButton.enabled = false;
			particleEffect.Stop ();
			Invoke ("DelayedPsHide", 1f);
			charPs.Stop ();
			pc.GetComponentInChildren<HeadChilds> ().isSweating = false;
			ac.Stop ();
			Anim.Play (AnimatinName2);
		}

		void DelayedPsHide ()
		{
			particleEffect.gameObject.SetActive (false);
		}
	}
}
