/*
 * Checks the level-1 hire-worker icon. Each test loads the level and changes resources through the
 * ResourceManager singleton or the main building's status. It then reads back the icon's sprite
 * name, the action's status and the resource counts. A tap is a click at -450 -250, and a hire
 * shows up as a cloned worker and raised worker counts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using R = ResourceManager.ResourceType;

public class ActionIconTests
{
    private static ResourceManager Store { get { return ResourceManager.GetInstance(); } }

    private static string Sprite()
    {
        return Play.Get<tk2dSprite>("icon").CurrentSpriteName;
    }

    private static BaseBehaviour.ActionStatus Status()
    {
        return Play.Get<BaseBehaviour>("HireWorker").Status;
    }

    /// <summary>Job: a tap on the hire icon pays the config's cost and brings a worker out at the building.</summary>
    [Fact]
    public void TapHiresWorker()
    {
        Play.Level1();
        Assert.Equal(new Dictionary<R, int> { { R.MONEY, 5 }, { R.FOOD, 2 } }, Play.Get<ResourceRequire>("HireWorker").needResourceTypeAndAmount);
        Assert.Equal("worker_icon", Sprite());
        Assert.Equal(BaseBehaviour.ActionStatus.NORMAL, Status());

        Play.Do("click -450 -250");
        // The counts asserted across these tests imply a start of 20 money, 10 food and 2 workers,
        // so paying 5 and 2 leaves 15 and 8 and makes 3.
        Assert.Equal(15, Store.GetCount(R.MONEY));
        Assert.Equal(8, Store.GetCount(R.FOOD));
        Assert.Equal(3, Store.GetCount(R.WORKER));
        Assert.Equal(3, Store.GetCount(R.TOTAL_WORKER));
        Assert.Equal(3, Store.GetTotalWorkerCount());
        Assert.Equal(Play.Find("MainBuilding").transform.position, Play.Find("Worker(Clone)").transform.position);
        Assert.Empty(Play.Errors());
    }

    /// <summary>The icon turns inactive when money or food is short, and a tap then hires nobody.</summary>
    [Fact]
    public void ShortResourcesDisableIconAndHire()
    {
        Play.Level1();
        // Taking 9 of 10 food leaves 1, under the cost of 2; adding one back reaches exactly 2,
        // and the icon turns active again.
        Store.GetResource(R.FOOD, 9);
        Assert.Equal("worker_icon_inactive", Sprite());
        Assert.Equal(BaseBehaviour.ActionStatus.DISABLED, Status());
        Store.AddResource(R.FOOD, 1);
        Assert.Equal("worker_icon", Sprite());

        // Taking 16 of 20 money leaves 4, one under the cost of 5, while food sits at the needed
        // 2, so money alone blocks this tap.
        Store.GetResource(R.MONEY, 16);
        Assert.Equal("worker_icon_inactive", Sprite());
        Play.Do("click -450 -250");
        Assert.Equal(4, Store.GetCount(R.MONEY));
        Assert.Equal(2, Store.GetCount(R.FOOD));
        Assert.Equal(2, Store.GetCount(R.WORKER));
        Assert.Equal(2, Store.GetTotalWorkerCount());
        Assert.Null(Play.Find("Worker(Clone)"));
    }

    /// <summary>A locked main building makes the icon inactive while resources suffice.</summary>
    [Fact]
    public void LockedContextDisablesIcon()
    {
        Play.Level1();
        BaseBehaviour main = Play.Get<BaseBehaviour>("MainBuilding");
        IconButton icon = Play.Get<IconButton>("HireWorker");
        main.Status = BaseBehaviour.ActionStatus.DISABLED;
        // Wood is not part of the cost, so after this change only the lock can keep the icon
        // inactive.
        Store.AddResource(R.WOOD, 1);
        Assert.True(icon.IsContextObjectLocked());
        Assert.Equal("worker_icon_inactive", Sprite());
        Assert.True(icon.IsLocked());

        main.Status = BaseBehaviour.ActionStatus.NORMAL;
        icon.UpdateActionButtons();
        Assert.Equal("worker_icon", Sprite());
        Assert.False(icon.IsLocked());
    }
}
