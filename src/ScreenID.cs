/// <summary>
/// Identifies game screens; NONE is 0, the default value, and NUM equals 8, the count of entries
/// before it.
/// </summary>
public enum ScreenID
{
    NONE,
    START_SCREEN,
    GAMEPLAY_SCREEN,
    SHOP_SCREEN,
    CHALLENGES_SCREEN,
    ENDLESS_CUP_SELECTION_SCREEN,
    CHALLENGES_MAP_SCREEN,
    XP_REWARD_SCREEN,
    NUM
}
