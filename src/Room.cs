/*
 * One cell of the hospital grid. It holds at most one patient, knows its grid coordinates, and
 * stores links to its neighboring rooms by direction. HospitalData fills in those links, and
 * GetNeighbor and GetRoomsInDirection walk them to find the rooms a patient can infect.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour, IPatientHolder
{
    [SerializeField] private Patient occupant;
    public Patient Occupant {
        get
        {
            return occupant;
        }
        private set
        {
            occupant = value;
        }
    }

    /// <summary>
    /// The keys are direction offsets as HospitalData stores them, with y negated relative to grid
    /// rows.
    /// </summary>
    [SerializeField] private Dictionary<Vector2Int, Room> neighbors = new Dictionary<Vector2Int, Room>();
    [SerializeField] private Vector2Int coordinates;
    public Vector2Int Coordinates
    {
        get
        {
            return coordinates;
        }
        set
        {
            coordinates = value;
        }
    }
    [SerializeField] private int neighborCount;

    [SerializeField] private Transform patientLocation;

    public void AddPatient(Patient patient)
    {
        if (occupant == null)
        {
            occupant = patient;
            patient.transform.SetParent(transform);
            // The patient becomes a child of this room and is placed at patientLocation's local
            // position. That is its spot in the room when patientLocation is a direct child of the
            // room.
            patient.transform.SetLocalPositionAndRotation(patientLocation.localPosition, Quaternion.identity);
        }
        else
        {
            // An occupied room keeps its current patient, and the new patient is neither placed
            // nor reparented.
            Debug.LogError("Room already has a patient!");
        }
    }

    public Patient RemovePatient()
    {
        Patient patient = occupant;
        // This clears only the room's side. The patient keeps its parent transform and
        // OccupiedRoom until the caller updates them.
        occupant = null;
        return patient;
    }

    public void SetRoomCoordinates(int x, int y)
    {
        coordinates.x = x;
        coordinates.y = y;
    }

    public void AddNeighbor(Vector2Int direction, Room room)
    {
        // TryAdd rejects a second room for the same direction, so neighborCount counts each
        // direction only once.
        if (!neighbors.TryAdd(direction, room))
        {
            Debug.LogError("There is already a room in that position!");
        }
        else
        {
            neighborCount++;
        }
    }

    /// <summary>
    /// Gets a neighboring room, if any, in the direction specified.
    /// </summary>
    /// <param name="direction">The direction in relation to this room from which to find the neighbor</param>
    /// <returns>The neighboring room</returns>
    public Room GetNeighbor(Vector2Int direction)
    {
        // Negating y undoes how HospitalData stored the neighbor, so the result is the room at (x
        // + direction.x, y + direction.y). For example, from (2, 1), direction (0, 1) gives the
        // room at (2, 2).
        var directionCorrection = new Vector2Int(direction.x, -direction.y);
        if (!neighbors.TryGetValue(directionCorrection, out Room roomResult))
        {
            return null;
        }

        return roomResult;
    }

    public List<Room> GetRoomsInDirection(Vector2Int direction, int distance)
    {
        List<Room> roomsInDirection = new List<Room>();
        Room currentRoom = this;

        // The walk stops early at the grid edge or a missing room. For example, distance 2 to the
        // right from (0, 0) gives (1, 0) and (2, 0) when both exist, but only (1, 0) on a
        // two-column grid.
        for (int i = 0; i < distance; i++)
        {
            Room neighbor = currentRoom.GetNeighbor(direction);
            
            if (neighbor == null)
            {
                break;
            }
        

            roomsInDirection.Add(neighbor);
            currentRoom = neighbor;
        }

        return roomsInDirection;
    }
}
