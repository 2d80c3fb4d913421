/*
 * Static broadcast points: each Fire method invokes its event only when there are subscribers, and
 * FireResizeEvent also logs every call.
 */
using UnityEngine;

public static class Events
{
    public delegate void CustomEventHandler();
    public static event CustomEventHandler CustomEvent;
    public static void FireCustomEvent()
    {
        CustomEvent?.Invoke();
    }

    public delegate void ResizeEventHandler();
    public static event ResizeEventHandler ResizeEvent;
    public static void FireResizeEvent()
    {
		Debug.Log("ResizeEvent");
        ResizeEvent?.Invoke();
    }
}
