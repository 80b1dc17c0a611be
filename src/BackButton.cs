/*
 * Keeps this object alive across scene loads and turns the Escape key (the Android back button)
 * into a back action. An open cross-promo screen is closed first. Otherwise the app quits from the
 * menu or returns to the main menu from anywhere else.
 */
using UnityEngine;
using Zalmera;

public class BackButton : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		DontDestroyOnLoad(this);
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
            // With no ScreenManager there is no scene to go back to, so the app quits at once.
            if (!ScreenManager.Instance) Application.Quit();
            else if(ScreenManager.Instance.inMenu)
            {
               if(UICanvasMainScene.Instance.screenCrossPromo.Active)
                    UICanvasMainScene.Instance.screenCrossPromo.Close();
                else
                    Application.Quit();
			}
			else
            {
                if (UICanvasMainScene.Instance.screenCrossPromo.Active)
                    UICanvasMainScene.Instance.screenCrossPromo.Close();
                else
                    ScreenManager.Instance.GoToScene(Scene.Type.MainMenu);
            }
		}
	}
}
