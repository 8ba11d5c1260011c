//シーン番号
public static class StageMenuScene
{
    public const int MENU = 0;      // Title.
    public const int GAME = 1;      // Game.
}
