using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The roster of the caravan's members, one for each way the caravan can face, where its advisors are chosen
/// </summary>
public class RosterMenu : MonoBehaviour
{
    //Singleton access
    static RosterMenu rosterMenu;

    /// <summary>
    /// The members, in the order of the caravan's angles from north
    /// </summary>
    [SerializeField] protected string[] _members;

    [SerializeField] protected Text _rosterText;

    /// <summary>
    /// Whether the roster is open, and whether it is sliding on or off the screen
    /// </summary>
    public bool _RosterOn;
    public bool _RosterTrans;

    //Slots of the members chosen as advisors
    protected List<int> _chosen = new List<int>();

    public static RosterMenu Instance()
    {
        return rosterMenu;
    }

    void Awake()
    {
        rosterMenu = this;
    }

    public void ToggleRoster()
    {
        _RosterOn = !_RosterOn;
        _rosterText.gameObject.SetActive(_RosterOn);
        InputManager.Instance().currentState = _RosterOn ? InputManager.PlayState.Roster : InputManager.PlayState.Game;
        EventManager.Instance().NotifyRosterOpen(_RosterOn);
        ShowRoster();
    }

    /// <summary>
    /// Picks the member in the slot as an advisor, or drops them when picked already
    /// </summary>
    public void TriggerRoster(int angle)
    {
        if (!_chosen.Remove(angle))
        {
            _chosen.Add(angle);
        }
        ShowRoster();
    }

    public int[] GetChosen()
    {
        return _chosen.ToArray();
    }

    public string GetMember(int slot)
    {
        return _members[slot];
    }

    protected void ShowRoster()
    {
        //Chosen members are marked
        string shown = "Roster:";
        for (int i = 0; i < _members.Length; i++)
        {
            shown += (_chosen.Contains(i) ? " *" : " ") + _members[i];
        }
        _rosterText.text = shown;
    }
}
