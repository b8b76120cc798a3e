/// <summary>
/// An object that a <c>Subject</c> signals.
/// </summary>
public interface IObserver
{
    /// <summary>
    /// Implementations may unsubscribe inside OnSignal, as the test Recorder does.
    /// </summary>
    void OnSignal();
}
