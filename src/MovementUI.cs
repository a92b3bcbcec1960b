/*
 * Drives the on-screen button that switches between free and fixed movement. Each toggle updates
 * the label and broadcasts both movement events, so fixed and free listeners always receive
 * opposite flags. Start announces free movement, and the button is hidden once advisors are
 * activated.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The class that handles the UI for the movement, this is just the button to switch between modes
/// </summary>
public class MovementUI : MonoBehaviour
{
    /// <summary>
    /// The panel which contains the button to switch between the two modes
    /// </summary>
    [SerializeField] protected GameObject _moveTypeButton;

    /// <summary>
    /// Text describing the type of movement currently active
    /// </summary>
    [SerializeField] protected Text _movementStyleText;

    /// <summary>
    /// Flag for whether movement is fixed or free
    /// </summary>
    protected bool _isMovementFixed;

    /// <summary>
    /// Called when the managers have all been initiatilised
    /// </summary>
    private void Start()
    {
        //Registers event methods to events
        EventManager.Instance().onActivateAdvisors += OnActivateAdvisors;

        //Sets default value
        _isMovementFixed = false;
        // Broadcasts the default once, so FreeMovement's OnFreeMovement receives true and enables
        // movement.
        EventManager.Instance().NotifyFreeMovement(true);
    }

    /// <summary>
    /// Called via activation from the button to switch between movement methods
    /// </summary>
    public void ToggleMovementStyle()
    {
        // Both events are sent with opposite values on every toggle, so FixedMovement and
        // FreeMovement are never both active.
        if(_isMovementFixed)
        {
            _isMovementFixed = false;
            _movementStyleText.text = "Free";
            EventManager.Instance().NotifyFixedMovement(false);
            EventManager.Instance().NotifyFreeMovement(true);
        }
        else
        {
            _isMovementFixed = true;
            _movementStyleText.text = "Fixed";
            EventManager.Instance().NotifyFixedMovement(true);
            EventManager.Instance().NotifyFreeMovement(false);
        }
    }

    /// <summary>
    /// Called via subscription to the OnActivateAdvisors event
    /// Triggered when the advisors are active
    /// </summary>
    /// <param name="chosenFew"></param>
    protected void OnActivateAdvisors(int[] chosenFew)
    {
        //Deactivates the panel not for functionality but for aesethic purposes when active
        _moveTypeButton.SetActive(false);
    }

    /// <summary>
    /// Removes the advisor handler added in Start, so EventManager no longer calls into this
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.Instance().onActivateAdvisors -= OnActivateAdvisors;
    }
}
