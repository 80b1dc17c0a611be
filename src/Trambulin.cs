/*
 * Bounces each object its Container receives along a repeating sine arc until the object is
 * removed, which stops all coroutines.
 */
using UnityEngine;
using System.Collections;

namespace Zalmera
{
	public class Trambulin : MonoBehaviour 
	{
		public AudioClip sound;
		Container con;
		Vector3 initPos;

		void Start () 
		{
			con = GetComponent<Container> ();
			con.OnReceivedObject += HandleRecievedObject;
			con.OnRemovedObject += HandleRemoveObject;
		}

		void HandleRecievedObject (PickController pc)
		{
			initPos = pc.transform.localPosition;
			StartCoroutine (StartJumping (pc));
		}

		void HandleRemoveObject (PickController pc)
		{
			StopAllCoroutines ();
		}

		IEnumerator StartJumping (PickController pc)
		{
			float startTime = Time.time;
			float speed = 4;
			// At speed 4 one jump lasts π/4 ≈ 0.79 s. The peak, 2.5 units above initPos.y, comes
			// at about 0.39 s, when the sine reaches 1. x and z are forced to 0.
			while ((Time.time-startTime)*speed < Mathf.PI) 
			{
				pc.transform.localPosition = new Vector3 (0, initPos.y + Mathf.Sin ((Time.time-startTime)*speed)*2.5f, 0);
				yield return null;
			}
			// After each landing the sound plays, the position is reset to initPos, and a new
			// coroutine starts the next jump.
			SoundManager.Instance.Play (SoundManager.SoundType.Effect, sound ? sound.name:"no sound", 1, false, false,true, 0, transform.parent, true);
			pc.transform.localPosition = initPos;
			StartCoroutine (StartJumping (pc));
		}
	}
}
