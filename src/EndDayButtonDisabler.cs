/*
 * Enables or disables a button component to match DayData.CanGoToNextDay each time its subscribed
 * Subject signals. It subscribes on enable and unsubscribes on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndDayButtonDisabler : MonoBehaviour, IObserver
{
    [SerializeField] private Subject subject;
    public Subject Subject
    {
        get
        {
            return subject;
        }
        private set
        {
            subject = value;
        }
    }

    [SerializeField] private int observerIndex;
    public int Index
    {
        get
        {
            return observerIndex;
        }
        private set
        {
            observerIndex = value;
        }
    }
    [SerializeField] private float delay;
    public float Delay
    {
        get
        {
            return delay;
        }
        set
        {
            delay = value;
        }
    }

    [SerializeField] private Button button;
    [SerializeField] private DayData data;

    public void OnSignal()
    {
        // Only the Button component is toggled, not its GameObject, so the button stops responding
        // to clicks while the day cannot end.
        button.enabled = data.CanGoToNextDay;
    }

    public void OnEnable()
    {
        subject.Subscribe(Index, this, Delay);
    }

    public void OnDisable()
    {
        subject.Unsubscribe(Index, this);
    }
}
