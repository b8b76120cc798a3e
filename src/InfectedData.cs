/*
 * Counts fully infected patients, starting from the serialized value, and signals its observers
 * every time the count goes up. Nothing decreases the count.
 */
using UnityEngine;

/// <summary>
/// Object that holds the current number of infected pigs in the hospital and oberservers that listen for
/// signals upon its increment.
/// </summary>
public class InfectedData : Subject
{
    /// <summary>
    /// The current number of infected pigs in the hospital.
    /// </summary>
    public int Infected
    {
        get
        {
            return infected;
        }
        private set
        {
            infected = value;
        }
    }

    [SerializeField] private int infected = 1;

    /// <summary>
    /// Increments the count of number of pigs in the hospital. This then notifies all objects observing
    /// the changes of the new count.
    /// </summary>
    public void IncreaseInfected()
    {
        // PatientController calls this once for each patient that reaches stage 2, and
        // CheckGameState compares the total against half the patient count.
        infected++;
        SignalObservers();
    }
}
