/// <summary>
/// A place that can hold a patient.
/// </summary>
public interface IPatientHolder
{
    /// <summary>
    /// A Room keeps its first patient; adding another leaves Occupant unchanged.
    /// </summary>
    void AddPatient(Patient patient);

    Patient RemovePatient();
}
