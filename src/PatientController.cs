/*
 * Runs the patients through the night cycle. Start spawns the patients and places them in random
 * empty rooms of the HospitalData grid, which that component's Awake has already built. Each
 * signal from the subject is one night: worn masks are locked, unmasked stage-2 patients spread
 * the infection, and patients infected the night before reach stage 2. The win and lose rules are
 * then checked and, if the game goes on, everyone moves to new rooms and DayData starts a new day.
 * The order of the patients array decides which patients start infected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(HospitalData))]
public class PatientController : MonoBehaviour, IObserver
{
    [SerializeField] private Subject subject;
    public Subject Subject
    {
        get
        {
            return subject;
        }
        private set
        {
            subject = value;
        }
    }

    [SerializeField] private int observerIndex;
    public int Index
    {
        get
        {
            return observerIndex;
        }
        private set
        {
            observerIndex = value;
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

    [Header("Patient Settings")]
    [Tooltip("The patient prefab that is spawned in the hospital rooms grid.")]
    [SerializeField] private GameObject patientPrefab;
    [Tooltip("How many patients are in the hospital.")]
    [SerializeField] private int patientsToSpawn = 3;
    [Tooltip("How many patients are initially infected.")]
    [SerializeField] private int patientsInfectedAtStart;

    [Header("Game State Settings")]
    [SerializeField] private GameStateHandler handler;
    [SerializeField] private DayData dayData;
    [SerializeField] private InfectedData infectedData;
    private HospitalData data;

    private Patient[] patients;

    private Queue<Patient> patientsToBePlaced;

    [SerializeField] private int uninfectedPatients = 0;

    private void Start()
    {
        // RequireComponent keeps a HospitalData on this object, and its Awake has filled Rooms
        // before this Start runs.
        data = GetComponent<HospitalData>();

        patients = new Patient[patientsToSpawn];
        patientsToBePlaced = new Queue<Patient>();

        // Spawning must come first, because RepositionPatients walks the whole patients array and
        // expects every slot to hold a patient.
        SpawnPatients();
        RepositionPatients();
    }

    public void OnEnable()
    {
        Subject.Subscribe(Index, this, Delay);
    }

    public void OnDisable()
    {
        Subject.Unsubscribe(Index, this);
    }

    public void OnSignal()
    {
        // Infection runs before the game-state check, so the win and lose rules see tonight's
        // results and the refreshed uninfectedPatients count.
        CheckForInfections();
        CheckGameState();

        if (handler.GameState == GameState.Ongoing)
        {
            RepositionPatients();
            // This sets CanGoToNextDay back to true, which signals DayData's observers so the
            // end-day button can be used again.
            dayData.StartNewDay();
        }
    }

    /// <summary>
    /// Spawns the patients with a random infection direction and infects the first <c>patientsInfectedAtStart</c> of them.
    /// </summary>
    private void SpawnPatients()
    {
        Array values = Enum.GetValues(typeof(InfectDirection));
        int infectedPatients = patientsInfectedAtStart;
        for (int i = 0; i < patientsToSpawn; i++)
        {
            Patient patient = Instantiate(patientPrefab).GetComponent<Patient>();
            patients[i] = patient;

            // Each patient gets its own random direction. The int overload of Random.Range
            // excludes its upper bound, so exactly the valid indices of the enum values can be
            // chosen.
            InfectDirection infectDirection = (InfectDirection)values.GetValue(UnityEngine.Random.Range(0, values.Length));
            patient.SetInfectionDirection(infectDirection);

            // The first patientsInfectedAtStart patients start at stage 2. With 3 to spawn and 1
            // infected at start, patient 0 is infected and the other two are healthy.
            if (infectedPatients > 0) {
                patient.SetInfectionStage(2);
                infectedPatients--;
                infectedData.IncreaseInfected();
            }
        }
    }

    /// <summary>
    /// Finds a random, open room for each patient and puts them in that room.
    /// </summary>
    public void RepositionPatients()
    {
        foreach (Patient patient in patients)
        {
            // Every patient is taken out of its room first, so no old room blocks a placement
            // below.
            if (patient.OccupiedRoom != null)
            {
                patient.OccupiedRoom.RemovePatient();
                patient.LeaveRoom();
            }
            patientsToBePlaced.Enqueue(patient);
        }

        // Random rooms are sampled until every queued patient finds an empty one, so the loop only
        // ends if there are at least as many rooms as patients. A patient may land in the room it
        // just left.
        while (patientsToBePlaced.Count > 0)
        {
            int randRow = UnityEngine.Random.Range(0, data.Rows);
            int randCol = UnityEngine.Random.Range(0, data.Columns);
            Room room = data.Rooms[randCol, randRow];

            if (room != null && room.Occupant == null)
            {
                Patient patient = patientsToBePlaced.Dequeue();
                room.AddPatient(patient);
                patient.OccupyRoom(room);

                List<Room> roomsInRange = new List<Room>();
                int range = patient.Range;
                // The range covers two opposite directions. For example, a horizontal patient with
                // range 1 at (2, 1) reaches (1, 1) and (3, 1) if those rooms exist. An enum value
                // without a case leaves the list empty.
                switch (patient.InfectDirection)
                {
                    case InfectDirection.Horizontally:
                        roomsInRange.AddRange(room.GetRoomsInDirection(Vector2Int.left, range));
                        roomsInRange.AddRange(room.GetRoomsInDirection(Vector2Int.right, range));
                        break;
                    case InfectDirection.Vertically:
                        roomsInRange.AddRange(room.GetRoomsInDirection(Vector2Int.up, range));
                        roomsInRange.AddRange(room.GetRoomsInDirection(Vector2Int.down, range));
                        break;
                    case InfectDirection.DiagonallyRight:
                        roomsInRange.AddRange(room.GetRoomsInDirection(new Vector2Int(1,1), range));
                        roomsInRange.AddRange(room.GetRoomsInDirection(new Vector2Int(-1, -1), range));
                        break;
                    case InfectDirection.DiagonallyLeft:
                        roomsInRange.AddRange(room.GetRoomsInDirection(new Vector2Int(-1,1), range));
                        roomsInRange.AddRange(room.GetRoomsInDirection(new Vector2Int(1,-1), range));
                        break;
                }
                patient.SetRoomsInRange(roomsInRange);
            }
        }
    }

    /// <summary>
    /// Checks if the patients are going to infect each other.
    /// </summary>
    private void CheckForInfections()
    {
        int newlyInfectedPatients = 0;
        uninfectedPatients = 0;
        // The list is taken before anyone spreads the infection. Patients infected during this
        // loop therefore stay at stage 1 until the next night instead of being promoted at once.
        List<Patient> infectedBeforeTonight = new List<Patient>(Array.FindAll(patients, patient => patient.InfectionStage == 1));
        foreach (Patient patient in patients)
        {
            // Any mask on at nightfall is locked, so the player can only take off masks put on
            // during the current day.
            if (patient.IsMasked && patient.CanRemoveMask)
            {
                Debug.Log($"Locking mask on {patient}!");
                patient.LockMask();
            }

            // A masked stage-2 patient matches no branch: it neither spreads the infection nor
            // counts as uninfected.
            if (patient.InfectionStage == 2 && !patient.IsMasked)
            {
                newlyInfectedPatients += patient.InfectPatientsInRange();
            }
            else if (infectedBeforeTonight.Contains(patient)) // Patient becomes fully infected the night after catching it.
            {
                patient.SetInfectionStage(2);
                AudioController.Instance.PlaySoundEffect("Infected");
                infectedData.IncreaseInfected();
            }
            else if (patient.InfectionStage < 2) // Uninfected at nightfall.
            {
                // A patient infected earlier in this same loop is still below stage 2 when the
                // loop reaches it, so it is counted here too.
                uninfectedPatients++;
            }
        }
        Debug.Log($"{newlyInfectedPatients} were infected last night!");
    }

    /// <summary>
    /// Checks the game state to see if it should be won/lost.
    /// </summary>
    private void CheckGameState()
    {
        // Lose condition - more than half of the patients are infected.
        Debug.Log($"Patients fully infected: {infectedData.Infected}");
        // This uses integer division: with 3 patients the limit is 1, so 2 fully infected patients
        // lose the game. Returning early stops a lost night from also being checked for a win.
        if (infectedData.Infected > patients.Length / 2)
        {
            handler.SetGameState(GameState.Lost);
            return;
        }

        // Win condition - the infected patients are masked
        int maskedInfectedPatients = 0;
        int maskedUninfectedPatients = 0;
        foreach (Patient patient in patients)
        {
            if (patient.InfectionStage > 0 && patient.IsMasked)
            {
                maskedInfectedPatients++;
            }

            if (patient.InfectionStage == 0 && patient.IsMasked)
            {
                maskedUninfectedPatients++;
            }
        }

        // Either equality wins. In the first, every fully infected patient counted by InfectedData
        // wears a mask. In the second, the number of patients below stage 2 at nightfall equals
        // the number of masked patients with any infection.
        if (infectedData.Infected == maskedInfectedPatients || uninfectedPatients == maskedInfectedPatients)
        {
            handler.SetGameState(GameState.Won);
            return;
        }
    }
}
