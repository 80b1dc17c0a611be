/*
 * Plays this object's clip by name as a sound effect each time the Container on the same object
 * receives a picked object.
 */
using UnityEngine;
using Zalmera;

namespace Zalmera
{
    public class SoundOnRecieved : MonoBehaviour
    {
        public AudioClip sound;
        private Container con;
        void Start()
        {
            con = GetComponent<Container>();
            con.OnReceivedObject += HandleRecievedObject;
        }

        private void HandleRecievedObject(PickController pc)
        {
            SoundManager.Instance.Play(SoundManager.SoundType.Effect, sound ? sound.name : "no sound");
        }
    }
}
