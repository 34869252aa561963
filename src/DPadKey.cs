/// <summary>
/// The game's pad actions; KEY_MAX stands for no action.
/// </summary>
public enum DPadKey
{
    KEY_BUBBLE,
    KEY_FIRE,
    KEY_JUMP,
    KEY_LEFT,
    KEY_RIGHT,
    KEY_SODA,
    KEY_LOOKDOWN,
    KEY_LOOKUP,
    KEY_PAUSE,
    KEY_ESCAPE,
    KEY_MAX
}
