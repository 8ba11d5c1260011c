// Stand-in for the WebMediator plug-in (a web view over the game). Nothing in the project opens it, so it is
// never visible.
public static class WebMediator
{
    static bool visible;
    public static bool IsVisible() { return visible; }
}
