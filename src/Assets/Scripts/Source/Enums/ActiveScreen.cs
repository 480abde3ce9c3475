/// <summary>
/// Screens the game can show; Menu is 0 and so the default value.
/// </summary>
public enum ActiveScreen {
    Menu,
    Upgrades,
    Options,
    Game,
    Death,
    Goals
}
