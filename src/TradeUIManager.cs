using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The city's trade: how much the caravan's load changes by
/// </summary>
public class TradeUIManager : MonoBehaviour
{
    //Singleton access
    static TradeUIManager tradeUIManager;

    [SerializeField] protected Text _tradeText;

    protected int _value;

    public static TradeUIManager Instance()
    {
        return tradeUIManager;
    }

    void Awake()
    {
        tradeUIManager = this;
    }

    public void OpenTrade()
    {
        _tradeText.gameObject.SetActive(true);
        InputManager.Instance().currentState = InputManager.PlayState.Menu;
        _value = 0;
        ChangeValue(0);
    }

    public void ChangeValue(int amount)
    {
        _value += amount;
        _tradeText.text = "Trade " + _value;
    }

    public void AcceptTrade()
    {
        CaravanInventoryManager.Instance().ChangeWeight(_value);

        //Then closes as a cancelled trade does
        CancelTrade();
    }

    public void CancelTrade()
    {
        //Ends the trade and the turn
        _tradeText.gameObject.SetActive(false);
        InputManager.Instance().currentState = InputManager.PlayState.Game;
        EventManager.Instance().NotifyNpcInaction();
    }
}
