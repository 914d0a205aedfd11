// Stand-in for the TouchKit gesture library: recognizers fed each frame from UnityEngine.Input's touches.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TouchKit
{
    static readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();
    static TouchKitRunner runner;

    static TouchKit()
    {
        Host.Resetting += () =>
        {
            recognizers.Clear();
            runner = null;
        };
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (!runner)
        {
            GameObject go = new GameObject("TouchKit");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TouchKitRunner>();
        }
        recognizers.Add(recognizer);
    }

    public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        recognizers.Remove(recognizer);
    }

    public static void removeAllGestureRecognizers()
    {
        recognizers.Clear();
    }

    // A copy of the list, since a handler may add or remove recognizers.
    internal static void Feed(Touch touch)
    {
        foreach (TKAbstractGestureRecognizer r in recognizers.ToArray())
        {
            r.Feed(touch);
        }
    }
}

// Hands this frame's touches to the recognizers once the scripts' Updates have run; a finger that is no longer reported counts as canceled.
public class TouchKitRunner : MonoBehaviour
{
    Dictionary<int, Vector2> down = new Dictionary<int, Vector2>();

    void LateUpdate()
    {
        Dictionary<int, Vector2> now = new Dictionary<int, Vector2>();
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
            {
                now[t.fingerId] = t.position;
            }
            TouchKit.Feed(t);
            down.Remove(t.fingerId);
        }
        foreach (KeyValuePair<int, Vector2> lost in down)
        {
            Touch t = new Touch();
            t.fingerId = lost.Key;
            t.position = lost.Value;
            t.phase = TouchPhase.Canceled;
            TouchKit.Feed(t);
        }
        down = now;
    }
}

public abstract class TKAbstractGestureRecognizer
{
    internal abstract void Feed(Touch touch);
}

// A rectangle in screen pixels, origin bottom-left.
public struct TKRect
{
    public float x, y, width, height;

    public TKRect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public bool contains(Vector2 point)
    {
        return point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
    }
}

[Flags]
public enum TKSwipeDirection
{
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8,
    Horizontal = Left | Right,
    Vertical = Up | Down,
    All = Horizontal | Vertical
}
