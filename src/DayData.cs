/*
 * Holds the day number and whether the player may end the day. Only the CanGoToNextDay setter
 * signals observers.
 */
using UnityEngine;

public class DayData : Subject
{
    [SerializeField] private int day = 1;
    public int Day
    {
        get
        {
            return day;
        }
        private set
        {
            day = value;
        }
    }

    [SerializeField] private bool canGoToNextDay = true;
    public bool CanGoToNextDay
    {
        get
        {
            return canGoToNextDay;
        }
        set
        {
            canGoToNextDay = value;
            SignalObservers();
        }
    }

    public void GoToNextDay()
    {
        // The day is increased first, so observers signalled by the setter below already see the
        // new number.
        day++;
        CanGoToNextDay = false;
    }

    public bool StartNewDay()
    {
        // The assignment always evaluates to true, and the setter signals observers.
        return CanGoToNextDay = true;
    }
}
