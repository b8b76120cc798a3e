/// <summary>
/// Something that can catch and spread the infection.
/// </summary>
public interface IInfectable
{
    /// <summary>
    /// Stage 2 is full infection; stage 1 reaches 2 after a night.
    /// </summary>
    void SetInfectionStage(int stage);

    int InfectPatientsInRange();
}
