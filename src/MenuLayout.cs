using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalmera
{
    /// <summary>
    /// Keeps the characters that are in the menu, each parked at a free slot, and shows the slots
    /// only while the characters panel is shown, so parked characters are inactive in the
    /// hierarchy while it is hidden. A parked character picked up leaves its slot object
    /// (PickController.MouseDown) but keeps the slot; released outside the menu, it leaves the
    /// layout (CharController.ResetVis).
    /// </summary>
    public class MenuLayout : MonoBehaviour
    {
        public enum LayoutType
        {
            CharactersLayout
        }

        public LayoutType type = LayoutType.CharactersLayout;

        /// <summary>
        /// The panel this layout belongs to; empty means UICharactersPanel.Instance. The layout is
        /// visible while the panel's Camera object is active.
        /// </summary>
        public UICharactersPanel panel;

        /// <summary>
        /// Parent of the slots, switched on and off with the panel. It must not hold this
        /// component. Leave it empty when the slots already live under the panel's Camera object.
        /// </summary>
        public GameObject content;

        /// <summary>
        /// Where characters park, one each, filled in order.
        /// </summary>
        public List<Transform> slots = new List<Transform>();

        /// <summary>
        /// Size in world units of the menu's area, a box centred on this object; a character
        /// released with the pointer inside it goes in (MenuCanvas.AddIfOverUI).
        /// </summary>
        public Vector2 areaSize = new Vector2(2, 2);

        /// <summary>
        /// Played when a character is added with playSound.
        /// </summary>
        public AudioClip addSound;

        // Character parked at each slot (same index), null when the slot is free.
        readonly List<CharController> parked = new List<CharController>();

        public bool IsVisible
        {
            get
            {
                UICharactersPanel p = panel != null ? panel : UICharactersPanel.Instance;
                return p != null && p.Camera != null && p.Camera.gameObject.activeSelf;
            }
        }

        void Start()
        {
            if (EventsManager.Instance != null)
                EventsManager.Instance.OnCurrentReleasedObj += HandleReleased;
            SyncContent();
        }

        void OnDestroy()
        {
            if (EventsManager.Instance != null)
                EventsManager.Instance.OnCurrentReleasedObj -= HandleReleased;
        }

        void Update()
        {
            SyncContent();
        }

        void SyncContent()
        {
            bool visible = IsVisible;
            if (content != null && content.activeSelf != visible)
                content.SetActive(visible);
        }

        public bool IsOver(Vector2 point)
        {
            Vector3 centre = transform.position;
            return Mathf.Abs(point.x - centre.x) <= areaSize.x / 2 && Mathf.Abs(point.y - centre.y) <= areaSize.y / 2;
        }

        /// <summary>
        /// Parks the character at its slot (or the first free one) through CharController.GoToMenu,
        /// shifted up by offset in the slot; false when go is no character or no slot is free.
        /// </summary>
        public bool Add(GameObject go, float offset, bool playSound)
        {
            CharController character = go.GetComponent<CharController>();
            if (character == null)
                return false;
            int i = IndexOf(go);
            if (i < 0)
                i = FreeSlot();
            if (i < 0)
            {
                Debug.LogError("MenuLayout has no free slot for " + go.name);
                return false;
            }
            parked[i] = character;
            SyncContent();
            character.menuPosition = slots[i];
            character.GoToMenu();
            go.transform.localPosition = new Vector3(0, offset, 0);
            if (playSound)
                SoundManager.Instance.Play(SoundManager.SoundType.Effect, addSound ? addSound.name : "no sound", 1f);
            return true;
        }

        /// <summary>
        /// Frees the character's slot; one still sitting there is taken out of it.
        /// </summary>
        public void Remove(GameObject go)
        {
            int i = IndexOf(go);
            if (i < 0)
                return;
            parked[i] = null;
            if (go.transform.parent == slots[i])
                go.transform.parent = null;
        }

        private void HandleReleased(PickController pc)
        {
            if (IndexOf(pc.gameObject) >= 0)
                StartCoroutine(CheckLeft(pc.gameObject));
        }

        /// <summary>
        /// At the end of the release frame (after CharController's own release handling, which
        /// may park it again): a character not back in its slot has left the menu.
        /// </summary>
        IEnumerator CheckLeft(GameObject go)
        {
            yield return new WaitForEndOfFrame();
            int i = IndexOf(go);
            if (i < 0 || go.transform.parent == slots[i])
                yield break;
            CharController character = parked[i];
            if (character.visibilityObject != null)
                character.ResetVis();
            else
                Remove(go);
        }

        int IndexOf(GameObject go)
        {
            for (int i = 0; i < parked.Count; i++)
            {
                if (parked[i] != null && parked[i].gameObject == go)
                    return i;
            }
            return -1;
        }

        int FreeSlot()
        {
            while (parked.Count < slots.Count)
                parked.Add(null);
            for (int i = 0; i < slots.Count; i++)
            {
                if (parked[i] == null)
                    return i;
            }
            return -1;
        }
    }
}
