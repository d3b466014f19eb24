using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Disables the auto detect functionality when attaching to a player input.
/// This is useful if you only want to accept one input from a shared control scheme i.e. disable the mobile touch screen controls in favour of keyboard.
/// </summary>
public class MobileDisableAutoSwitchControls : MonoBehaviour
{
    [Header("Target")]
    // Player Input Component
    public PlayerInput playerInput;

    // Start is called before the first frame update
    void Start()
    {
        // This runs in Start, so before the first frame PlayerInput may still switch schemes.
        DisableAutoSwitchControls();
    }

    /// <summary>
    /// Disables the auto detect functionality when attaching to a player input.
    /// This is useful if you only want to accept one input from a shared control scheme i.e. disable the mobile touch screen controls in favour of keyboard.
    /// </summary>
    private void DisableAutoSwitchControls()
    {
        // From here on, PlayerInput keeps its current control scheme instead of switching when
        // another device sends input.
        playerInput.neverAutoSwitchControlSchemes = true;
    }
}
