/*
 * Checks that room state saved through Room_Data lands in room1.dat under the persistent data path
 * and reads back unchanged, nulls included, while fresh data loads empty.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RoomFileTests {
    // Job 35: the room file store.
    [Fact]
    public void SavedRoomReadsBackWithNullsAndNoFileIsEmpty() {
        Game.NewData();
        // After NewData no saved room exists yet, so loading gives an empty result rather than
        // failing.
        Assert.Empty(Room_Data.LoadRoomState());
        Room_Data.SaveRoomState(new[] { "12.5", null, "000" });
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "room1.dat")));
        // The null entry and the "000" entry must both come back in place and in order.
        Assert.Equal(new[] { "12.5", null, "000" }, Room_Data.LoadRoomState());
    }
}
