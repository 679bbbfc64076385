// Stand-in for the Unity packages that the game uses (not Unity's): UI, TextMeshPro, the Input
// System and one Visual Scripting helper.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// The host sets its value. A disabled action reads zero and raises nothing; started is
    /// raised when the value leaves zero.
    /// </summary>
    public class InputAction
    {
        public string name;
        public string actionMap;
        public bool enabled = true;
        Vector2 value;

        public event Action<CallbackContext> started;

        public InputAction(string name, string actionMap)
        {
            this.name = name;
            this.actionMap = actionMap;
        }

        public T ReadValue<T>() where T : struct =>
            !enabled ? default : typeof(T) == typeof(float) ? (T)(object)value.x : (T)(object)value;

        public void Set(Vector2 newValue)
        {
            bool wasDown = value.x != 0 || value.y != 0;
            value = newValue;
            if (enabled && !wasDown && (value.x != 0 || value.y != 0)) started?.Invoke(new CallbackContext());
        }

        /// <summary>A button pressed for one frame.</summary>
        public void Press()
        {
            Set(new Vector2(1, 0));
            Host.released.Add(this);
        }

        public struct CallbackContext
        {
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }

    public class InputActionAsset : ScriptableObject
    {
        public List<InputAction> actions = new();
    }

    /// <summary>Starts on defaultActionMap when enabled.</summary>
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        public string defaultActionMap;

        void OnEnable() => SwitchCurrentActionMap(defaultActionMap);

        /// <summary>Enables the actions of the named map and disables the others.</summary>
        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            foreach (InputAction action in actions.actions) action.enabled = action.actionMap == mapNameOrId;
        }
    }
}

namespace Unity.VisualScripting
{
    public static class UnityObjectUtility
    {
        /// <summary>Tells a destroyed object from a null reference.</summary>
        public static bool IsDestroyed(this UnityEngine.Object target) => !ReferenceEquals(target, null) && target == null;
    }
}
