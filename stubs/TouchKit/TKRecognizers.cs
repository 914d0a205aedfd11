// Stand-in for TouchKit's swipe, pan and any-touch recognizers (distances in screen pixels).
using System;
using System.Collections.Generic;
using UnityEngine;

// A finger from down to lift that moved at least minimumDistance within allowedVariance degrees of an asked direction.
public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;
    public TKSwipeDirection completedSwipeDirection;
    TKSwipeDirection directions;
    float allowedVariance, minimumDistance;
    Dictionary<int, Vector2> starts = new Dictionary<int, Vector2>();

    public TKSwipeRecognizer(TKSwipeDirection directions, float allowedVariance, float minimumDistance)
    {
        this.directions = directions;
        this.allowedVariance = allowedVariance;
        this.minimumDistance = minimumDistance;
    }

    /// <summary>
    /// A swipe here is judged only by where the finger went down and where it lifted, with no time
    /// limit, unlike TouchKit's swipe recognizer, which also fails a swipe that takes longer than
    /// its timeToSwipe.
    /// </summary>
    internal override void Feed(Touch touch)
    {
        Vector2 start;
        if (touch.phase == TouchPhase.Began)
        {
            starts[touch.fingerId] = touch.position;
        }
        else if (touch.phase == TouchPhase.Canceled)
        {
            starts.Remove(touch.fingerId);
        }
        else if (touch.phase == TouchPhase.Ended && starts.TryGetValue(touch.fingerId, out start))
        {
            starts.Remove(touch.fingerId);
            Vector2 move = touch.position - start;
            if (move.magnitude < minimumDistance)
            {
                return;
            }
            float angle = Mathf.Atan2(move.y, move.x) * Mathf.Rad2Deg;
            TKSwipeDirection found = Mathf.Abs(angle) <= allowedVariance ? TKSwipeDirection.Right
                : Mathf.Abs(angle) >= 180f - allowedVariance ? TKSwipeDirection.Left
                : Mathf.Abs(angle - 90f) <= allowedVariance ? TKSwipeDirection.Up
                : Mathf.Abs(angle + 90f) <= allowedVariance ? TKSwipeDirection.Down : 0;
            if (found != 0 && (directions & found) != 0)
            {
                completedSwipeDirection = found;
                if (gestureRecognizedEvent != null)
                {
                    gestureRecognizedEvent(this);
                }
            }
        }
    }

    public override string ToString()
    {
        return "TKSwipeRecognizer, swipe direction: " + completedSwipeDirection;
    }
}

// Follows one finger: deltaTranslation is each move; complete when it lifts.
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKPanRecognizer> gestureRecognizedEvent;
    public event Action<TKPanRecognizer> gestureCompleteEvent;
    public Vector2 deltaTranslation;
    int finger = -1;
    Vector2 last;

    internal override void Feed(Touch touch)
    {
        if (touch.phase == TouchPhase.Began && finger < 0)
        {
            finger = touch.fingerId;
            last = touch.position;
        }
        if (touch.fingerId != finger)
        {
            return;
        }
        if (touch.phase == TouchPhase.Moved)
        {
            deltaTranslation = touch.position - last;
            last = touch.position;
            if (gestureRecognizedEvent != null)
            {
                gestureRecognizedEvent(this);
            }
        }
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            finger = -1;
            if (gestureCompleteEvent != null)
            {
                gestureCompleteEvent(this);
            }
        }
    }
}

// Entered when a first finger is inside the rect, exited when the last one leaves it or lifts.
public class TKAnyTouchRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKAnyTouchRecognizer> onEnteredEvent;
    public event Action<TKAnyTouchRecognizer> onExitedEvent;
    TKRect rect;
    HashSet<int> inside = new HashSet<int>();

    public TKAnyTouchRecognizer(TKRect rect)
    {
        this.rect = rect;
    }

    internal override void Feed(Touch touch)
    {
        bool lifted = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
        if (!lifted && rect.contains(touch.position))
        {
            if (inside.Add(touch.fingerId) && inside.Count == 1 && onEnteredEvent != null)
            {
                onEnteredEvent(this);
            }
        }
        else if (inside.Remove(touch.fingerId) && inside.Count == 0 && onExitedEvent != null)
        {
            onExitedEvent(this);
        }
    }
}
