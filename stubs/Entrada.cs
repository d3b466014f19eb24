// Stand-in for Unity, written for this project: the Input System's PlayerInput, UnityEvent, the pointer handlers and
// Button. The host sends actions and presses; only what the scripts and the example call.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;
        public InputValue(object value) { this.value = value; }
        public T Get<T>() => (T)value;
        public bool isPressed => value is float f && f >= 0.5f;
    }

    public class InputActionMap
    {
        public string name;
    }

    // Sends each action as On<Action>(InputValue) to the scripts on its object, only while enabled.
    public class PlayerInput : Behaviour
    {
        public bool neverAutoSwitchControlSchemes;
        public InputActionMap currentActionMap = new InputActionMap { name = "Player" };

        // A disabled PlayerInput refuses the switch, as the Input System does.
        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            if (enabled) currentActionMap = new InputActionMap { name = mapNameOrId };
            else Debug.Log("Cannot switch to actions '" + mapNameOrId + "'; input is not enabled");
        }

        public void SendAction(string action, InputValue value)
        {
            if (enabled) gameObject.SendMessage("On" + action, value);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ForEach(call => call());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.ForEach(call => call(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }
}
