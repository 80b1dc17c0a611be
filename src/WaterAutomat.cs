/*
 * Starts or stops the water particles and sound together: PlayWater(true) plays both and
 * PlayWater(false) stops both.
 */
using UnityEngine;

namespace Zalmera
{
	public class WaterAutomat : MonoBehaviour 
	{
		public ParticleSystem ps;
		public AudioClip sound;
		AudioController ac;

		void Start () 
		{
			ac = SoundManager.Instance.Init (SoundManager.SoundType.Effect, sound ? sound.name:"no sound", 1, true, transform, true);
		}
		
		public void PlayWater (bool play) 
		{
			if (play)
			{
				ps.Play ();
				ac.Play ();
			} 
			else 
			{
				ps.Stop ();
				ac.Stop ();
			}
		}
	}
}
