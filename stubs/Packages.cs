// Stand-ins for the packages the game uses beside the engine, which can't be had here: Unity UI,
// TextMeshPro, the Input System, and the asset store's Outline effect and EasyButtons. Only the
// members that the game, the example and the tests call; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount;
    }

    public class Slider : Behaviour
    {
        float _value;
        /// <summary>Clamped to 0..1, as Unity's slider is.</summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text;
        public void SetText(string value) => text = value;
    }

    /// <summary>Text in the world, such as the counter over an artefact.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>Text on the screen's canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        static readonly List<InputAction> enabledActions = new();
        static readonly HashSet<string> boundPaths = new();
        readonly string path;

        public InputAction(string name = null, string binding = null)
        {
            path = binding;
            boundPaths.Add(binding);
        }

        public event Action<CallbackContext> performed;

        public void Enable()
        {
            if (!enabledActions.Contains(this)) enabledActions.Add(this);
        }

        public void Disable() => enabledActions.Remove(this);

        /// <summary>
        /// Stands in for the keyboard: performs every enabled action bound to the key, over a copy of
        /// the list, so that an action enabled by this same press does not fire on it. False when no
        /// action is bound to that key.
        /// </summary>
        public static bool Press(string keyPath)
        {
            foreach (var action in enabledActions.ToList().Where(a => a.path == keyPath)) action.performed?.Invoke(new CallbackContext());
            return boundPaths.Contains(keyPath);
        }

        public struct CallbackContext { }
    }
}

/// <summary>The Outline effect from the asset store: an outline drawn around an object's mesh.</summary>
public class Outline : Behaviour
{
    public Color OutlineColor;
    public float OutlineWidth;

    /// <summary>Would push the colour and width to the outline's materials; draws nothing here.</summary>
    public void UpdateMaterialProperties() { }
}

namespace EasyButtons
{
    /// <summary>Shows a method as a button in the inspector; the click is a SendMessage of its name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute { }
}
