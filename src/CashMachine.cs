/*
 * Toggles a drawer sprite on each click received through the PickController's OnMouseDown event,
 * plays an open or close effect to match the new state, and asks the spawner for a prefab when the
 * drawer opens with nothing under the spawner's target parent.
 */
using UnityEngine;

namespace Zalmera
{
    public class CashMachine : MonoBehaviour
    {
        private PickController pc;
        public ObjectSpawner objectSpawner;
        public SpriteRenderer Drawer;
        public AudioClip onSound;
        public AudioClip offSound;

        void Start()
        {
            pc = GetComponent<PickController>();
            pc.OnMouseDown += HandleMouseDown;
        }

        private void HandleMouseDown()
        {
            Drawer.enabled = !Drawer.enabled;

            if (Drawer.enabled)
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, onSound ? onSound.name : "no sound", 1f, false, false, true, 0f, null, false);
            }
            else
            {
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, offSound ? offSound.name : "no sound", 1f, false, false, true, 0f, null, false);
            }
            // Runs after the toggle, so Drawer.enabled is the new state here and closing the
            // drawer never spawns anything.
            if (objectSpawner.generateInThis.childCount == 0 && Drawer.enabled)
            {
                objectSpawner.GeneratePrefab();
            }

        }
    }
}
