using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen shown when the realm rebels and the game is lost
/// </summary>
public class LoseState : MonoBehaviour
{
    //Singleton access
    static LoseState loseState;

    [SerializeField] protected Text _loseText;

    public static LoseState Instance()
    {
        return loseState;
    }

    void Awake()
    {
        loseState = this;
    }

    public void Show()
    {
        _loseText.gameObject.SetActive(true);
        InputManager.Instance().currentState = InputManager.PlayState.GameOver;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
