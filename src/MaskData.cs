/*
 * Tracks how many masks the player holds and signals observers on every gain or loss.
 */
using UnityEngine;

/// <summary>
/// Object that holds the current number of masks the player has and oberservers that listen for
/// signals upon its change.
/// </summary>
public class MaskData : Subject
{
    /// <summary>
    /// The current number of masks in the inventory.
    /// </summary>
    public int Masks
    {
        get
        {
            return masks;
        }
        private set
        {
            masks = value;
        }
    }

    /// <summary>
    /// Increments the count of number of masks in the inventory. This then notifies all
    /// objects observing the changes of the new count.
    /// </summary>
    public void GainMask()
    {
        masks++;
        SignalObservers();
    }

    /// <summary>
    /// Decrements the count of number of masks in the inventory. This then notifies all
    /// objects observing the changes of the new count.
    /// </summary>
    public void LoseMask()
    {
        // This method sets no lower bound. GridInput only calls ApplyMaskToPatient while Masks is
        // above zero.
        masks--;
        SignalObservers();
    }

    /// <summary>
    /// The player starts with one mask. PlayerController adds one each new day and returns one
    /// whenever a mask is removed.
    /// </summary>
    [SerializeField] private int masks = 1;
}
