/// <summary>
/// The game's physics layers, by the numbers set in the project's tag manager.
/// </summary>
public enum Layers
{
    Avatar = 6
}
