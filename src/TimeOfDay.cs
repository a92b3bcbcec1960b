/*
 * Keeps the current hour and adds each advanced-time amount to it, then writes it with the end
 * hour into the time text. MapHolder compares the two hours to decide when the game is lost.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The day's time, advanced by the caravan's steps, and when the day ends
/// </summary>
public class TimeOfDay : MonoBehaviour
{
    //Singleton access
    static TimeOfDay timeOfDay;

    [SerializeField] protected float _currentTime;
    [SerializeField] protected float _endTime;
    [SerializeField] protected Text _timeText;

    public float GetCurrentTime { get { return _currentTime; } }
    public float GetEndTime { get { return _endTime; } }

    public static TimeOfDay Instance()
    {
        return timeOfDay;
    }

    void Awake()
    {
        timeOfDay = this;
    }

    private void Start()
    {
        EventManager.Instance().onAdvanceTime += OnAdvanceTime;
        // Advancing by zero draws the text once before any step, so a start at 8 with an end at 14
        // shows "Time 8.00 of 14".
        OnAdvanceTime(0.0f);
    }

    protected void OnAdvanceTime(float time)
    {
        _currentTime += time;
        _timeText.text = "Time " + _currentTime.ToString("0.00") + " of " + _endTime;
    }
}
