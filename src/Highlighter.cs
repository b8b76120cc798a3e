/*
 * Swaps room renderers between a single highlight material and a single normal material. It also
 * highlights or clears the set of rooms a patient can infect.
 */
using System.Collections.Generic;
using UnityEngine;

public class Highlighter : MonoBehaviour
{
    [SerializeField] private Material highlight;
    [SerializeField] private Material normalMat;
    [SerializeField] private HospitalData hospData;

    [SerializeField] private List<Room> roomsToHighlight = new List<Room>();

    public void AddMaterial(GameObject room)
    {
        Renderer rend = room.GetComponent<Renderer>();
        if (rend == null)
        {
            Debug.Log("That shouldn't have happened.");
        }

        List<Material> materials = new List<Material>();
        materials.Add(highlight);
        // SetMaterials replaces every material slot with this one-item list, so the renderer's
        // other materials are dropped. RemoveMaterial then sets normalMat rather than restoring
        // them.
        rend.SetMaterials(materials);
    }

    public void RemoveMaterial(GameObject room)
    {
        Renderer rend = room.GetComponent<Renderer>();
        if (rend == null)
        {
            Debug.Log("That shouldn't have happened.");
        }

        List<Material> materials = new List<Material>();
        materials.Add(normalMat);
        rend.SetMaterials(materials);
    }

    public void InfectionHighlight(Room currentRoom)
    {
        // This keeps a reference to the patient's list itself. RemoveInfectionHighlight therefore
        // clears exactly these rooms, even after the patient has been given a new list.
        roomsToHighlight = currentRoom.Occupant.RoomsInRange;

        foreach (Room room in roomsToHighlight)
        {
            AddMaterial(room.gameObject);
        }
    }

    public void RemoveInfectionHighlight()
    {
        foreach (Room room in roomsToHighlight)
        {
            Debug.Log($"Removing material from {room}");
            RemoveMaterial(room.gameObject);
        }
    }
}
