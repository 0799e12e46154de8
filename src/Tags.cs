/// <summary>
/// Collects tag names as string constants so that tag comparisons elsewhere use one spelling for
/// each, from blockers and containers to pusher boxes.
/// </summary>
public class Tags {

    public const string blocker = "Blocker";
    public const string player = "Player";
    public const string container = "Container";
    public const string finish = "Finish";
    public const string mainCamera = "MainCamera";
    public const string objectPool = "ObjectPool";
    public const string winScreen = "WinScreen";
    public const string placeHolder = "PlaceHolder";
    public const string linkedMover = "LinkedMover";
    public const string toggleBlocker = "ToggleBlocker";
    public const string fourMover = "FourMover";
    public const string pusherBox = "PusherBox";
}
