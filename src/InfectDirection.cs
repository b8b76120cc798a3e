/// <summary>
/// The direction in which a patient spreads their infection.
/// </summary>
public enum InfectDirection
{
    Horizontally,
    Vertically,
    DiagonallyRight,
    DiagonallyLeft
}
