/*
 * Checks a fixed-capacity ring queue that overwrites its oldest entry when full, and LocalDB,
 * which reads player prefs on Init and writes them back, with gold salted, on save.
 */
using UnityEngine;
using Xunit;

public class CircleQueueTests
{
    [Fact]
    public void PushPastCapacityOverwritesTheOldest()
    {
        var q = new CircleQueue<int>(3);
        // Five pushes into room for three overwrite 1 and 2, leaving 3, 4, 5, indexed from the
        // front.
        for (int i = 1; i <= 5; i++) q.Push(i);
        Assert.Equal(3, q.Count);
        Assert.Equal(3, q.FrontValue);
        Assert.Equal(5, q.TailValue);
        Assert.Equal(4, q[1]);
        Assert.Equal(3, q.Pop());
        Assert.True(q.Pop(out int next));
        Assert.Equal(4, next);
        Assert.Equal(5, q.Pop());
        Assert.False(q.Pop(out _));
        Assert.Equal(0, q.TailValue);
    }
}

public class LocalDBTests
{
    [Fact]
    public void GoldStaysSaltedInMemoryUntilSave()
    {
        World.Fresh();
        LocalDB.Init();
        Assert.Equal(0, LocalDB.gold);
        LocalDB.gold = 100;
        Assert.False(PlayerPrefs.HasKey(".gold"));
        LocalDB.save();
        Assert.Equal(100 + LocalDB.SALT, PlayerPrefs.GetInt(".gold"));
    }

    [Fact]
    public void SelectCarFallsBackToZeroUnlessUnlocked()
    {
        World.Fresh();
        PlayerPrefs.SetInt(".selectCar", 1);
        PlayerPrefs.SetInt(".unlockCar", 5);
        LocalDB.Init();
        // unlockCar 5 rejects car 1 and 7 accepts it, as a bit mask would: 101 lacks bit 1, while
        // 111 has it.
        Assert.Equal(0, LocalDB.selectCar);

        World.ResetStatics(typeof(LocalDB), "_hasInit", false);
        PlayerPrefs.SetInt(".unlockCar", 7);
        LocalDB.Init();
        Assert.Equal(1, LocalDB.selectCar);
    }
}
