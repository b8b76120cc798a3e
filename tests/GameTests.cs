/*
 * Each test plays a round of the Hospital scene: the constructor starts the host and presses Play,
 * then the test drives the game with typed commands such as hover, click, esc and press, or with
 * direct calls on components. Console output is captured so tests can check logged sounds and
 * messages. Layout first puts the pigs into chosen rooms with empty ranges, so an outcome depends
 * only on the rooms and ranges the test sets. Static helpers look components up in the scene and
 * take the first one found.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The jobs of a round, each played through the host's Hospital scene and typed commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written to the console, such as the "♪ Win" sound log and the no-masks
    /// message.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Redirected before the round starts, so output from setup is captured too.
        System.Console.SetOut(output);
        Host.Start();
        Host.Run("press Play");
    }

    private static T Find<T>()
    {
        // Takes index 0 of whatever is found, so the tests assume one of each component they look
        // up; with none found, the indexing throws.
        return Object.FindObjectsOfType<T>()[0];
    }

    private static Room RoomAt(int column, int row)
    {
        // Rooms is indexed column first, then row, matching Coordinates x and y.
        return Find<HospitalData>().Rooms[column, row];
    }

    private static bool Highlighted(Room room)
    {
        // A room counts as highlighted only while its renderer's shared material is named
        // Highlight.
        return room.GetComponent<Renderer>().sharedMaterial.name == "Highlight";
    }

    /// <summary>
    /// Tests index this array: 0 plays at round start, 1 plays after esc, and 2 carries sound
    /// effects.
    /// </summary>
    private static AudioSource[] Sources => Object.FindObjectsOfType<AudioSource>();

    private static void Click(Patient pig)
    {
        // The click goes after a hover on the pig's room coordinates, so it lands on that pig.
        Host.Run($"hover {pig.OccupiedRoom.Coordinates.x} {pig.OccupiedRoom.Coordinates.y}");
        Host.Run("click");
    }

    /// <summary>
    /// Moves the pigs, the infected one first, into the rooms given, with no room in their range.
    /// </summary>
    private static Patient[] Layout(params (int column, int row)[] rooms)
    {
        // Sorting by stage, highest first, puts the infected pig at index 0, so rooms[0] receives
        // it: Layout((2, 2), (0, 0), (4, 0)) puts it in room 2 2.
        Patient[] pigs = Object.FindObjectsOfType<Patient>().OrderByDescending(p => p.InfectionStage).ToArray();
        // Every pig leaves before any is placed, because a room keeps its first occupant and would
        // refuse a pig moved into a room another still holds.
        foreach (Patient pig in pigs)
        {
            pig.OccupiedRoom.RemovePatient();
        }
        // rooms needs at least one entry per pig, or the indexing throws.
        for (int i = 0; i < pigs.Length; i++)
        {
            Room room = RoomAt(rooms[i].column, rooms[i].row);
            // Both links are set, so the room's Occupant and the pig's OccupiedRoom agree.
            room.AddPatient(pigs[i]);
            pigs[i].OccupyRoom(room);
            // Empty ranges stop any spread unless a test sets a range itself.
            pigs[i].SetRoomsInRange(new List<Room>());
        }
        return pigs;
    }

    [Fact]
    public void ARoundStartsWithRoomsPigsAndMusic()
    {
        // The scene's 5 by 5 grid names and places each room by column and row.
        for (int column = 0; column < 5; column++)
        {
            for (int row = 0; row < 5; row++)
            {
                Assert.Equal($"Room {column} {row}", RoomAt(column, row).name);
                Assert.Equal(new Vector2Int(column, row), RoomAt(column, row).Coordinates);
            }
        }
        Patient[] pigs = Object.FindObjectsOfType<Patient>();
        Assert.Equal(3, pigs.Length);
        Assert.All(pigs, pig => Assert.Same(pig, pig.OccupiedRoom.Occupant));
        Assert.Equal(3, pigs.Select(pig => pig.OccupiedRoom).Distinct().Count());
        // Exactly one pig starts at stage 2, and InfectedData counts it.
        Assert.Single(pigs, pig => pig.InfectionStage == 2);
        Assert.Equal(1, Find<InfectedData>().Infected);

        Assert.True(Sources[0].isPlaying);
        Assert.False(Sources[1].isPlaying);
        // esc swaps the music at index 0 for the track at index 1.
        Host.Run("esc");
        Assert.False(Sources[0].isPlaying);
        Assert.True(Sources[1].isPlaying);
    }

    [Fact]
    public void PointingHighlightsTheRoomAndHeldThePigsRange()
    {
        Patient pig = Layout((2, 2), (0, 0), (4, 0))[0];
        Room[] range = { RoomAt(1, 2), RoomAt(3, 2) };
        // Set after Layout, which emptied it, so only rooms 1 2 and 3 2 are in range.
        pig.SetRoomsInRange(range.ToList());

        // Hovering a pig's room lights its range as well; room 2 3 is in neither, so it stays
        // unlit.
        Host.Run("hover 2 2");
        Assert.All(range.Append(RoomAt(2, 2)), room => Assert.True(Highlighted(room)));
        Assert.False(Highlighted(RoomAt(2, 3)));

        // Moving away unlights the old room and range and lights only the new room.
        Host.Run("hover 4 4");
        Assert.All(range.Append(RoomAt(2, 2)), room => Assert.False(Highlighted(room)));
        Assert.True(Highlighted(RoomAt(4, 4)));
    }

    [Fact]
    public void AClickMasksAPigAndASecondTakesTheMaskOff()
    {
        Patient[] pigs = Object.FindObjectsOfType<Patient>();
        MaskData masks = Find<MaskData>();

        // The round starts with one mask: the first click uses it, leaving 0, and shows the pig's
        // child model named Masked.
        Click(pigs[0]);
        Assert.True(pigs[0].IsMasked);
        Assert.True(pigs[0].transform.Cast<Transform>().Single(model => model.name == "Masked").gameObject.activeSelf);
        Assert.Equal(0, masks.Masks);

        // With no masks left, the second pig stays unmasked and a message is printed.
        Click(pigs[1]);
        Assert.False(pigs[1].IsMasked);
        Assert.Contains("You have no masks left to give!", output.ToString());

        // Unmasking gives the mask back, so the count returns to 1.
        Click(pigs[0]);
        Assert.False(pigs[0].IsMasked);
        Assert.Equal(1, masks.Masks);
    }

    [Fact]
    public void EndDayStartsTheNextDayWithAMaskMoreAndTheMasksLocked()
    {
        Patient[] pigs = Layout((0, 0), (2, 2), (4, 4));
        Click(pigs[1]);
        // Kept to check that the next day gives every pig a new range list.
        List<Room>[] laidOutRanges = pigs.Select(pig => pig.RoomsInRange).ToArray();
        Button endDay = Find<Button>();

        endDay.onClick.Invoke();
        // After a 0.1 step the button is still disabled; the checks after esc find it enabled
        // again.
        Engine.Frame(0.1f);
        Assert.False(endDay.enabled);
        Host.Run("esc");

        // The only TextMeshProUGUI shows the day, now 2; the used mask left 0, and the new day
        // adds one.
        Assert.Equal("2", Find<TextMeshProUGUI>().text);
        Assert.Equal(1, Find<MaskData>().Masks);
        // Masks given before the day ended are locked: clicking the masked pig leaves it masked.
        Click(pigs[1]);
        Assert.True(pigs[1].IsMasked);
        // Pigs may have moved, but each holds its own room, which names it as occupant.
        Assert.Equal(3, pigs.Select(pig => pig.OccupiedRoom).Distinct().Count());
        Assert.All(pigs, pig => Assert.Same(pig, pig.OccupiedRoom.Occupant));
        // List Contains compares lists by reference, so this passes only if every pig's range is a
        // new list.
        Assert.DoesNotContain(pigs, pig => laidOutRanges.Contains(pig.RoomsInRange));
        Assert.True(endDay.enabled);
    }

    [Fact]
    public void MaskingTheInfectedPigWinsAndAnInfectionInRangeLoses()
    {
        // Masking the only infected pig and ending the day wins the round.
        Click(Object.FindObjectsOfType<Patient>().Single(pig => pig.InfectionStage == 2));
        Host.Run("press End Day");
        Assert.Equal(GameState.Won, Find<GameStateHandler>().GameState);
        Assert.NotNull(GameObject.Find("Win Panel"));
        Assert.Contains("♪ Win", output.ToString());
        // Both music sources stop on a win.
        Assert.False(Sources[0].isPlaying || Sources[1].isPlaying);

        Host.Start();
        Host.Run("press Play");
        Patient[] pigs = Layout((0, 0), (1, 0), (4, 4));
        // Only pig 1 is in the infected pig's range; pig 2 at 4 4 is out of reach.
        pigs[0].SetRoomsInRange(new List<Room> { RoomAt(1, 0) });
        Host.Run("press End Day");
        // The first night takes pig 1 to stage 1 with the round still going; after the second
        // night the round is lost.
        Assert.Equal(GameState.Ongoing, Find<GameStateHandler>().GameState);
        Assert.Equal(1, pigs[1].InfectionStage);
        Host.Run("press End Day");
        Assert.Equal(GameState.Lost, Find<GameStateHandler>().GameState);
        Assert.NotNull(GameObject.Find("Lose Panel"));
        Assert.Contains("♪ Lose", output.ToString());
    }

    [Fact]
    public void ASecondSoundEffectTakesTheSourceOverAtTheMaximum()
    {
        AudioController.Instance.PlaySoundEffect("Win");
        AudioController.Instance.PlaySoundEffect("Lose");
        // Source 2 ends up holding the later clip, and playing it.
        Assert.Equal("Lose", Sources[2].clip.name);
        Assert.True(Sources[2].isPlaying);
        Assert.Equal(2, Regex.Matches(output.ToString(), "♪ Lose").Count);
    }

    [Fact]
    public void RoomsKnowTheirNeighboursStopAtTheEdgeAndKeepTheirFirstPig()
    {
        Room middle = RoomAt(2, 2);
        // The walk excludes the start room and stops at the grid edge: from 2 2 rightward with a
        // count of 5, only 3 2 and 4 2 exist.
        Assert.Equal(new[] { RoomAt(3, 2), RoomAt(4, 2) }, middle.GetRoomsInDirection(Vector2Int.right, 5));
        // Up raises the row, so from 2 2 one step up is 2 3.
        Assert.Equal(new[] { RoomAt(2, 3) }, middle.GetRoomsInDirection(Vector2Int.up, 1));
        Vector2Int[] directions = { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right,
            new Vector2Int(1, 1), new Vector2Int(1, -1), new Vector2Int(-1, 1), new Vector2Int(-1, -1) };
        // A middle room has all eight neighbours, diagonals included; the corner 0 0 has only
        // three.
        Assert.Equal(8, directions.Count(direction => middle.GetNeighbor(direction) != null));
        Assert.Equal(3, directions.Count(direction => RoomAt(0, 0).GetNeighbor(direction) != null));

        Patient[] pigs = Object.FindObjectsOfType<Patient>();
        // A second pig added to an occupied room does not replace the first.
        pigs[0].OccupiedRoom.AddPatient(pigs[1]);
        Assert.Same(pigs[0], pigs[0].OccupiedRoom.Occupant);

        // Five rooms for a 2 by 3 grid leave one cell without a room.
        GameObject gapped = new GameObject("Two columns, three rows, five rooms");
        HospitalData hospital = gapped.AddComponent<HospitalData>();
        hospital.Columns = 2;
        hospital.Rows = 3;
        for (int i = 0; i < 5; i++)
        {
            GameObject room = new GameObject($"Room {i}");
            room.transform.SetParent(gapped.transform);
            room.AddComponent<Room>();
        }
        gapped.SetActive(true);
        // Cell 1 2 stays null, yet 0 2 still finds its diagonal neighbour 1 1.
        Assert.Equal(new Vector2Int(0, 2), hospital.Rooms[0, 2].Coordinates);
        Assert.Null(hospital.Rooms[1, 2]);
        Assert.Same(hospital.Rooms[1, 1], hospital.Rooms[0, 2].GetNeighbor(new Vector2Int(1, -1)));
    }

    private class Recorder : IObserver
    {
        /// <summary>
        /// Time of the last signal, null until one arrives.
        /// </summary>
        public float? signalled;
        public bool afterNewDay;

        public void OnSignal()
        {
            signalled = Time.time;
            // True only if the signal came after the new day began: day 2 with moving on allowed
            // again.
            afterNewDay = Find<DayData>().Day == 2 && Find<DayData>().CanGoToNextDay;
            // Leaves from inside its own signal, through index 1.
            Find<DayEnder>().Unsubscribe(1, this);
        }
    }

    [Fact]
    public void ObserversOnATakenIndexMoveOnAreSignalledInOrderWithTheDelaysAndLeaveFromThere()
    {
        Layout((0, 0), (2, 2), (4, 4));
        var recorder = new Recorder();
        Find<DayEnder>().Subscribe(1, recorder, 0);
        float pressed = Time.time;

        Host.Run("press End Day");
        // The signal comes more than 0.99 after the press, once the new day has started.
        Assert.True(recorder.signalled - pressed > 0.99f);
        Assert.True(recorder.afterNewDay);

        // Having unsubscribed, the recorder is not signalled again, though the day still advances
        // to 3.
        recorder.signalled = null;
        Host.Run("press End Day");
        Assert.Null(recorder.signalled);
        Assert.Equal("3", Find<TextMeshProUGUI>().text);
    }

    [Fact]
    public void APigInfectedTheNightBeforeBecomesFullyInfected()
    {
        Patient pig = Layout((0, 0), (2, 2), (4, 4))[1];
        // Stage 1 marks a pig infected the night before; one night later it is at stage 2, counted
        // in InfectedData, and the Infected effect plays.
        pig.SetInfectionStage(1);

        Host.Run("press End Day");
        Assert.Equal(2, pig.InfectionStage);
        Assert.Equal(2, Find<InfectedData>().Infected);
        Assert.Contains("♪ Infected", output.ToString());
    }
}
