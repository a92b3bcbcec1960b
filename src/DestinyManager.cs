using UnityEngine;

/// <summary>
/// The director of each turn, acts on the tile the caravan ends its move on
/// </summary>
public class DestinyManager : MonoBehaviour
{
    //Singleton access
    static DestinyManager destinyManager;

    public static DestinyManager Instance()
    {
        return destinyManager;
    }

    void Awake()
    {
        destinyManager = this;
    }

    private void Start()
    {
        EventManager.Instance().onNpcAction += OnNpcAction;
    }

    protected void OnNpcAction()
    {
        Vector3 caravan = GameObject.FindGameObjectWithTag("Player").transform.position;
        Location location = MapHolder.Instance().FindLocation(new Vector2(Mathf.RoundToInt(caravan.x), Mathf.Abs(Mathf.RoundToInt(caravan.z))));

        if (location.CompareLocationType("Destination") != 0)
        {
            WinState.Instance().Show();
        }
        else if (location.CompareLocationType("City") != 0)
        {
            //The city's advisors counsel before the trade
            EventManager.Instance().NotifySilkSpeakEvent("City");
            EventManager.Instance().NotifyActivateAdvisors(RosterMenu.Instance().GetChosen());
        }
        else
        {
            EventManager.Instance().NotifyNpcInaction();
        }
    }

    /// <summary>
    /// Backs up from the advisors to the city's trade
    /// </summary>
    public void BackUp()
    {
        EventManager.Instance().NotifyDeactivateAdvisors();
        TradeUIManager.Instance().OpenTrade();
    }
}
