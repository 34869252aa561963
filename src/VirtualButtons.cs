/// <summary>
/// The on-screen touch buttons.
/// </summary>
public enum VirtualButtons
{
    FIRE,
    SODA,
    GUM,
    JUMP,
    LEFT,
    RIGHT
}
