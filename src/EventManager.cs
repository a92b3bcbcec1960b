/*
 * A single EventManager, stored by Awake, carries game events between components: each Notify
 * method raises its matching event, and components such as TimeOfDay, AdvisorUI and DestinyManager
 * subscribe in their Start. Awake runs as soon as the component is added, so the instance must be
 * added before any subscriber's Start asks for it.
 */
using System;
using UnityEngine;

/// <summary>
/// Lets the game's objects tell each other what happens without knowing each other
/// </summary>
public class EventManager : MonoBehaviour
{
    //Singleton access
    static EventManager eventManager;

    /// <summary>
    /// Handlers run in the order they subscribed, and one that throws stops those after it and
    /// passes the exception back to the Notify caller.
    /// </summary>
    public event Action<float> onAdvanceTime;
    public event Action onMovementStart;
    public event Action onMovementEnd;
    public event Action onNpcAction;
    public event Action onNpcInaction;
    public event Action onRotate;
    public event Action<int> onRotated;
    public event Action<bool> onFreeMovement;
    public event Action<bool> onFixedMovement;
    public event Action<string> onSilkSpeakEvent;
    public event Action<int[]> onActivateAdvisors;
    public event Action onDeactivateAdvisors;
    public event Action<bool> onRosterOpen;

    /// <summary>
    /// Returns null until Awake has run.
    /// </summary>
    public static EventManager Instance()
    {
        return eventManager;
    }

    void Awake()
    {
        eventManager = this;
    }

    /// <summary>
    /// The null-conditional call makes a Notify with no subscribers do nothing instead of throwing.
    /// </summary>
    public void NotifyAdvanceTime(float time) { onAdvanceTime?.Invoke(time); }
    public void NotifyMovementStart() { onMovementStart?.Invoke(); }
    public void NotifyMovementEnd() { onMovementEnd?.Invoke(); }
    public void NotifyNpcAction() { onNpcAction?.Invoke(); }
    public void NotifyNpcInaction() { onNpcInaction?.Invoke(); }
    public void NotifyRotate() { onRotate?.Invoke(); }
    public void NotifyRotated(int angle) { onRotated?.Invoke(angle); }
    public void NotifyFreeMovement(bool active) { onFreeMovement?.Invoke(active); }
    public void NotifyFixedMovement(bool active) { onFixedMovement?.Invoke(active); }
    public void NotifySilkSpeakEvent(string _event) { onSilkSpeakEvent?.Invoke(_event); }
    public void NotifyActivateAdvisors(int[] chosenFew) { onActivateAdvisors?.Invoke(chosenFew); }
    public void NotifyDeactivateAdvisors() { onDeactivateAdvisors?.Invoke(); }
    public void NotifyRosterOpen(bool open) { onRosterOpen?.Invoke(open); }
}
