using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each touch of the frame to the method for its phase
/// </summary>
public abstract class TouchInputBase : MonoBehaviour
{
    /// <summary>
    /// Where each finger's touch began, by finger id
    /// </summary>
    protected Dictionary<int, Vector3> _touchesDict = new Dictionary<int, Vector3>();

    /// <summary>
    /// The finger id of the touch being handled
    /// </summary>
    protected int _currentTouch;

    private void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            _currentTouch = touch.fingerId;

            switch (touch.phase)
            {
                case TouchPhase.Began: OnTouchBegan(touch); break;
                case TouchPhase.Moved: OnTouchMoved(touch); break;
                case TouchPhase.Stationary: OnTouchStayed(touch); break;
                case TouchPhase.Ended: OnTouchEnded(touch); break;
                case TouchPhase.Canceled: OnTouchCancelled(touch); break;
            }
        }
    }

    public abstract void OnTouchBegan(Touch touch);
    public abstract void OnTouchMoved(Touch touch);
    public abstract void OnTouchStayed(Touch touch);
    public abstract void OnTouchEnded(Touch touch);
    public abstract void OnTouchCancelled(Touch touch);
}
