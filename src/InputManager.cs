/*
 * Polls keyboard and controller input once per frame and routes it according to currentState,
 * which tracks whether the player is in the game, a menu, the advisor picker, pause, map and so
 * on. Update reads the axes and buttons. The small action methods then switch on the same state
 * and call FreeMovement, RosterMenu, AdvisorUI, TradeUIManager, PauseManager, MapScreenManager and
 * others. The xAxis and yAxis latches make a held direction act once until it is released. In
 * trade menus, however, a held direction repeats with growing steps through ChangeValue and the y
 * curve. A single static instance is exposed through Instance, and duplicates destroy themselves
 * in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

//Input states to determine the input method
//The bulk of what's handling the input depends heavily on these enum states
public class InputManager : MonoBehaviour
{
    //Static variable that allows the GameObject to be retrieved from other classes
    //Singleton access, good practice
    static InputManager inputManager;                                   

    //Enum that lays out what states the player can be in to handle the input                             
    public enum PlayState { Destiny, Game, Roster, Menu, Advisor, Pause, GameOver, Tutorial, WinScreen, Map };

    //Keeps track of the current state
    public PlayState currentState;                                      
    /// <summary>
    /// 0 means no advisor is held. 1 to 4 records which Advisor button selected a portrait, so
    /// releasing that same button cancels it.
    /// </summary>
    protected int _advisorSelected;

    /// <summary>
    /// Passed as the turn speed to FreeMovement, where it is TurnPlayer's progress rate per second;
    /// 2 finishes a turn in half a second. _SideSpeed is used for left and right turns, _BackSpeed
    /// for turning around and for facing north in the roster.
    /// </summary>
    [SerializeField] protected float _BackSpeed;
    [SerializeField] protected float _SideSpeed;
    protected GameObject _Player;
    /// <summary>
    /// When false, Update reads no input at all, including pause.
    /// </summary>
    public bool controls;
    public GameObject fps;

    /// <summary>
    /// Each latch is set on the first frame its axis is non-zero and cleared only when the raw axis
    /// returns to 0. This makes a held key act once in the game and advisor states, and separates
    /// the first step from repeats in menus.
    /// </summary>
    protected bool xAxis;
    protected bool yAxis;

    /// <summary>
    /// _MaxY caps the repeat step and _RateX sets how quickly it grows. x counts seconds the
    /// direction has been held, and d builds up towards the next repeated step.
    /// </summary>
    protected float _MaxY = 10.0f;
    protected float _RateX = 0.5f;
    protected float x = 0.0f;
    protected float d = 0.0f;

    //Returns this object if the managers in the scene need to access it externally
    public static InputManager Instance()
    {
        // Returns the instance registered by the first Awake; it is null before any Awake has run.
        return inputManager;
    }

    //Awake is called before any of the Start() methods are called
    void Awake()
    {
        // The first instance to wake becomes the singleton. Any later one destroys its whole
        // GameObject.
        if (!inputManager)
        {
            inputManager = this;                                        
        }

        if (!inputManager)
        {
            Debug.LogError("There is no 'inputManager' in the scene!"); 
        }
        //If there is already an inputManager object in the scene
        else
        {
            if (inputManager != this)
            {
                Debug.LogWarning("Removing duplicate 'inputManager': " + name);
                Destroy(gameObject);                                    
            }
        }
    }

    //Called when the object is first loaded with the script attached for the first time
    void Start()
    {
        // The player is found once by tag. Its FreeMovement and RosterMenu are fetched with
        // GetComponent on every use rather than cached.
        controls = true;

        _Player = GameObject.FindGameObjectWithTag("Player");                //Get the caravan
        CaravanInventoryManager.Instance().SetMaxWeight();
    }

    //Called once per frame
    void Update()
    {
        // Latches are released first, so a key let go this frame can act again on the next press
        // within the same pass.
        if(controls)
        {
            #region Cooldown checks
            //Axis control to prevent input auto repeats 
            if (Input.GetAxisRaw("Vertical") == 0)
            {
                yAxis = false;
            }

            //Axis control to prevent input auto repeats 
            if (Input.GetAxisRaw("Horizontal") == 0)
            {
                xAxis = false;
            }
            #endregion

            //Checks what the current input state is
            #region Input control block
            if (currentState == PlayState.Map)
            {
                // In map mode, move and zoom run every frame with no latch, so holding a direction
                // scrolls continuously.
                if (Input.GetAxisRaw("Horizontal") < 0 || Input.GetAxisRaw("Horizontal") > 0 || Input.GetAxisRaw("Vertical") < 0 || Input.GetAxisRaw("Vertical") > 0)
                {
                    //Moves the map
                    MoveMap();
                }

                if (Input.GetAxisRaw("Zoom") < 0 || Input.GetAxisRaw("Zoom") > 0)
                {
                    //Zooms the map
                    ZoomMap();
                }

                //Key press checks
                if (Input.GetButtonDown("Map"))
                {
                    //Map button
                    Map();
                }

                if (Input.GetButtonDown("Enter"))
                {
                    //Enter button
                    Accept();
                }
            }
            //Allows player to move and rotate menus and toggle the roster
            else if (currentState == PlayState.Menu)
            {
                //Horizontal
                if (Input.GetAxisRaw("Horizontal") > 0 || Input.GetAxisRaw("Horizontal") < 0)
                {
                    // Dividing the raw axis by its absolute value gives its sign. Horizontal gives
                    // ±10 and vertical gives ±1, so left subtracts 10 and down subtracts 1. The
                    // first frame resets x and d and sends one ChangeValueBase step; later frames
                    // go through ChangeValue. Horizontal is checked first and wins when both are
                    // held.
                    if (!xAxis)
                    {
                        xAxis = true;
                        x = 0;
                        d = 0;
                        ChangeValueBase(10 * Mathf.RoundToInt(Input.GetAxisRaw("Horizontal") / Mathf.Abs(Input.GetAxisRaw("Horizontal"))));
                    }
                    else
                    {
                        ChangeValue(10 * Mathf.RoundToInt(Input.GetAxisRaw("Horizontal") / Mathf.Abs(Input.GetAxisRaw("Horizontal"))));
                    }
                }
                //Vertical
                else if (Input.GetAxisRaw("Vertical") > 0 || Input.GetAxisRaw("Vertical") < 0)
                {
                    if (!yAxis)
                    {
                        yAxis = true;
                        x = 0;
                        d = 0;
                        ChangeValueBase(Mathf.RoundToInt(Input.GetAxisRaw("Vertical") / Mathf.Abs(Input.GetAxisRaw("Vertical"))));
                    }
                    else
                    {
                        ChangeValue(Mathf.RoundToInt(Input.GetAxisRaw("Vertical") / Mathf.Abs(Input.GetAxisRaw("Vertical"))));
                    }
                }
                else if (Input.GetButtonDown("Enter"))
                {
                    //Enter button
                    Accept();
                }
                else if (Input.GetButtonDown("CancelTrade"))
                {
                    //Back button
                    Back();
                }
            }
            else if (currentState == PlayState.Advisor)
            {
                // A release of Enter is checked before a press, so the frame Enter goes up cancels
                // the selection made while it was held.
                if (Input.GetButtonUp("Enter"))
                {
                    CancelAdvisor();
                }
                else if (Input.GetButtonDown("Enter"))
                {
                    //Enter button
                    SelectAdvisor();
                }

                if (!Input.GetButton("Enter"))
                {
                    // While an advisor button holds a selection, only the release of that button
                    // is checked. Other advisor buttons, directions and back are ignored.
                    if (_advisorSelected > 0)
                    {
                        if (Input.GetButtonUp("Advisor" + _advisorSelected))
                        {
                            CancelAdvisor();
                        }
                    }
                    else if (Input.GetButtonDown("Advisor1"))
                    {
                        //Left button A
                        if (_advisorSelected == 0 || _advisorSelected == 1)
                        {
                            // Returning ends Update for this frame after a selection, so nothing
                            // else in the advisor branch runs in that frame.
                            SelectAdvisorExt(1);
                            return;
                        }


                    }
                    else if (Input.GetButtonDown("Advisor2"))
                    {
                        //Left button B
                        if (_advisorSelected == 0 || _advisorSelected == 2)
                        {
                            SelectAdvisorExt(2);
                            return;
                        }
                    }
                    else if (Input.GetButtonDown("Advisor3"))
                    {
                        //Left button X
                        if (_advisorSelected == 0 || _advisorSelected == 3)
                        {
                            SelectAdvisorExt(3);
                            return;
                        }
                    }
                    else if (Input.GetButtonDown("Advisor4"))
                    {
                        //Left button Y
                        if (_advisorSelected == 0 || _advisorSelected == 4)
                        {
                            SelectAdvisorExt(4);
                            return;
                        }
                    }
                    //Left
                    else if (xAxis == false && Input.GetAxisRaw("Horizontal") < 0)
                    {
                        // Left and right step AdvisorUI.Portrait by one, latched to one step per
                        // press.
                        xAxis = true;
                        LeftMovement();
                    }
                        //Right
                    else if (xAxis == false && Input.GetAxisRaw("Horizontal") > 0)
                    {
                        xAxis = true;
                        RightMovement();
                    }
                    else if (Input.GetButtonDown("CancelTrade"))
                    {
                        //Back button
                        Back();
                    }
                }
                
            }
            else // otherwise PlayState is Game
            {
                //Left
                if (xAxis == false && Input.GetAxisRaw("Horizontal") < 0)
                {
                    xAxis = true;
                    LeftMovement();
                }
                //Right
                else if (xAxis == false && Input.GetAxisRaw("Horizontal") > 0)
                {
                    xAxis = true;
                    RightMovement();
                }
                //Backward
                else if (yAxis == false && Input.GetAxisRaw("Vertical") < 0)
                {
                    yAxis = true;
                    BackwardMovement();
                }
                //Forward
                else if (yAxis == false && Input.GetAxisRaw("Vertical") > 0)
                {
                    yAxis = true;
                    ForwardMovement();
                }
                //Key press checks
                else if (Input.GetButtonDown("OpenRoster"))
                {
                    //Open roster button
                    OpenRoster();
                }
                else if (Input.GetButtonDown("Enter"))
                {
                    //Enter button
                    Accept();
                }
                else if (Input.GetButtonDown("CancelTrade"))
                {
                    //Back button
                    Back();
                }
                else if (Input.GetButtonDown("Map"))
                {
                    //Map button
                    Map();
                }

                // Pause and FPS are checked on their own chain, so they still work in a frame
                // where a direction or another button was handled above.
                if (Input.GetButtonDown("Pause"))
                {
                    //Pause button
                    PauseGame();
                }
                else if (Input.GetButtonDown("FPS"))
                {
                    //Toggles the FPS setting
                    ToggleFPS();
                }
            }
            #endregion
        }
    }

    //What to do when left movement is triggered
    protected void LeftMovement()
    {
        // In the roster the player still turns, which changes the angle later passed to
        // RosterMenu. States not listed ignore the press.
        switch (currentState)
        {
            case PlayState.Game:
                //Turn player left
                _Player.GetComponent<FreeMovement>().TurnLeft(_SideSpeed);
                break;
            case PlayState.Roster:
                //Turn player left
                _Player.GetComponent<FreeMovement>().TurnLeft(_SideSpeed);
                break;
            case PlayState.Advisor:
                //Select an Advisor
                AdvisorUI.Instance().Portrait--;
                break;
            case PlayState.Map:
                MapScreenManager.Instance().MoveMap(new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")));
                break;
        }

    }

    //What to do when right movement is triggered
    protected void RightMovement()
    {
        switch (currentState)
        {
            case PlayState.Game:
                //Turn player right
                _Player.GetComponent<FreeMovement>().TurnRight(_SideSpeed);
                break;
            case PlayState.Roster:
                //Turn player right
                _Player.GetComponent<FreeMovement>().TurnRight(_SideSpeed);
                break;
            case PlayState.Advisor:
                //Select an Advisor
                AdvisorUI.Instance().Portrait++;
                break;
            case PlayState.Map:
                MapScreenManager.Instance().MoveMap(new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")));
                break;
        }
    }

    //What to do when forward movement is triggered
    protected void ForwardMovement()
    {
        switch (currentState)
        {
            // Forward steps the player in the game and moves up in the pause menu. On the win
            // screen it calls the same Move as backward.
            case PlayState.Game:
                //Move player
                _Player.GetComponent<FreeMovement>().MoveForwards();
                break;
            case PlayState.Pause:
                //Menu up
                PauseManager.Instance().MoveMenuUp();
                break;
            case PlayState.WinScreen:
                //WinScreen select
                WinState.Instance().Move();
                break;
            case PlayState.Map:
                MapScreenManager.Instance().MoveMap(new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")));
                break;
        }
    }

    //What to do when backward movement is triggered
    protected void BackwardMovement()
    {
        switch (currentState)
        {
            case PlayState.Game:
                //Face player backwards
                _Player.GetComponent<FreeMovement>().TurnAround(_BackSpeed);
                break;
            case PlayState.Roster:
                //Face player north
                _Player.GetComponent<FreeMovement>().TurnToNorth(_BackSpeed);
                break;
            case PlayState.Pause:
                //Menu down
                PauseManager.Instance().MoveMenuDown();
                break;
            case PlayState.WinScreen:
                WinState.Instance().Move();
                break;
            case PlayState.Map:
                MapScreenManager.Instance().MoveMap(new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")));
                break;
        }
    }

    protected void MoveMap()
    {
        // Only acts in map mode. ZoomMap has no state check and is reached from Update only in map
        // mode.
        switch (currentState)
        {
            case PlayState.Map:
                MapScreenManager.Instance().MoveMap(new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical")));
                break;
        }
    }

    protected void ZoomMap()
    {
        MapScreenManager.Instance().ZoomMap(Input.GetAxisRaw("Zoom"));
    }

    //Opens and closes rosters
    protected void OpenRoster()
    {
        // The same toggle opens and closes the roster in the game, roster and tutorial states.
        // Other states ignore the button.
        switch (currentState)
        {
            case PlayState.Game:
                //Open roster
                _Player.GetComponent<RosterMenu>().ToggleRoster();
                break;
            case PlayState.Roster:
                //Close roster
                _Player.GetComponent<RosterMenu>().ToggleRoster();
                break;
            case PlayState.Tutorial:
                _Player.GetComponent<RosterMenu>().ToggleRoster();
                break;
        }
    }

    //What to do when the accept button is pressed
    protected void Accept()
    {
        switch (currentState)
        {
            // This only acts once the roster has finished sliding on: _RosterOn is set and
            // _RosterTrans is not. FreeMovement, after being told the roster is open, turns this
            // MoveForwards into RosterMenu.TriggerRoster with the facing angle.
            case PlayState.Roster:                              //Roster open
                //If the roster is fully on the screen
                if (RosterMenu.Instance()._RosterOn && !RosterMenu.Instance()._RosterTrans)
                {
                    //Move the player
                    _Player.GetComponent<FreeMovement>().MoveForwards();
                }
                break;
            case PlayState.Menu:                                //Menu open
                //Accept the trade
                TradeUIManager.Instance().AcceptTrade();
                break;
            case PlayState.Pause:                               //Paused
                PauseManager.Instance().SelectChoice();
                break;
            case PlayState.GameOver:
                LoseState.Instance().Quit();
                break;
            case PlayState.WinScreen:
                WinState.Instance().Trigger();
                break;
            // In map mode, Enter toggles mute rather than accepting anything.
            case PlayState.Map:
                MapScreenManager.Instance().ToggleMute();
                break;
        }
    }

    protected void ToggleFPS()
    {
        fps.SetActive(!fps.activeSelf);
    }

    //What to do when the select button is pressed
    protected void SelectAdvisor()
    {
        switch (currentState)
        {
            case PlayState.Advisor:
                AdvisorUI.Instance().SelectPortrait();
                break;
        }
    }

    protected void SelectAdvisorExt(int i)
    {
        // Selection happens only when AdvisorUI.CheckCount allows it. Portrait is zero-based, so
        // the Advisor3 button selects portrait 2.
        if (AdvisorUI.Instance().CheckCount(i))
        {
            _advisorSelected = i;
            AdvisorUI.Instance().Portrait = i - 1;
            AdvisorUI.Instance().SelectPortrait();
        }
    }

    protected void CancelAdvisor()
    {
        switch (currentState)
        {
            case PlayState.Advisor:
                // Clearing _advisorSelected lets the next advisor button or Enter press select
                // again.
                _advisorSelected = 0;
                AdvisorUI.Instance().CancelPortrait();
                break;
        }
    }

    public void AdvisorSelected()
    {
        // Public so other code can clear the held advisor without calling CancelPortrait.
        _advisorSelected = 0;
    }

    //What to do when the back button is pressed
    protected void Back()
    {
        switch (currentState)
        {
            case PlayState.Menu:                                //Menu open
                //Cancel the trade
                TradeUIManager.Instance().CancelTrade();
                break;
            case PlayState.Advisor:
                // In the advisor state, back steps DestinyManager back rather than cancelling a
                // trade.
                DestinyManager.Instance().BackUp();
                break;
        }
    }

    protected void PauseGame()
    {
        // The same toggle both pauses from the game and resumes from pause. This class does not
        // change currentState here.
        switch (currentState)
        {
            case PlayState.Game:
                //Pauses the game
                PauseManager.Instance().TogglePause();
                break;
            case PlayState.Pause:
                //Pauses the game
                PauseManager.Instance().TogglePause();
                break;
        }
    }

    protected void Map()
    {
        // Unlike the other transitions, the map switches currentState itself, so the next Update
        // already uses the map branch.
        switch (currentState)
        {
            case PlayState.Game:
                //Opens the map
                MapScreenManager.Instance().ToggleMap();
                currentState = PlayState.Map;
                break;
            case PlayState.Map:
                //Closes the map
                MapScreenManager.Instance().ToggleMap();
                currentState = PlayState.Game;
                break;
        }
    }

    protected float y
    {
        // This grows from 0 towards _MaxY along an arctangent curve as x rises. With _MaxY 10 and
        // _RateX 0.5, holding for 2 seconds gives 10 × 2 × (π/4) / π = 5. After 10 seconds it is
        // about 8.7.
        get { return _MaxY * (2 * ((float)System.Math.Atan(_RateX * x)) / Mathf.PI); }
    }

    //Called to increment up and down the rate for the change of gold traded
    protected void ChangeValue(int amount)
    {
        // d grows five times faster than time, so a step fires about every 0.2 seconds. After 2
        // seconds of holding left, the step is -10 × CeilToInt(5) = -50 gold.
        x += Time.deltaTime;
        d += Time.deltaTime * 5.0f;

        if (d >= 1.0f)
        {
            TradeUIManager.Instance().ChangeValue(amount * (Mathf.CeilToInt(y)));
            d = 0;
        }
    }

    /// <summary>
    /// Called to increment up and down the value for the change of gold traded
    /// </summary>
    /// <param name="amount"></param>
    protected void ChangeValueBase(int amount)
    {
        // Sends the single unscaled first step (±10 or ±1) on the frame a direction is first
        // pressed.
        TradeUIManager.Instance().ChangeValue(amount);
    }
}
