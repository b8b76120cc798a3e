/// <summary>
/// Something that can wear a mask.
/// </summary>
public interface IMaskable
{
    /// <summary>
    /// A click masks a pig; a second click unmasks it, returning the mask.
    /// </summary>
    void ApplyMask();

    void RemoveMask();
}
