using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum ToastEvent
{
    ToastEnd
}

/// <summary>
/// A short message on screen that goes away by itself and then tells the caller.
/// </summary>
public class Toast : MonoBehaviour
{
    public static void Show(string text, float seconds, Action<ToastEvent> callback)
    {
        GameObject toast = new GameObject("Toast");
        toast.AddComponent<Text>().text = text;
        Toast m_toast = toast.AddComponent<Toast>();
        m_toast.StartCoroutine(m_toast.Hide(seconds, callback));
    }

    IEnumerator Hide(float seconds, Action<ToastEvent> callback)
    {
        yield return new WaitForSeconds(seconds);
        callback(ToastEvent.ToastEnd);
        Destroy(gameObject);
    }
}
