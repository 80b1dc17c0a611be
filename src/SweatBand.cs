/*
 * Plays putOnSound each time a Container tagged CharHat accepts the band; other containers cause
 * no sound.
 */
using UnityEngine;

namespace Zalmera
{
	public class SweatBand : MonoBehaviour 
	{
		PickController pc;
		public AudioClip putOnSound;

		void Start () 
		{
			pc = GetComponent<PickController> ();
			pc.OnWasAccepted += HandleWasAccepted;
		}

		void HandleWasAccepted (Container con)
		{
			if (con.tagName == TagName.CharHat) 
			{
				SoundManager.Instance.Play(SoundManager.SoundType.Effect,putOnSound ? putOnSound.name:"no sound",1);
			}
		}
	}
}
