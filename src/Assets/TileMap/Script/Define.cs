public class Define
{
    // Map tip IDs with a meaning of their own.
    public enum MAPTIP
    {
        /// <summary>
        /// This id lies below 9994 to 9999, the ids of the exception tips and the sentinel.
        /// </summary>
        SP = 9986,      // Special tip.
    }
}
