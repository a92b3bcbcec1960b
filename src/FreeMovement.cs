/*
 * Moves the player one map tile per swipe or call, and turns it in 45-degree steps, using
 * coroutines that interpolate the transform over several frames. MoveForwards looks up the tile
 * ahead, refuses blocked terrain and then starts MovePlayer. The turn methods start TurnPlayer,
 * which snaps the yaw to a multiple of 45 when it finishes and calls CheckOrthogonal to update
 * angle and _isOrthogonal. _canMove and _isMoving together keep a second step or turn from
 * starting while one is running. EventManager handlers registered in Start switch movement off and
 * on around advisors, fixed movement and NPC turns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Allows a free movement method to be attached to the player
/// This is one of the two movement methods, the other being FixedMovement.cs
/// </summary>
public class FreeMovement : TouchInputBase
{
    /// <summary>
    /// _canMove is cleared while a step or turn is under way, during an advisor session and in
    /// fixed movement. _isMoving is true for the whole life of a MovePlayer or TurnPlayer coroutine
    /// and is also their loop flag, so every public entry checks both flags before starting.
    /// </summary>
    protected bool _canMove;
    protected bool _isMoving;
    /// <summary>
    /// Chooses between _orthogonalMovement and _diagonalMovement in MoveForwards. CheckOrthogonal
    /// refreshes it after every turn and before every step.
    /// </summary>
    protected bool _isOrthogonal;
    /// <summary>
    /// Set by OnSilkSpeakEvent and OnDeactivateAdvisors and read when TurnPlayer ends, so a turn
    /// that finishes during an advisor session leaves _canMove false.
    /// </summary>
    protected bool _advisorsActive;
    /// <summary>
    /// Set by OnFreeMovement. TurnPlayer and OnNpcInaction read it, so neither of them re-enables
    /// movement while fixed movement is on.
    /// </summary>
    protected bool _isMovementFixed;

    /// <summary>
    /// Player transform of the object the class is attached to
    /// </summary>
    [SerializeField] protected Transform _playerTransform;

    /// <summary>
    /// The orthogonal distance to move the player
    /// Orthogonal, in map directions of ninety degrees
    /// </summary>
    [SerializeField] protected float _orthogonalMovement;

    /// <summary>
    /// The diagonal distance to move the player
    /// Diagonal in map directions of forty-five degrees
    /// </summary>
    [SerializeField] protected float _diagonalMovement;

    /// <summary>
    /// How fast the player will move
    /// A speed of 1.0f will mean the player moves at their start speed the entire duration of the movement
    /// </summary>
    [SerializeField] protected float _moveSpeed;

    /// <summary>
    /// The rotation to turn the player to when rotating left
    /// </summary>
    [SerializeField] protected Vector3 _leftRotation;

    /// <summary>
    /// The rotation to turn the player to when rotating right
    /// </summary>
    [SerializeField] protected Vector3 _rightRotation;

    /// <summary>
    /// How fast the player will turn
    /// </summary>
    [SerializeField] protected float _turnSpeed;

    /// <summary>
    /// Rotation used to turn the player around
    /// </summary>
    [SerializeField] protected Vector3 _turnAroundRotation;

    /// <summary>
    /// How fast the player will turn around
    /// </summary>
    [SerializeField] protected float _turnAroundSpeed;

    /// <summary>
    /// current angle, used to simplify turning calculations
    /// </summary>
    protected int angle;

    /// <summary>
    /// The position of where the touch input began
    /// </summary>
    protected Vector3 _touchStartPosition;

    /// <summary>
    /// The position of where the touch input ended
    /// </summary>
    protected Vector3 _touchEndPosition;

    /// <summary>
    /// The distance on the X axis (Screenspace) the input needs to travel for the triggered input to be registered
    /// </summary>
    [SerializeField] protected float _swipeDistanceX = 50.0f;

    /// <summary>
    /// The distance on the Y axis (Screenspace) the input needs to travel for the triggered input to be registered
    /// </summary>
    [SerializeField] protected float _swipeDistanceY = 50.0f;

    /// <summary>
    /// Whether the roster is open or not
    /// </summary>
    protected bool _RosterOpen;

    /// <summary>
    /// Called when the object this class is attached to is created
    /// </summary>
    private void Start()
    {
        //Registers event methods to events
        EventManager.Instance().onSilkSpeakEvent += OnSilkSpeakEvent;
        EventManager.Instance().onDeactivateAdvisors += OnDeactivateAdvisors;
        EventManager.Instance().onFreeMovement += OnFreeMovement;
        EventManager.Instance().onNpcInaction += OnNpcInaction;
        EventManager.Instance().onRosterOpen += OnRosterOpen;

        //Initiates some starting values
        angle = 0;
        // Movement starts enabled and idle, so the first swipe or key press passes the guards in
        // MoveForwards and the turn methods.
        _canMove = true;
        _isMoving = false;
        // Reads the yaw set in the editor, so angle and _isOrthogonal are correct before the first
        // step.
        CheckOrthogonal();
    }

    /// <summary>
    /// Called from the player GameObject via gameobject activation
    /// </summary>
    public void MoveForwards()
    {
        //Check whether the player can currently move
        if (_canMove && !_isMoving)
        {
            // Raised before the roster check so that a second call in the same frame is rejected.
            // The roster branch and the blocked-terrain branch both lower it again. Next, the
            // position is snapped to whole x and z, and the tile ahead is looked up at the rounded
            // x and the absolute rounded z. For example, at (3, 0, -4) facing (0, 0, -1) the
            // lookup is (3, 5). The step only begins when CompareLocationType returns 0 for
            // Mountain, Water and Wall.
            _isMoving = true;

            //Cannot move while the roster is active
            if (!_RosterOpen)
            {
                //Set position to current integer location
                _playerTransform.position = new Vector3(Mathf.Round(_playerTransform.position.x), _playerTransform.position.y, Mathf.Round(_playerTransform.position.z));

                //Does a check just in case movement ended slightly off orthogonal
                CheckOrthogonal();

                //When moving, cannot move again until the player has completed the first movement
                _isMoving = true;

                //Get the direction to move in based on the player forward
                Vector3 forward = Vector3.Normalize(_playerTransform.forward);

                //Get the location on the map to move towards
                Location location = MapHolder.Instance().FindLocation(new Vector2(Mathf.RoundToInt(_playerTransform.position.x + forward.x), Mathf.Abs(Mathf.RoundToInt(_playerTransform.position.z + forward.z))));

                //Check whether the location can be moved to
                if (location.CompareLocationType("Mountain") == 0 && location.CompareLocationType("Water") == 0 && location.CompareLocationType("Wall") == 0)
                {
                    //Initial values to get the movement distance
                    Vector3 target;

                    //Movement is long if moving up or down, otherwise it is shortened if moving diagnoally
                    if (_isOrthogonal)
                    {
                        //Launch a movement event boosting caravan speed value
                        //Multiplies the current movement distance by a modifier
                        target = _playerTransform.position + forward * _orthogonalMovement;
                        // Time is advanced as soon as the step begins, before MovePlayer has moved
                        // the transform. The true argument asks GetCaravanSpeed for the orthogonal
                        // value.
                        EventManager.Instance().NotifyAdvanceTime(CaravanInventoryManager.Instance().GetCaravanSpeed(true));
                    }
                    else
                    {
                        //Launch a movement event boosting caravan speed value
                        //Multiplies the current movement distance by a modifier
                        target = _playerTransform.position + forward * _diagonalMovement;
                        // Facing 45 degrees, forward is about (0.707, 0, 0.707). Rounding x +
                        // 0.707 and z + 0.707 therefore looks up the diagonal neighbour, while the
                        // target is forward scaled by _diagonalMovement and is snapped to whole
                        // numbers when MovePlayer ends.
                        EventManager.Instance().NotifyAdvanceTime(CaravanInventoryManager.Instance().GetCaravanSpeed(false));
                    }

                    //Move the player
                    StartCoroutine(MovePlayer(target));
                }
                else
                {
                    //Cancel out of moving
                    _isMoving = false;
                }
            }
            else
            {
                //Calls the roster manager to select a player
                RosterMenu.Instance().TriggerRoster(angle);
                // With the roster open, nothing moves. The facing angle (0 to 7) is handed to
                // RosterMenu instead, and _isMoving is lowered so the next call passes the guard.
                _isMoving = false;
            }
        }
    }

    /// <summary>
    /// A coroutine that moves the player via lerping between current and target
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    protected IEnumerator MovePlayer(Vector3 target)
    {
        //Used to launch notifications about movement
        //Bit of a bugfix really, was rather annoying with its absence
        EventManager.Instance().NotifyMovementStart();

        //The difference between current and target location
        float progress = 0.0f;

        //Variable set
        _isMoving = true;
        // _canMove stays false after this coroutine ends. In this class it only becomes true again
        // through OnNpcInaction, OnDeactivateAdvisors, OnFreeMovement or the end of a TurnPlayer.
        _canMove = false;

        //Starting position of the player
        Vector3 start = _playerTransform.position;

        // Lerp clamps progress at 1. With _moveSpeed 2, the transform sits exactly on the target
        // after about half a second of frames and both Approximately checks pass. Before that they
        // can also pass early once the remaining gap is tiny.
        while (_isMoving)
        {
            //Calculate the progress of the movement
            progress += Time.deltaTime * _moveSpeed;

            //Lerp the player to target position
            _playerTransform.position = Vector3.Lerp(start, target, progress);

            //Check to see if player has moved roughly by the movement amount
            if (Mathf.Approximately(_playerTransform.position.x, target.x))
            {
                // The position is snapped to rounded x and z before NotifyMovementEnd, so
                // listeners see the final tile. Snapping also removes float drift, so the next
                // MoveForwards lookup starts from a whole tile.
                if (Mathf.Approximately(_playerTransform.position.z, target.z))
                {
                    //Reset player position to target
                    _playerTransform.position = new Vector3(Mathf.Round(target.x), target.y, Mathf.Round(target.z));

                    //Launches events of movement ending
                    EventManager.Instance().NotifyMovementEnd();
                    EventManager.Instance().NotifyNpcAction();
                    // The map is rearranged after the NPC notification, on the same frame the step
                    // ends.
                    MapHolder.Instance().ArrangeMap();

                    //Allows the player to move again
                    _isMoving = false;
                }
            }

            // One interpolation step per frame. Once _isMoving is lowered above, the loop exits on
            // the next check after this yield.
            yield return null;
        }
    }

    /// <summary>
    /// Called after an event is triggered to see whether the player can move again after an event
    /// </summary>
    protected void OnNpcInaction()
    {
        // Movement is re-enabled only while the current time is before the end time and fixed
        // movement is off. CheckRebellions runs in every case.
        if (TimeOfDay.Instance().GetCurrentTime < TimeOfDay.Instance().GetEndTime && !_isMovementFixed)
        {
            _canMove = true;
        }
        MapHolder.Instance().CheckRebellions();
    }

    /// <summary>
    /// Called from the player GameObject via gameobject activation
    /// Turns the player left
    /// </summary>
    public void TurnLeft(float speed)
    {
        // The target is relative to the current rotation, so each left turn adds _leftRotation
        // again. _canMove is cleared here, and TurnPlayer raises _isMoving on its first run.
        if (_canMove && !_isMoving)
        {
            //Prevents movement or rotation
            _canMove = false;

            //The start and end values of the rotation
            Quaternion start = _playerTransform.rotation;
            Quaternion target = start * Quaternion.Euler(_leftRotation);

            //Rotates the player
            StartCoroutine(TurnPlayer(target, speed));
        }
    }

    /// <summary>
    /// Called from the player GameObject via gameobject activation
    /// Turns the player right
    /// </summary>
    public void TurnRight(float speed)
    {
        // Same guard and relative target as TurnLeft, using _rightRotation.
        if (_canMove && !_isMoving)
        {
            //Prevents movement or rotation
            _canMove = false;

            //The start and end values of the rotation
            Quaternion start = _playerTransform.rotation;
            Quaternion target = start * Quaternion.Euler(_rightRotation);

            //Rotates the player
            StartCoroutine(TurnPlayer(target, speed));
        }
    }

    /// <summary>
    /// Called from the player GameObject via gameobject activation
    /// Turns the player around, the distance is double a turn
    /// </summary>
    public void TurnAround(float speed)
    {
        // Relative target from _turnAroundRotation. It usually runs at _turnAroundSpeed from a
        // downward swipe, or at the caller's speed from InputManager.
        if (_canMove && !_isMoving)
        {
            //Prevents movement or rotation
            _canMove = false;

            //The start and end values of the rotation
            Quaternion start = _playerTransform.rotation;
            Quaternion target = start * Quaternion.Euler(_turnAroundRotation);

            //Rotates the player
            StartCoroutine(TurnPlayer(target, speed));
        }
    }

    /// <summary>
    /// Unlike the other turns, the target is absolute: yaw 0 whatever the current facing. From yaw
    /// 270, LerpAngle turns +90 through 360 rather than -270.
    /// </summary>
    public void TurnToNorth(float speed)
    {
        if (_canMove && !_isMoving)
        {
            _canMove = false;

            Quaternion target = Quaternion.Euler(0f, 0f, 0f);

            //Rotates the player
            StartCoroutine(TurnPlayer(target, speed));
        }
    }

    /// <summary>
    /// A coroutine that rotates the player using a Quaternion called target
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    protected IEnumerator TurnPlayer(Quaternion target, float speed)
    {
        //The difference between current and target rotation
        float progress = 0.0f;

        //Variable set
        _isMoving = true;

        //Lets listening objects know that the player has started rotating
        EventManager.Instance().NotifyRotate();

        // The start yaw is captured once, so each frame interpolates from a fixed start rather
        // than from the moving transform. LerpAngle takes the shorter way round, so going from 350
        // to 40 rotates +50 through 0. Progress is clamped at 1 inside LerpAngle.
        float startingRotateY = _playerTransform.eulerAngles.y;

        // The loop ends when the yaw is approximately equal to the target, or within 0.001 of it
        // from either side. Each ending rounds the yaw to the nearest multiple of 45 (89.9996
        // becomes 90) and calls CheckOrthogonal. Pitch and roll are forced to zero every frame.
        while (_isMoving)
        {
            //Calculate the progress of the movement
            progress += Time.deltaTime * speed;

            //Rotate the yaw (y axis) of the player
            _playerTransform.eulerAngles = new Vector3(0.0f, Mathf.LerpAngle(startingRotateY, target.eulerAngles.y, progress), 0.0f);

            //Check to see if the target has roughly been met by the player
            if (Mathf.Approximately(_playerTransform.eulerAngles.y, target.eulerAngles.y))
            {
                //Make sure the rotation ends on 45 degree rotation
                _playerTransform.eulerAngles = new Vector3(0.0f, Mathf.Round(_playerTransform.eulerAngles.y / 45) * 45.0f, 0.0f);

                //Check if rotation has ended at an orthogonal for shorter movement
                CheckOrthogonal();

                //Player is no longer turning and can move or rotate once again
                _isMoving = false;
            }
            else
            {
                //turning left
                if (target.eulerAngles.y < _playerTransform.eulerAngles.y)
                {
                    //Player has turned too close to the target for reasonable accuracy, quits early
                    if ((_playerTransform.eulerAngles.y - target.eulerAngles.y) < 0.001f)
                    {
                        //Make sure the rotation ends on 45 degree rotation
                        _playerTransform.eulerAngles = new Vector3(0.0f, Mathf.Round(_playerTransform.eulerAngles.y / 45) * 45.0f, 0.0f);

                        //Check if rotation has ended at an orthogonal for shorter movement
                        CheckOrthogonal();

                        //Player is no longer turning and can move or rotate once again
                        _isMoving = false;
                    }
                }
                //turning right
                else if (target.eulerAngles.y > _playerTransform.eulerAngles.y)
                {
                    //Player has turned too close to the target for reasonable accuracy, quits early
                    if ((target.eulerAngles.y - _playerTransform.eulerAngles.y) < 0.001f)
                    {
                        //Make sure the rotation ends on 45 degree rotation
                        _playerTransform.eulerAngles = new Vector3(0.0f, Mathf.Round(_playerTransform.eulerAngles.y / 45) * 45.0f, 0.0f);

                        //Check if rotation has ended at an orthogonal for shorter movement
                        CheckOrthogonal();

                        //Player is no longer turning and can move or rotate once again
                        _isMoving = false;
                    }
                }
            }

            // The frame that lowers _isMoving still yields. Only after that does the line after
            // the loop restore _canMove, unless advisors are active or fixed movement is on.
            // RotateThenMove waits on exactly this restoration.
            yield return null;
        }

        //Can move once rotation is complete, unless the advisors or fixed movement took over meanwhile
        _canMove = !_advisorsActive && !_isMovementFixed;
    }

    /// <summary>
    /// Called when movement has stopped
    /// Checks whether the player has moved in an orthogonal direction, used for movement distance
    /// </summary>
    protected void CheckOrthogonal()
    {
        //Gets the value in integer form
        int _angle = Mathf.RoundToInt(_playerTransform.rotation.eulerAngles.y);

        //Fixes angle
        if (_angle == 360)
        {
            // A yaw of 359.6 rounds to 360 and is folded to 0, so angle becomes 0 rather than 8.
            _angle = 0;
        }

        //Angle update setter
        angle = _angle / 45;

        // Integer division turns the yaw into a 0 to 7 index: 90 becomes 2 and 135 becomes 3. Only
        // the four multiples of 90 count as orthogonal, so 135 gives the diagonal distance. The
        // index is broadcast every time, even when it has not changed.
        if (_angle == 0 || _angle == 90 || _angle == 180 || _angle == 270)
        {
            _isOrthogonal = true;
        }
        else
        {
            _isOrthogonal = false;
        }

        //Notifies other objects the player is facing different direction
        EventManager.Instance().NotifyRotated(angle);
    }

    /// <summary>
    /// Called when the advisors are set and are being used
    /// Prevents movement while they're active
    /// </summary>
    /// <param name="_event"></param>
    protected void OnSilkSpeakEvent(string _event)
    {
        //Prevents movement while the advisors are being set
        _advisorsActive = true;
        // The event string is ignored. Only OnDeactivateAdvisors clears _advisorsActive again.
        _canMove = false;
    }

    /// <summary>
    /// Called from the event manager when the director has gone back to the overview state in the XML
    /// Prevents checking for movement when movement was never stopped in the first place
    /// </summary>
    protected void OnDeactivateAdvisors()
    {
        _advisorsActive = false;
        // Sets _canMove without checking _isMovementFixed or a running step. A turn already in
        // progress re-evaluates _canMove itself when it ends.
        _canMove = true;
    }

    protected void OnFreeMovement(bool active)
    {
        // true means free movement: not fixed, and movement enabled. false means fixed: _canMove
        // is cleared, and _isMovementFixed then keeps OnNpcInaction and TurnPlayer from
        // re-enabling it.
        _isMovementFixed = !active;
        _canMove = active;
    }

    private void OnDestroy()
    {
        // Removes the same five handlers added in Start, so EventManager's delegates no longer
        // reference this destroyed component.
        EventManager.Instance().onSilkSpeakEvent -= OnSilkSpeakEvent;
        EventManager.Instance().onDeactivateAdvisors -= OnDeactivateAdvisors;
        EventManager.Instance().onFreeMovement -= OnFreeMovement;
        EventManager.Instance().onNpcInaction -= OnNpcInaction;
        EventManager.Instance().onRosterOpen -= OnRosterOpen;
    }

    public override void OnTouchBegan(Touch touch)
    {
        // Records the start position under _currentTouch only when that key is absent, so a
        // repeated begin keeps the first position.
        if (!_touchesDict.ContainsKey(_currentTouch))
        {
            _touchesDict.Add(_currentTouch, touch.position);
        }
    }

    public override void OnTouchEnded(Touch touch)
    {
        //checks if the finger id is already in the dictionary
        if (_touchesDict.ContainsKey(touch.fingerId))
        {
            // Only the start and end positions matter. For example, start (100, 100) and end (180,
            // 120) give horizontal 80 and vertical 20. Since 80 is over _swipeDistanceX (50) and
            // larger than 20, this is a right swipe, which turns right.
            _touchStartPosition = _touchesDict[touch.fingerId];
            _touchEndPosition = touch.position;

            float swipeDistanceHorizontal = Mathf.Abs(_touchEndPosition.x - _touchStartPosition.x);
            float swipeDistanceVertical = Mathf.Abs(_touchEndPosition.y - _touchStartPosition.y);

            // The larger axis must also pass its own threshold. Equal distances, or distances
            // under both thresholds, do nothing. An upward swipe steps forward and a downward
            // swipe turns around.
            if (swipeDistanceHorizontal > _swipeDistanceX && swipeDistanceHorizontal > swipeDistanceVertical)
            {
                //checks if end position was further to the right of start position
                //true is right swipe, false is left swipe
                if (_touchEndPosition.x > _touchStartPosition.x)
                {
                    //Right swipe
                    TurnRight(_turnSpeed);
                }
                else
                {
                    //Left swipe
                    TurnLeft(_turnSpeed);
                }
            }
            else if (swipeDistanceVertical > _swipeDistanceY && swipeDistanceVertical > swipeDistanceHorizontal)
            {
                //Checks if end position was higher up than start position
                if (_touchEndPosition.y > _touchStartPosition.y)
                {
                    //Swipe up
                    MoveForwards();
                }
                else
                {
                    //Swipe down
                    TurnAround(_turnAroundSpeed);
                }
            }

            //Removes the finger id from the dictionary
            _touchesDict.Remove(touch.fingerId);
        }
    }

    /// <summary>
    /// Stationary, moved and cancelled touches are ignored. A cancelled touch leaves its start
    /// position in _touchesDict.
    /// </summary>
    public override void OnTouchStayed(Touch touch)
    {
    }

    public override void OnTouchMoved(Touch touch)
    {
    }

    public override void OnTouchCancelled(Touch touch)
    {
    }

    protected void OnRosterOpen(bool b)
    {
        // Read only by MoveForwards, which routes the next step to RosterMenu while this is true.
        _RosterOpen = b;
    }

    public bool IsMoving()
    {
        return _isMoving;
    }

    public int GetAngle()
    {
        // The 0 to 7 facing index from the last CheckOrthogonal, in 45-degree steps from yaw 0.
        return angle;
    }

    public void MoveToPoint(Vector3 point)
    {
        // The player turns to face the point and then walks straight to it, both over several
        // frames.
        StartCoroutine(RotateThenMove(point));
    }

    protected IEnumerator RotateThenMove(Vector3 target)
    {
        // This local angle hides the angle field. SignedAngle about the up axis gives the yaw
        // difference in -180 to 180; facing +z with the target at +x gives 90. The value is
        // rounded to whole degrees and applied relative to the current rotation at speed 5.
        float angle = Vector3.SignedAngle(_playerTransform.forward, target - _playerTransform.position, Vector3.up);
        Debug.Log(angle + " to " + target);

        _canMove = false;
        StartCoroutine(TurnPlayer(_playerTransform.rotation * Quaternion.Euler(0.0f, Mathf.Round(angle), 0.0f), 5.0f));

        // Waits for TurnPlayer to restore _canMove. If advisors are active or fixed movement is
        // on, it keeps waiting until one of the event handlers sets it.
        while (!_canMove)
        {
            yield return null;
        }

        // Goes straight to MovePlayer, bypassing the tile lookup, terrain check and time advance
        // done in MoveForwards. MovePlayer snaps the end point to rounded x and z.
        StartCoroutine(MovePlayer(target));

        yield return null;
    }
}
