public enum BGM_TAG
{
    /// <summary>
    /// NONE sits at -1 so BGM takes 0 as the first real tag.
    /// </summary>
    NONE = -1,
    BGM,            // Main BGM.
}
