using System.Collections;
using UnityEngine;

public class NotificationPopup : MonoBehaviour
{
    public static NotificationPopup Instance;

    private bool isVisible;
    private RectTransform rect;

    void Awake()
    {
        // Each Awake overwrites the shared Instance, so the most recently awakened popup is the
        // one reached through it.
        Instance = this;
    }

    void Start()
    {
        // Show and Hide read rect, so they need Start to have run first.
        rect = GetComponent<RectTransform>();
    }

    public void Show()
    {
        isVisible = true;
        StartCoroutine(MoveTo(new Vector3(0, -5, 0)));
    }

    public void Hide()
    {
        isVisible = false;
        StartCoroutine(MoveTo(new Vector3(0, 100, 0)));
    }

    IEnumerator MoveTo(Vector3 position)
    {
        Vector3 startPos = rect.anchoredPosition;
        float endTime = Time.time + 0.5f; //do an animation that takes 0.5 seconds
        while (Time.time < endTime)
        {
            // The fraction counts up from 0 to 1 over the half second; with 0.2 seconds left it is
            // 1 - 0.2/0.5 = 0.6.
            rect.anchoredPosition = Vector3.Lerp(startPos, position, 1.0f - (endTime - Time.time) / 0.5f);
            yield return null;
        }
        // The loop exits before the fraction reaches 1, so this snaps to the exact target.
        rect.anchoredPosition = position;
    }
}
