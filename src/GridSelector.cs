/*
 * Each frame, asks GridInput for the hovered room and moves the highlight material from the
 * previous room to the new one. While the cursor stays on an occupied room, it highlights the
 * rooms that room's occupant can reach, once.
 */
using UnityEngine;

public class GridSelector : MonoBehaviour
{
    [SerializeField] private GridInput inputManager;

    [SerializeField] public GameObject currentRoom;
    private bool currentRoomInfected = false;

    private Highlighter highlight;

    private void Start()
    {
        highlight = GetComponent<Highlighter>();
    }

    private void Update()
    {
        var selectedRoom = inputManager.GetSelectedMapPosition();

        // When this is the same object as last frame, the second frame on a room is the first that
        // can show the infection range. currentRoomInfected stops that highlight from being
        // re-applied every frame.
        if (selectedRoom == currentRoom)
        {
            if (currentRoom == null)
            {
                return;
            }

            Room r = currentRoom.GetComponent<Room>();
            if (r.Occupant != null && !currentRoomInfected)
            {
                highlight.InfectionHighlight(r);
                currentRoomInfected = true;
            }

            return;
        }
        else if (currentRoomInfected)
        {
            // Range highlights are cleared before the old room is reset below, so the old room
            // ends up with the normal material even if it was inside the range.
            highlight.RemoveInfectionHighlight();
            currentRoomInfected = false;
        }

        if (currentRoom != null)
        {
            highlight.RemoveMaterial(currentRoom);
        }

        if (selectedRoom != null)
        {
            highlight.AddMaterial(selectedRoom);
        }

        currentRoom = selectedRoom;
    }
}
