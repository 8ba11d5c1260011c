/// <summary>
/// NONE at -1 leaves the real sound tags starting at 0.
/// </summary>
public enum SE_TAG
{
    NONE = -1,
    Button,         // Button click.
    Jump,           // Jump.
    GameOver,       // Game over.
    GameClear,      // Game clear.
}
