/*
 * Drives the game through Host one typed line at a time and asserts on the text Host.Describe
 * returns. xUnit makes a new instance for each test, so each test starts from a scene rebuilt by
 * Host.Build, with Quit subscribed to the static Application.quitting event to set _quit; Dispose
 * unsubscribes it. Within a test, each Play call continues from the state the last one left.
 * Parallel runs are off because all tests share the static Host.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game played on lines typed into the example's scene. The caravan starts on (2, -2) facing north:
/// north and north-east plains, east a mountain, west water, north-west a wall, south a city, south-west the destination
/// </summary>
public class CaravanTests : IDisposable
{
    /// <summary>
    /// Each step is three lines: an axis value, wait 10, then an empty line; from the start, one
    /// Forward moves a tile and takes the time from 8.00 to 9.00.
    /// </summary>
    static readonly string[] Forward = { "Vertical=1", "wait 10", "" };
    static readonly string[] Around = { "Vertical=-1", "wait 10", "" };
    static readonly string[] Left = { "Horizontal=-1", "wait 10", "" };
    static readonly string[] Right = { "Horizontal=1", "wait 10", "" };

    bool _quit;

    public CaravanTests()
    {
        Host.Build();
        Application.quitting += Quit;
    }

    public void Dispose()
    {
        Application.quitting -= Quit;
    }

    void Quit()
    {
        _quit = true;
    }

    /// <summary>
    /// An argument is either a whole step array or a single line, and any other type fails the
    /// string cast; Play(Right, Forward) thus runs six lines before describing.
    /// </summary>
    static string Play(params object[] lines)
    {
        foreach (object line in lines)
        {
            foreach (string typed in line as string[] ?? new[] { (string)line }) Host.Run(typed);
        }
        return Host.Describe();
    }

    [Fact]
    public void ForwardMovesOneTileAndAdvancesTime()
    {
        Assert.StartsWith("caravan (2, -1) facing 0, Game, 9 tiles shown | Time 9.00 of 14", Play(Forward));

        //A north facing read back a hair above 0 degrees is still a straight step
        Host.Build();
        // Host.Build resets the scene, so this second step starts again from (2, -2).
        GameObject.FindGameObjectWithTag("Player").transform.eulerAngles = new Vector3(0.0f, 0.00001f, 0.0f);
        Assert.StartsWith("caravan (2, -1) facing 0, Game, 9 tiles shown | Time 9.00 of 14", Play(Forward));
    }

    [Fact]
    public void DiagonalStepCostsMore()
    {
        // Right turns to 45 and the step lands on (3, -1), costing 1.41 of time instead of 1.00.
        Assert.StartsWith("caravan (3, -1) facing 45, Game, 9 tiles shown | Time 9.41", Play(Right, Forward));
    }

    [Fact]
    public void MountainWaterAndWallRefuseTheStep()
    {
        // Two Rights face the mountain at 90, Around then turns to the water at 270 and Right to
        // the wall at 315; refused steps leave the time at 8.00.
        Assert.StartsWith("caravan (2, -2) facing 90, Game, 25 tiles shown | Time 8.00", Play(Right, Right, Forward));
        Assert.StartsWith("caravan (2, -2) facing 270, Game, 25 tiles shown | Time 8.00", Play(Around, Forward));
        Assert.StartsWith("caravan (2, -2) facing 315, Game, 25 tiles shown | Time 8.00", Play(Right, Forward));
    }

    [Fact]
    public void KeysTurnByTheSceneRotations()
    {
        Assert.StartsWith("caravan (2, -2) facing 315,", Play(Left));
        Assert.StartsWith("caravan (2, -2) facing 0,", Play(Right));
        Assert.StartsWith("caravan (2, -2) facing 180,", Play(Around));
    }

    [Fact]
    public void SwipesMoveAndTurn()
    {
        // Going by the results, the swipes 0 0 0 200, 0 200 0 0, 0 0 200 0 and 200 0 0 0 act as
        // Forward, Around, Right and Left.
        Assert.StartsWith("caravan (2, -1) facing 0, Game", Play("touch 0 0 0 200", "wait 10"));
        Assert.StartsWith("caravan (2, -1) facing 180,", Play("touch 0 200 0 0", "wait 10"));
        Assert.StartsWith("caravan (2, -1) facing 225,", Play("touch 0 0 200 0", "wait 10"));
        Assert.StartsWith("caravan (2, -1) facing 180,", Play("touch 200 0 0 0", "wait 10"));
        //A tap that drifts a few pixels is no swipe
        Assert.StartsWith("caravan (2, -1) facing 180,", Play("touch 100 100 103 101", "wait 10"));
    }

    [Fact]
    public void TimeLimitLosesTheGameAndEnterQuits()
    {
        // Six Forwards with Arounds between cost one each, taking the time from 8 to the limit of
        // 14 and ending back on (2, -2) facing 180.
        string shown = Play(Forward, Around, Forward, Around, Forward, Around, Forward, Around, Forward, Around, Forward);
        Assert.Contains("GameOver, 9 tiles shown | Time 14.00 of 14 | The realm rebels: game over", shown);
        // After game over, a forward swipe no longer moves the caravan.
        Assert.StartsWith("caravan (2, -2) facing 180,", Play("touch 0 0 0 200", "wait 10"));
        Assert.False(_quit);
        Play("Enter");
        Assert.True(_quit);
    }

    [Fact]
    public void MovementStyleStopsAndResumesFreeMovement()
    {
        // The first click switches to Fixed, where Forward leaves the caravan in place; the second
        // returns to Free and the same step moves it.
        string shown = Play("click", Forward);
        Assert.StartsWith("caravan (2, -2)", shown);
        Assert.Contains("| Fixed |", shown);
        shown = Play("click", Forward);
        Assert.StartsWith("caravan (2, -1)", shown);
        Assert.Contains("| Free |", shown);
    }

    [Fact]
    public void FpsButtonShowsAndHidesTheFpsObject()
    {
        Assert.Contains("| fps |", Play("FPS"));
        Assert.DoesNotContain("fps", Play("", "FPS"));
    }

    [Fact]
    public void MoveToPointTurnsThenMoves()
    {
        Assert.StartsWith("caravan (3, -1) facing 45, Game, 9 tiles shown", Play("moveto 3 -1", "wait 20"));
    }

    [Fact]
    public void RosterPicksAndDropsTheMemberFaced()
    {
        // An asterisk marks a picked member; Enter toggles the one faced, and after Right it picks
        // Ibn.
        Assert.Contains("Roster, 25 tiles shown | Time 8.00 of 14 | Free | Roster: *Marco Ibn", Play("OpenRoster", "", "Enter", ""));
        Assert.Contains("Roster: *Marco *Ibn Zheng", Play(Right, "Enter", ""));
        Assert.Contains("Roster: *Marco Ibn Zheng", Play("Enter", ""));
        // Moves made inside the roster leave the caravan on its tile.
        Assert.StartsWith("caravan (2, -2) facing 0, Roster", Play(Forward, Around));
        Assert.StartsWith("caravan (2, -2) facing 0, Game, 25 tiles shown | Time 8.00 of 14 | Free | sound on", Play("OpenRoster", ""));
    }

    [Fact]
    public void CityShowsTheChosenAdvisors()
    {
        // Only the picked Marco and Ibn appear at the city on (2, -3); square brackets mark the
        // cursor, and angle brackets what Enter or an Advisor key chose.
        string shown = Play("OpenRoster", "", "Enter", "", Right, "Enter", "", "OpenRoster", "", Around, Left, Forward);
        Assert.StartsWith("caravan (2, -3) facing 180, Advisor, 9 tiles shown | Time 9.00 of 14 | Advisors: [Marco] Ibn | sound on", shown);
        Assert.Contains("Advisors: Marco [Ibn]", Play("Horizontal=1", "", "Horizontal=1", ""));
        Assert.Contains("Advisors: Marco <Ibn>", Play("Enter"));
        Assert.Contains("Advisors: <Marco> Ibn", Play("", "Advisor1"));
        Assert.Contains("Advisors: [Marco] Ibn", Play(""));
        // With two advisors listed, Advisor3 leaves the screen as it was.
        Assert.Contains("Advisors: [Marco] Ibn", Play("Advisor3"));
        Assert.EndsWith("Menu, 9 tiles shown | Time 9.00 of 14 | Trade 0 | sound on", Play("CancelTrade"));
    }

    [Fact]
    public void AcceptedTradeLoadsTheCaravan()
    {
        Play(Around, Forward, "CancelTrade");
        Assert.Contains("| Trade 11 |", Play("Vertical=1", "", "Horizontal=1"));
        Assert.Contains("| Trade 61 |", Play("wait 30"));
        // The accepted load of 61 shows as 0.61 more time than the 10.00 that the same two steps
        // take in CancelledTradeLeavesTheLoad.
        Assert.StartsWith("caravan (2, -2) facing 0, Game, 9 tiles shown | Time 10.61", Play("Enter", Around, Forward));
    }

    [Fact]
    public void CancelledTradeLeavesTheLoad()
    {
        Play(Around, Forward, "CancelTrade", "", "Horizontal=1");
        Assert.StartsWith("caravan (2, -2) facing 0, Game, 9 tiles shown | Time 10.00", Play("CancelTrade", Around, Forward));
    }

    [Fact]
    public void PauseMenuResumesAndQuits()
    {
        // Vertical=-1 moves the pause cursor to Quit and Vertical=1 back to Resume; Enter acts on
        // the marked item.
        Assert.Contains("Pause, 25 tiles shown | Time 8.00 of 14 | Paused: Resume [Quit]", Play("Pause", "", "Vertical=-1", ""));
        Assert.Contains("Paused: [Resume] Quit", Play("Vertical=1", ""));
        Assert.Contains("Game, 25 tiles shown | Time 8.00 of 14 | Free", Play("Enter", ""));
        Assert.Contains("Game, 25 tiles shown | Time 8.00 of 14 | Free", Play("Pause", "", "Pause", ""));
        Play("Pause", "", "Vertical=-1", "", "Enter");
        Assert.True(_quit);
    }

    [Fact]
    public void MapScreenPansZoomsAndMutes()
    {
        // Horizontal=1 pans the map camera to x 3, and Zoom=1 lowers it from height 10 to 2; Enter
        // on the map toggles sound.
        Assert.EndsWith("Map, 25 tiles shown | Time 8.00 of 14 | Free | map camera at (3.00, 10.00, -2.00) | sound on", Play("Map", "", "Horizontal=1", "wait 9"));
        Assert.Contains("map camera at (3.00, 2.00, -2.00)", Play("Zoom=1", "wait 60"));
        Assert.EndsWith("sound muted", Play("Enter"));
        Assert.EndsWith("sound on", Play("", "Enter"));
        Assert.StartsWith("caravan (2, -1) facing 0, Game, 9 tiles shown | Time 9.00 of 14 | Free | sound on", Play("Map", "", Forward));
    }

    [Fact]
    public void DestinationShowsTheWinScreen()
    {
        // Around then Right face 225, toward the south-west destination, reached with a diagonal
        // step's 9.41.
        Assert.Contains("WinScreen, 9 tiles shown | Time 9.41 of 14 | Destination reached: [Continue] Quit", Play(Around, Right, Forward));
        Assert.Contains("Destination reached: Continue [Quit]", Play("Vertical=1", ""));
        Assert.Contains("Destination reached: [Continue] Quit", Play("Vertical=-1", ""));
        Assert.StartsWith("caravan (2, -2) facing 45, Game", Play("Enter", Around, Forward));
        Play(Around, Forward, "Vertical=1", "", "Enter");
        Assert.True(_quit);
    }
}
