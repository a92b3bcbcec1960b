using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The program's start, doing the host's part: builds the scene as Unity would load it, then runs a frame for each line typed
/// </summary>
public static class Host
{
    static bool _quit;

    /// <summary>
    /// The map screen's camera, printed while the map screen is open
    /// </summary>
    static Transform _mapCamera;

    /// <summary>
    /// The move-type button and what its click calls, clicked by "click" while it shows
    /// </summary>
    static GameObject _moveTypeButton;
    static MovementUI _movementUI;

    static void Main()
    {
        Application.quitting += () => _quit = true;
        Build();
        string line;
        while (!_quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.WriteLine(Describe());
        }
    }

    /// <summary>
    /// Builds the scene: the managers, the caravan and the serialized values the scene holds
    /// </summary>
    public static void Build()
    {
        Engine.Clear();
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<EventManager>();
        managers.AddComponent<MapHolder>(new { _mapFile = "Map.txt", _viewDistance = 1 });
        managers.AddComponent<CaravanInventoryManager>(new { _camels = 2, _camelLoad = 50.0f, _stepTime = 1.0f });
        managers.AddComponent<TimeOfDay>(new { _currentTime = 8.0f, _endTime = 14.0f, _timeText = Screen("Time", true) });
        managers.AddComponent<DestinyManager>();
        managers.AddComponent<AdvisorUI>(new { _advisorText = Screen("Advisors", false) });
        managers.AddComponent<TradeUIManager>(new { _tradeText = Screen("Trade", false) });
        managers.AddComponent<PauseManager>(new { _pauseText = Screen("Paused", false) });
        _mapCamera = new GameObject("MapScreen").transform;
        _mapCamera.gameObject.SetActive(false);
        _mapCamera.position = new Vector3(2.0f, 10.0f, -2.0f);
        managers.AddComponent<MapScreenManager>(new { _mapCamera, _panSpeed = 5.0f, _zoomSpeed = 10.0f, _minHeight = 2.0f, _maxHeight = 10.0f });
        managers.AddComponent<WinState>(new { _winText = Screen("Destination reached", false) });
        managers.AddComponent<LoseState>(new { _loseText = Screen("The realm rebels: game over", false) });
        GameObject fps = new GameObject("fps");
        fps.SetActive(false);
        managers.AddComponent<InputManager>(new { currentState = InputManager.PlayState.Game, fps, _BackSpeed = 5.0f, _SideSpeed = 5.0f });
        Text moveType = Screen("Free", true);
        _moveTypeButton = moveType.gameObject;
        _movementUI = managers.AddComponent<MovementUI>(new { _moveTypeButton, _movementStyleText = moveType });

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(2.0f, 0.0f, -2.0f);
        player.AddComponent<FreeMovement>(new
        {
            _playerTransform = player.transform, _orthogonalMovement = 1.0f, _diagonalMovement = 1.41421356f, _moveSpeed = 5.0f,
            _leftRotation = new Vector3(0.0f, -45.0f, 0.0f), _rightRotation = new Vector3(0.0f, 45.0f, 0.0f), _turnSpeed = 5.0f,
            _turnAroundRotation = new Vector3(0.0f, 180.0f, 0.0f), _turnAroundSpeed = 5.0f,
        });
        player.AddComponent<RosterMenu>(new { _members = new[] { "Marco", "Ibn", "Zheng", "Rabban", "Xuan", "Faxian", "Niccolo", "Odoric" }, _rosterText = Screen("Roster", false) });

        //The scene's first frame starts its behaviours
        Engine.Frame();
    }

    static Text Screen(string text, bool shown)
    {
        GameObject screen = new GameObject(text);
        screen.SetActive(shown);
        return screen.AddComponent<Text>(new { text });
    }

    /// <summary>
    /// One typed line: axes and buttons held from then on (Vertical=1 Enter), "wait N", "touch x0 y0 x1 y1", "moveto x z" or "click"
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.FirstOrDefault();
        if (verb == "wait")
        {
            for (int i = 0; i < int.Parse(words[1]); i++) Engine.Frame();
        }
        else if (verb == "touch")
        {
            //A swipe: the finger goes down, then lifts elsewhere
            float[] at = words.Skip(1).Select(float.Parse).ToArray();
            Input.touches = new[] { new Touch { position = new Vector2(at[0], at[1]), phase = TouchPhase.Began } };
            Engine.Frame();
            Input.touches = new[] { new Touch { position = new Vector2(at[2], at[3]), phase = TouchPhase.Ended } };
            Engine.Frame();
            Input.touches = new Touch[0];
        }
        else if (verb == "moveto")
        {
            //A caller of FreeMovement that sends the caravan to a point
            GameObject.FindGameObjectWithTag("Player").GetComponent<FreeMovement>().MoveToPoint(new Vector3(float.Parse(words[1]), 0.0f, float.Parse(words[2])));
            Engine.Frame();
        }
        else if (verb == "click")
        {
            if (_moveTypeButton.activeSelf)
            {
                _movementUI.ToggleMovementStyle();
            }
            Engine.Frame();
        }
        else
        {
            Input.Hold(words.Where(w => w.Contains('=')).ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1])), words.Where(w => !w.Contains('=')));
            Engine.Frame();
        }
    }

    /// <summary>
    /// What the screen shows: the caravan, the state, the tiles in view, each active text, the fps object, the map screen and the sound
    /// </summary>
    public static string Describe()
    {
        Transform caravan = GameObject.FindGameObjectWithTag("Player").transform;
        List<string> shown = new List<string> { $"caravan ({caravan.position.x:0.##}, {caravan.position.z:0.##}) facing {caravan.eulerAngles.y:0.#}, {InputManager.Instance().currentState}, {Object.FindObjectsOfType<Location>().Count(l => l.gameObject.activeSelf)} tiles shown" };
        shown.AddRange(Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeSelf).Select(t => t.text));
        if (InputManager.Instance().fps.activeSelf) shown.Add("fps");
        if (_mapCamera.gameObject.activeSelf) shown.Add("map camera at " + _mapCamera.position);
        shown.Add(AudioListener.pause ? "sound muted" : "sound on");
        return string.Join(" | ", shown);
    }
}
