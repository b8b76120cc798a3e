/*
 * Reads the mouse and keyboard for the hospital grid. GetSelectedMapPosition raycasts from the
 * cursor to find the hovered room and stores that room's occupant in selectedPatient. On a left
 * click, Update uses that patient to put on or take off a mask through PlayerController, and
 * Escape raises onExit. The selection is only refreshed when another script calls
 * GetSelectedMapPosition, and only while the game state is Ongoing.
 */
using System;
using UnityEngine;

public class GridInput : MonoBehaviour
{
    [SerializeField] private Camera sceneCamera;

    public event Action onExit;

    private Vector3 lastPos;
    [SerializeField] private LayerMask placementLayerMask;

    [SerializeField] private Patient selectedPatient;
    [SerializeField] private PlayerController controller;
    [SerializeField] private MaskData maskData;
    [SerializeField] private GameStateHandler handler;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (selectedPatient != null)
            {
                // The order of the branches decides the action. For example, a masked patient with
                // a locked mask reaches the last branch when 2 masks are left, but the same
                // patient with 0 masks logs the no-masks message instead.
                if (selectedPatient.IsMasked && selectedPatient.CanRemoveMask)
                {
                    controller.RemoveMaskFromPatient(selectedPatient);
                }
                else if (maskData.Masks > 0 && !selectedPatient.IsMasked)
                {
                    controller.ApplyMaskToPatient(selectedPatient);
                }
                else if (maskData.Masks == 0)
                {
                    Debug.Log("You have no masks left to give!");
                }
                else if (!selectedPatient.CanRemoveMask)
                {
                    Debug.Log("You cannot remove this patient's mask!");
                }
            }

        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The null-conditional call skips the invoke when nothing has subscribed.
            onExit?.Invoke();
        }
    }

    /// <summary>
    /// Get's the grid tile with which the mouse has intersected, if any.
    /// </summary>
    public GameObject GetSelectedMapPosition()
    {
        // Outside the Ongoing state this returns null and leaves selectedPatient unchanged.
        if (handler.GameState == GameState.Ongoing)
        {
            Vector3 mousePos = Input.mousePosition;

            mousePos.z = sceneCamera.nearClipPlane;

            // Only colliders on placementLayerMask within 100 units count, and lastPos records the
            // point of the last hit.
            if (Physics.Raycast(sceneCamera.ScreenPointToRay(mousePos), out RaycastHit hit, 100f, placementLayerMask))
            {
                lastPos = hit.point;
            }

            // If the raycast missed, hit keeps its default value with a null collider, and the
            // selection is cleared.
            if (hit.collider != null)
            {
                // Get the occupant of the selected room, so the player can interact with it
                Room selectedRoom;
                // An object hit without a Room component is still returned, but selectedPatient
                // stays unchanged.
                if (hit.collider.TryGetComponent<Room>(out selectedRoom))
                {
                    if (selectedRoom.Occupant != null)
                    {
                        selectedPatient = selectedRoom.Occupant;
                    }
                    else
                    {
                        selectedPatient = null;
                    }
                }

                return hit.collider.gameObject;
            }
            else
            {
                selectedPatient = null;
            }
            return null;
        }
        return null;
    }
}
