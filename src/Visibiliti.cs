/*
 * Reports renderer visibility through OnVisibility, sending true at once and false only after one
 * second unseen.
 */
using UnityEngine;

public class Visibiliti : MonoBehaviour
{
    public System.Action<bool> OnVisibility;

    void Invisible()
    {
        if (OnVisibility != null)
            OnVisibility(false);
    }

    void OnBecameVisible()
    {
        CancelInvoke("Invisible");
        if (OnVisibility != null)
            OnVisibility(true);
    }

    void OnBecameInvisible()
    {
        // Becoming visible again within the second cancels this, so brief exits report nothing.
        Invoke("Invisible",1f);
    }
}
