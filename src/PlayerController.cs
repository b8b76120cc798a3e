/*
 * Turns player actions into data changes. Each signal from its subject ends the day by advancing
 * DayData and granting a mask. Mask actions on patients move one mask between the patient and
 * MaskData.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour, IObserver
{
    [SerializeField] private int index;
    public int Index {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    [SerializeField] private Subject subject;
    public Subject Subject
    {
        get
        {
            return subject;
        }
        set
        {
            subject = value;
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

    [SerializeField] private DayData dayData;
    [SerializeField] private MaskData maskData;

    public void GoToNextDay()
    {
        // Advancing the day also sets CanGoToNextDay to false, which signals DayData's observers.
        dayData.GoToNextDay();
        maskData.GainMask();
    }

    public void ApplyMaskToPatient(Patient patient)
    {
        patient.ApplyMask();
        maskData.LoseMask();
    }

    public void RemoveMaskFromPatient(Patient patient)
    {
        patient.RemoveMask();
        // Taking off a mask returns it to the stock, so applying a mask and then removing it
        // leaves the count unchanged.
        maskData.GainMask();
    }

    public void OnSignal()
    {
        GoToNextDay();
    }

    public void OnEnable()
    {
        // If the index is taken, Subject.Subscribe moves the observer to the next free index, and
        // Unsubscribe finds the observer wherever it ended up.
        subject.Subscribe(Index, this, delay);
    }

    public void OnDisable()
    {
        subject.Unsubscribe(Index, this);
    }
}
