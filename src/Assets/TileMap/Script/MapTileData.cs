/// <summary>
/// Grid size, tip ID list and stage length for one stage.
/// </summary>
public struct MapTileData
{
    public int Row;             // Row count.
    public int Column;          // Column count.
    public int[] TipData;       // Tip ID list.
    public float MaxMeter;      // Stage length.
}
