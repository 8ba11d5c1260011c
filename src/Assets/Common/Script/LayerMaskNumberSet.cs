/// <summary>
/// These are layer numbers, not masks; callers build masks as 1 &lt;&lt; n.
/// </summary>
public struct LayerMaskNumberSet
{
    public int Player;          // Player layer number.
    public int Stage;           // Stage layer number.
    public int Enemy;           // Enemy layer number.
}
