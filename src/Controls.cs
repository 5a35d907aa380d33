using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the Input System generates them: Interact on E, ExitWrap on Q.
/// </summary>
public class Controls
{
    public readonly GameplayActions gameplay = new();

    public class GameplayActions
    {
        public readonly InputAction Interact = new("Interact", binding: "<Keyboard>/e");
        public readonly InputAction ExitWrap = new("ExitWrap", binding: "<Keyboard>/q");
    }

    public void Enable()
    {
        gameplay.Interact.Enable();
        gameplay.ExitWrap.Enable();
    }

    public void Disable()
    {
        gameplay.Interact.Disable();
        gameplay.ExitWrap.Disable();
    }
}
