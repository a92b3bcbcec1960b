/*
 * Opens and closes a pause menu and moves a marked choice between Resume and Quit. The menu counts
 * as open when the pause text is active. Opening sets InputManager to Pause and closing sets it
 * back to Game. ShowMenu writes the marked choice into the text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause menu, its choices Resume and Quit
/// </summary>
public class PauseManager : MonoBehaviour
{
    //Singleton access
    static PauseManager pauseManager;

    [SerializeField] protected Text _pauseText;

    protected string[] _choices = { "Resume", "Quit" };
    protected int _choice;

    public static PauseManager Instance()
    {
        return pauseManager;
    }

    void Awake()
    {
        pauseManager = this;
    }

    public void TogglePause()
    {
        bool paused = !_pauseText.gameObject.activeSelf;
        _pauseText.gameObject.SetActive(paused);
        InputManager.Instance().currentState = paused ? InputManager.PlayState.Pause : InputManager.PlayState.Game;
        // Each opening or closing marks Resume again.
        _choice = 0;
        ShowMenu();
    }

    public void MoveMenuUp()
    {
        // Stops at 0, so moving up from Resume keeps Resume marked.
        _choice = Mathf.Max(0, _choice - 1);
        ShowMenu();
    }

    public void MoveMenuDown()
    {
        // Stops at the last index, 1 of the two choices.
        _choice = Mathf.Min(_choices.Length - 1, _choice + 1);
        ShowMenu();
    }

    public void SelectChoice()
    {
        // Resume calls TogglePause, which closes the open menu; any other choice quits.
        if (_choice == 0)
        {
            TogglePause();
        }
        else
        {
            Application.Quit();
        }
    }

    protected void ShowMenu()
    {
        _pauseText.text = "Paused: " + (_choice == 0 ? "[Resume] Quit" : "Resume [Quit]");
    }
}
