/// <summary>
/// Four axis directions for a tween; Left is 0 and the default value.
/// </summary>
public enum TweenDirection {
    Left, Right, Up, Down
}
