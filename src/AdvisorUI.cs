using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the advisors chosen in the roster while they counsel in a city
/// </summary>
public class AdvisorUI : MonoBehaviour
{
    //Singleton access
    static AdvisorUI advisorUI;

    [SerializeField] protected Text _advisorText;

    protected int[] _advisors = new int[0];
    protected int _portrait;
    protected bool _selected;

    /// <summary>
    /// The portrait marked, kept within the advisors shown
    /// </summary>
    public int Portrait
    {
        get { return _portrait; }
        set
        {
            _portrait = Mathf.Clamp(value, 0, Mathf.Max(0, _advisors.Length - 1));
            ShowAdvisors();
        }
    }

    public static AdvisorUI Instance()
    {
        return advisorUI;
    }

    void Awake()
    {
        advisorUI = this;
    }

    private void Start()
    {
        EventManager.Instance().onActivateAdvisors += OnActivateAdvisors;
        EventManager.Instance().onDeactivateAdvisors += OnDeactivateAdvisors;
    }

    protected void OnActivateAdvisors(int[] chosenFew)
    {
        _advisors = chosenFew;
        _selected = false;
        _advisorText.gameObject.SetActive(true);
        InputManager.Instance().currentState = InputManager.PlayState.Advisor;
        Portrait = 0;
    }

    protected void OnDeactivateAdvisors()
    {
        _advisorText.gameObject.SetActive(false);
        InputManager.Instance().currentState = InputManager.PlayState.Game;
        InputManager.Instance().AdvisorSelected();
    }

    /// <summary>
    /// True when at least i advisors show
    /// </summary>
    public bool CheckCount(int i)
    {
        return _advisors.Length >= i;
    }

    public void SelectPortrait()
    {
        _selected = true;
        ShowAdvisors();
    }

    public void CancelPortrait()
    {
        _selected = false;
        ShowAdvisors();
    }

    protected void ShowAdvisors()
    {
        //The marked portrait in brackets, chevrons once selected
        string shown = "Advisors:";
        for (int i = 0; i < _advisors.Length; i++)
        {
            string member = RosterMenu.Instance().GetMember(_advisors[i]);
            shown += i != _portrait ? " " + member : _selected ? " <" + member + ">" : " [" + member + "]";
        }
        _advisorText.text = shown;
    }
}
