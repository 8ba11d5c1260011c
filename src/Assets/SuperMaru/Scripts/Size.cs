//タイルなどの縦横サイズ
public struct Size
{
    public int X;               // Width.
    public int Y;               // Height.

    /// <summary>
    /// default(Size) leaves X and Y at zero; this sets both.
    /// </summary>
    public Size(int x, int y)
    {
        X = x;
        Y = y;
    }
}
