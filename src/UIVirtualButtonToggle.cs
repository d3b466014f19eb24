using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Attach this to a UI object that contains a 'button' image that will be clicked/touched.
/// Each press toggles the button state, sending the output to the input of a mobile controls script.
/// Will only work with Unity UI elements. Requires an Event System in the scene.
/// </summary>
public class UIVirtualButtonToggle : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler

{
    [HeaderAttribute("Output")]
    // Is the button currently pressed or released
    public BoolEvent buttonStateOutputEvent;
    // Has the button been pressed this frame or not
    public Event buttonClickOutputEvent;

    
    /// <summary>
    /// This is public, so the inspector sets the starting state. The first press outputs the
    /// opposite of it.
    /// </summary>
    public bool estadoBoton ;

    /// <summary>
    /// The state toggles on pointer down, so each touch flips it exactly once. The event fires
    /// before estadoBoton updates, so listeners reading estadoBoton during Invoke see the old
    /// value.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

        // Toggle the state and output it to the event system
        if (estadoBoton)
        {
            OutputButtonStateValue(false);
            estadoBoton = false;
        }
        else
        {
            OutputButtonStateValue(true);
            estadoBoton = true;
        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    // Output the state of the button (True or False)
    private void OutputButtonStateValue(bool buttonState)
    {
        buttonStateOutputEvent.Invoke(buttonState);
    }



    // Output a click event as when you press a mobile controls button.
    private void OutputButtonClickEvent()
    {
        buttonClickOutputEvent.Invoke();
    }

    // Events holding output values
    [System.Serializable] public class BoolEvent : UnityEvent<bool> { }
    [System.Serializable] public class Event : UnityEvent { }
}
