/*
 * Represents one patient: its room, infection stage, spread direction and range, the rooms it can
 * reach, and whether it wears a mask, which is shown by swapping between two models. Stage 0 is
 * healthy, stage 1 has caught the infection, and stage 2 spreads it. PatientController places the
 * patient in rooms, sets RoomsInRange on each placement, and calls InfectPatientsInRange and
 * LockMask at night. PlayerController puts masks on and takes them off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The patient in the hospital (e.g., Infected Pig).
/// </summary>
public class Patient : MonoBehaviour, IMaskable, IInfectable
{
    [SerializeField] private Room occupiedRoom;
    /// <summary>
    /// The room with which this patient is associated.
    /// </summary>
    public Room OccupiedRoom
    {
        get
        {
            return occupiedRoom;
        }
        private set
        {
            occupiedRoom = value;
        }
    }

    /// <summary>
    /// SetRoomsInRange replaces this list, rather than updating it, every time the patient is
    /// placed. Highlighter may still hold the previous list.
    /// </summary>
    [SerializeField] private List<Room> roomsInRange;

    public List<Room> RoomsInRange
    {
        get
        {
            return roomsInRange;
        }
        private set
        {
            roomsInRange = value;
        }
    }

    [SerializeField] private bool isMasked;
    /// <summary>
    /// LockMask clears this at nightfall, so a mask worn overnight stays on for good. Nothing sets
    /// it back to true.
    /// </summary>
    [SerializeField] private bool canRemoveMask = true;
    /// <summary>
    /// Whether or not this patient has a mask and, thus, can't infect others.
    /// </summary>
    public bool IsMasked
    {
        get
        {
            return isMasked;
        }
        private set
        {
            isMasked = value;
        }
    }

    public bool CanRemoveMask
    {
        get
        {
            return canRemoveMask;
        }
        private set
        {
            canRemoveMask = value;
        }
    }

    // 0, 1, 2
    [SerializeField] private int infectionStage;
    /// <summary>
    /// The stage of infection this patient exhibits.
    /// </summary>
    public int InfectionStage
    {
        get
        {
            return infectionStage;
        }
        private set
        {
            infectionStage = value;
        }
    }

    /// <summary>
    /// The number of rooms walked in each of the two directions. With range 1, a horizontal patient
    /// reaches at most the rooms directly to its left and right.
    /// </summary>
    [SerializeField] private int range = 1;
    /// <summary>
    /// The range of squares over which this patient can spread their infection.
    /// </summary>
    public int Range
    {
        get
        {
            return range;
        }
        private set
        {
            range = value;
        }
    }

    [SerializeField] private InfectDirection infectDirection;
    /// <summary>
    /// The direction in which this patient can spread their infection.
    /// </summary>
    public InfectDirection InfectDirection
    {
        get
        {
            return infectDirection;
        }
        private set
        {
            infectDirection = value;
        }
    }

    [SerializeField] private GameObject maskedModel;
    [SerializeField] private GameObject unmaskedModel;

    private void Start()
    {
        // Only the masked model is hidden here. The unmasked model keeps whatever active state the
        // prefab gives it.
        maskedModel.SetActive(false);
    }

    /// <summary>
    /// Sets this patient's infection stage.
    /// </summary>
    /// <param name="stage">The new infection stage</param>
    public void SetInfectionStage(int stage)
    {
        infectionStage = stage;
    }

    /// <summary>
    /// Infects all unmasked patients in its range.
    /// </summary>
    public int InfectPatientsInRange()
    {
        // This does not check the patient's own mask or stage. PatientController only calls it for
        // unmasked stage-2 patients.
        int newlyInfectedPatients = 0;
        foreach (Room spot in RoomsInRange)
        {
            Patient patient = spot.Occupant;
            // Only healthy, unmasked occupants are infected, and only up to stage 1. Someone
            // infected tonight cannot spread the infection until they are promoted to stage 2 on a
            // later night.
            if (patient != null && !patient.IsMasked && patient.InfectionStage == 0)
            {
                Debug.Log($"{patient} was infected by {name}!");
                patient.SetInfectionStage(1);
                newlyInfectedPatients++;
            }
        }

        // Only new infections are counted. For example, two healthy unmasked neighbors plus one
        // masked neighbor return 2.
        return newlyInfectedPatients;
    }

    /// <summary>
    /// Applies mask to patient and enables the masked model.
    /// </summary>
    public void ApplyMask()
    {
        unmaskedModel.SetActive(false);

        maskedModel.SetActive(true);

        Debug.Log($"Applied mask to {name}!");
        // This does not touch MaskData. PlayerController.ApplyMaskToPatient pairs it with
        // LoseMask.
        isMasked = true;
    }

    /// <summary>
    /// Removes mask from patient and disables the masked model.
    /// </summary>
    public void RemoveMask()
    {
        maskedModel.SetActive(false);

        unmaskedModel.SetActive(true);

        Debug.Log($"Removed mask from {name}!");
        isMasked = false;
    }

    /// <summary>
    /// Prevents patient from removing mask.
    /// </summary>
    public void LockMask()
    {
        canRemoveMask = false;
    }

    /// <summary>
    /// Tells the patient that they are in a certain room.
    /// </summary>
    /// <param name="room">The room that is occupied by this patient</param>
    public void OccupyRoom(Room room)
    {
        occupiedRoom = room;
    }

    /// <summary>
    /// Removes the patient's room from storage.
    /// </summary>
    public void LeaveRoom()
    {
        // This clears only the patient's side of the link. Callers also call Room.RemovePatient so
        // that the room forgets its occupant.
        if (OccupiedRoom != null)
        {
            occupiedRoom = null;
        }
    }

    public void SetInfectionDirection(InfectDirection direction)
    {
        infectDirection = direction;
    }

    public void SetRoomsInRange(List<Room> rooms)
    {
        roomsInRange = rooms;
    }
}
