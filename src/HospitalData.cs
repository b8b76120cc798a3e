/*
 * Builds the room grid once, in Awake. The direct children of this transform are read in order as
 * row-major cells, and each one's Room gets its coordinates and a slot in Rooms. Every room is
 * then linked to each existing room among its eight surrounding cells. Rows and Columns read the
 * serialized dimensions, and Rooms is not rebuilt if they change later.
 */
using UnityEngine;

public class HospitalData: MonoBehaviour
{
    [Header("Hospital Settings")]
    [Tooltip("The 2D dimensions of the hospital in rooms.")]
    [SerializeField] Vector2Int dimensions = new Vector2Int(5, 5);
    private static readonly Vector2Int[] ROOM_NEIGHBOR_DIRECTIONS =
        {
            Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right, // Orthogonal neighbors
            new Vector2Int(-1, 1), new Vector2Int(-1, -1), new Vector2Int(1, 1), new Vector2Int(1, -1) // Diagonal neighbors     
        };

    [SerializeField] private int roomsFound = 0;

    public Room[,] Rooms { get; private set; }
    public int Rows
    {
        get => dimensions.x;
        set => dimensions.x = value;
    }
    public int Columns
    {
        get => dimensions.y;
        set => dimensions.y = value;
    }

    private void Awake()
    {
        InitializeHospital();
    }

    private void InitializeHospital()
    {
        // The array is indexed as Rooms[column, row], which matches Rooms[j, i] below and
        // Rooms[randCol, randRow] in PatientController.
        Rooms = new Room[Columns, Rows];

        int index = 0;
        foreach (Transform child in transform)
        {
            // The order is row-major: with 5 columns, child 7 gives row 1 and column 2, so its
            // room gets coordinates (2, 1). Children beyond Rows times Columns are skipped.
            int i = index / Columns;
            int j = index % Columns;

            if (i < Rows && j < Columns)
            {
                Room room = child.GetComponentInChildren<Room>();
                roomsFound++;
                room.SetRoomCoordinates(j, i);
                Rooms[j, i] = room;
            }

            index++;
        }

        foreach (Room room in Rooms)
        {
            if (room == null)
            {
                continue;
            }
            foreach (Vector2Int neighborDirection in ROOM_NEIGHBOR_DIRECTIONS)
            {
                // The y offset is subtracted, so the neighbor stored under (0, 1) sits at row y -
                // 1. Room.GetNeighbor flips y back to compensate.
                int neighborY = room.Coordinates.y - neighborDirection.y;
                int neighborX = room.Coordinates.x + neighborDirection.x;
                if (neighborY < Rows && neighborY >= 0 &&
                    neighborX < Columns && neighborX >= 0)
                {
                    Room neighbor = Rooms[neighborX, neighborY];
                    if (neighbor != null)
                    {
                        room.AddNeighbor(neighborDirection, neighbor);
                    }
                }
            }
        }
    }
}
