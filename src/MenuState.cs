/// <summary>
/// The screen the menu is on, which decides what the pad keys do there.
/// </summary>
public enum MenuState
{
    MAIN,
    PLAY,
    OPTIONS,
    OPTIONS_CONTROL,
    OPTIONS_CREDIT,
    QUATTS,
    SHOP,
    STEAMHIGHSCORE,
    QUIT,
    RETRO,
    FREEMIUM,
    LEVEL_START,
    LEVEL_COMPLETE,
    GAME,
    GAME_PAUSE,
    GAME_PAUSE_CONTROLS,
    GAME_OVER,
    CHOSING_CONTROLLER
}
