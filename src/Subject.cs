/*
 * Base for observable objects. Observers register under an integer index with a delay, and
 * SignalObservers calls them in ascending index order from a coroutine, waiting for each
 * observer's delay after calling it. The observers shown call Subscribe in OnEnable and
 * Unsubscribe in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Subject : MonoBehaviour
{
    private readonly SortedDictionary<int, (IObserver, float)> observers = new SortedDictionary<int, (IObserver, float)>();

    public void Subscribe(int index, IObserver observer, float delay)
    {
        if (!observers.TryAdd(index, (observer, delay)))
        {
            // A taken index moves the observer on to the next free one. With indices 0 and 1
            // taken, subscribing at 0 ends at 2.
            Subscribe(index + 1, observer, delay);
            return;
        }
        Debug.Log($"Added {observer} to {name} at index {index}.");
    }

    public void Unsubscribe(int index, IObserver observer)
    {
        foreach (KeyValuePair<int, (IObserver, float)> subscribed in observers)
        {
            if (subscribed.Value.Item1 == observer)
            {
                index = subscribed.Key; // Subscribe may have moved it on from a taken index.
            }
        }
        if (observers.Remove(index))
        {
            Debug.Log($"Unsubscribed {observer}.");
            return;
        }
        Debug.LogWarning($"{observer} is already unsubscribed.");
    }

    public void SignalObservers()
    {
        StartCoroutine(SignalObserversWithDelay());
    }

    private IEnumerator SignalObserversWithDelay()
    {
        // The loop iterates over a copy of the values, so observers may subscribe or unsubscribe
        // during signalling. Each delay holds back the next observer, so later observers see the
        // state as it is when their turn comes.
        foreach ((IObserver observer, float delay) in new List<(IObserver, float)>(observers.Values))
        {
            observer.OnSignal();
            // Each SignalObservers call runs its own coroutine, so signals sent close together can
            // interleave their observer calls.
            yield return new WaitForSeconds(delay);
        }
    }
}
