/*
 * Shows the win text and sets the input state to WinScreen. A single flag then picks between
 * Continue and Quit. Trigger either quits, or hides the text, returns input to Game and raises
 * NpcInaction to end the turn.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen shown when the caravan reaches its destination, its choices Continue and Quit
/// </summary>
public class WinState : MonoBehaviour
{
    //Singleton access
    static WinState winState;

    [SerializeField] protected Text _winText;

    protected bool _quit;

    public static WinState Instance()
    {
        return winState;
    }

    void Awake()
    {
        winState = this;
    }

    public void Show()
    {
        _winText.gameObject.SetActive(true);
        InputManager.Instance().currentState = InputManager.PlayState.WinScreen;
        // Each showing starts on Continue.
        _quit = false;
        ShowChoice();
    }

    public void Move()
    {
        // With only two choices, each move flips between them.
        _quit = !_quit;
        ShowChoice();
    }

    public void Trigger()
    {
        if (_quit)
        {
            Application.Quit();
            // Returns at once, leaving the win text shown and the state at WinScreen.
            return;
        }

        //Continue, the turn ends
        _winText.gameObject.SetActive(false);
        InputManager.Instance().currentState = InputManager.PlayState.Game;
        EventManager.Instance().NotifyNpcInaction();
    }

    protected void ShowChoice()
    {
        _winText.text = "Destination reached: " + (_quit ? "Continue [Quit]" : "[Continue] Quit");
    }
}
