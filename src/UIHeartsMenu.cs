/*
 * Shows and hides a hearts menu through the Animator bool isVisible in response to EventsManager
 * events. It subscribes in Start and unsubscribes in OnDestroy. A show request opens the menu and
 * closes it three seconds later. A gift-box click flips the menu at once, and if that opened it,
 * also closes it three seconds later.
 */
using System;
using UnityEngine;

namespace Zalmera
{
    public class UIHeartsMenu : MonoBehaviour
    {
        bool isVisible;
        Animator animator;

        void Start()
        {
            animator = GetComponent<Animator>();
			EventsManager.Instance.OnLoadScene += HandleLoadScene;
			EventsManager.Instance.OnClickGiftBox += HandleClickGiftBox;
			EventsManager.Instance.OnShowHeartsMenu += HandleShowHeartsMenu;
        }

        void OnDestroy()
        {
			EventsManager.Instance.OnLoadScene -= HandleLoadScene;
			EventsManager.Instance.OnClickGiftBox -= HandleClickGiftBox;
			EventsManager.Instance.OnShowHeartsMenu -= HandleShowHeartsMenu;
        }
			
		void HandleLoadScene(Scene.Type scene)
        {
			// Scaling to zero hides the menu on the main menu without touching the animator state.
			if (scene == Scene.Type.MainMenu)
                transform.localScale = Vector3.zero;
            else
                transform.localScale = Vector3.one;
        }
			
		public void HandleShowHeartsMenu()
		{
			CancelInvoke("SetAnimation");
			isVisible = true;
			animator.SetBool("isVisible", isVisible);
			Invoke("SetAnimation", 3f);
		}   
			
		public void HandleClickGiftBox()
		{
			CancelInvoke("SetAnimation");
			// Cancelling first keeps one scheduled close at most.
			SetAnimation ();
			if (isVisible)
				Invoke("SetAnimation", 3f);
		}    
        
		void SetAnimation ()
		{
			isVisible = !isVisible;
			animator.SetBool("isVisible", isVisible);
		} 
    }
}
