/*
 * Plays level1's NPC quests and checks their effects. Each test opens level1 and finds the quest
 * components under TaskManager. It drives them by talking to NPCs or by calling Do directly. It
 * then asserts completion, resource counts, way point attachment and object changes in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using R = ResourceManager.ResourceType;

public class QuestTests
{
    /// <summary>
    /// Fetched on each use, because every test boots a fresh engine with a new ResourceManager.
    /// </summary>
    private static ResourceManager Store { get { return ResourceManager.GetInstance(); } }

    /// <summary>
    /// Passing true includes inactive children, so quests in groups that are still switched off are
    /// found. First throws if no quest of that type exists.
    /// </summary>
    private static T Goal<T>() where T : TaskNpc
    {
        return Play.Find("TaskManager").GetComponentsInChildren<T>(true).First();
    }

    /// <summary>
    /// Attachment is tested by membership in the way point's attachedObjects list.
    /// </summary>
    private static bool Holds(string wayPoint, string npc)
    {
        return Play.Get<WayPoint>(wayPoint).attachedObjects.Contains(Play.Find(npc));
    }

    /// <summary>Job: Farmer, Gnome and Elder give the first goals, then the Farmer's exchange.</summary>
    [Fact]
    public void FirstQuestsAndExchange()
    {
        Play.Level1();
        OpenField field = Goal<OpenField>();
        FixMine mine = Goal<FixMine>();
        GivePowder powder = Goal<GivePowder>();
        ExchangeResources exchange = Goal<ExchangeResources>();

        // The first talk to the Farmer completes the field quest and shows the field's marker.
        Play.TalkTo("Farmer");
        Assert.True(field.IsCompleted());
        Assert.True(Play.Find("Field").transform.FindChild("Marker").gameObject.activeInHierarchy);
        Play.TalkTo("Gnome");
        Assert.True(mine.IsCompleted());
        Assert.True(Play.Find("Mine").transform.FindChild("Marker").gameObject.activeInHierarchy);
        Play.TalkTo("Elder");
        Assert.True(powder.IsCompleted());
        Assert.Equal(-30, Play.Find("PowderBags").transform.position.z);

        // The exchange is still open after the first three goals. It takes a second talk to the
        // Farmer.
        Assert.False(exchange.IsCompleted());
        Play.TalkTo("Farmer");
        Assert.True(exchange.IsCompleted());
        // The exchange takes wood from 10 to 5 and raises money from 20 to 30.
        Assert.Equal(5, Store.GetCount(R.WOOD));
        Assert.Equal(30, Store.GetCount(R.MONEY));
        Assert.Empty(Play.Errors());
    }

    /// <summary>The Monk pays and leaves his way point, refusing when money is short; the Ogr leaves his.</summary>
    [Fact]
    public void MonkAndOgrLeaveTheirWayPoints()
    {
        Play.Level1();
        MonkTakeCristal monk = Goal<MonkTakeCristal>();
        // Leaves 20 − 15 = 5 money, which is too little for the Monk. He keeps his way point and
        // the money stays at 5.
        Store.GetResource(R.MONEY, 15);
        Play.TalkTo("Monk");
        Assert.False(monk.IsCompleted());
        Assert.Equal(5, Store.GetCount(R.MONEY));
        Assert.True(Holds("WayPoint2", "Monk"));

        // Raises money back to 20. The Monk's payment of 10 then leaves 10, and he detaches from
        // WayPoint2.
        Store.AddResource(R.MONEY, 15);
        Play.TalkTo("Monk");
        Assert.True(monk.IsCompleted());
        Assert.Equal(10, Store.GetCount(R.MONEY));
        Assert.False(Holds("WayPoint2", "Monk"));

        Play.TalkTo("Ogr");
        Assert.True(Goal<Ogr1>().IsCompleted());
        Assert.False(Holds("WayPoint1", "Ogr"));
        Assert.Empty(Play.Errors());
    }

    /// <summary>Without the Monk his quest stays open and keeps the money; the Ogr off his way point still completes.</summary>
    [Fact]
    public void MonkAbsentAndOgrOffWayPoint()
    {
        Play.Level1();
        MonkTakeCristal monk = Goal<MonkTakeCristal>();
        Ogr1 ogr = Goal<Ogr1>();
        // Removes the Monk and takes the Ogr off his way point, then runs both quests directly
        // with Do.
        Object.Destroy(Play.Find("Monk"));
        Play.Get<WayPoint>("WayPoint1").DetachGameObject(Play.Find("Ogr"));

        monk.Do();
        ogr.Do();
        Assert.False(monk.IsCompleted());
        // The open Monk quest spends nothing, so money stays at its starting 20.
        Assert.Equal(20, Store.GetCount(R.MONEY));
        Assert.True(ogr.IsCompleted());
        Assert.Empty(Play.Errors());
    }

    /// <summary>Seamaid and dam wait for the fog quest; the Seamaid also wants 5 stone.</summary>
    [Fact]
    public void FogOpensSeamaidAndDam()
    {
        Play.Level1();
        RemoveFog fog = Goal<RemoveFog>();
        SeamaidGetArtefact seamaid = Goal<SeamaidGetArtefact>();
        BuildDum dam = Goal<BuildDum>();
        // The talks below happen before the fog quest is done, so neither the dam nor the Seamaid
        // completes. No dam stone appears and the ball stays at z 10.
        Play.TalkTo("Gnome");
        Play.TalkTo("Gnome");
        Play.TalkTo("Seamaid");
        Assert.False(dam.IsCompleted());
        Assert.False(seamaid.IsCompleted());
        Assert.Null(Play.Find("DumpFixStone(Clone)"));
        Assert.Equal(10, Play.Find("Magic_ball").transform.position.z);

        Play.TalkTo("Stonemanson");
        Assert.True(fog.IsCompleted());
        // Stone drops from 5 to 4, one short of the 5 the Seamaid wants, so her quest stays open.
        Store.GetResource(R.STONE, 1);
        Play.TalkTo("Seamaid");
        Assert.False(seamaid.IsCompleted());
        // With stone back at 5 she completes, and the ball moves to z −30.
        Store.AddResource(R.STONE, 1);
        Play.TalkTo("Seamaid");
        Assert.True(seamaid.IsCompleted());
        Assert.Equal(-30, Play.Find("Magic_ball").transform.position.z);

        // Completing the dam spawns the stone at (450, −76, −20), starts the water emitter and
        // animations, and shows the canal water.
        Play.TalkTo("Gnome");
        Assert.True(dam.IsCompleted());
        Assert.Equal(new Vector3(450, -76, -20), Play.Find("DumpFixStone(Clone)").transform.position);
        Assert.True(Play.Get<ParticleEmitter>("WaterParticlesLevel9").emit);
        Assert.True(new[] { "WaterParticlesLevel9", "WaterfallLevel9", "LakeSprite" }.All(n => Play.Get<Animation>(n).isPlaying));
        Assert.True(Play.Find("canal_water_sprite").activeInHierarchy);
        Assert.Empty(Play.Errors());
    }

    /// <summary>The fog quest completes without the Stonemanson.</summary>
    [Fact]
    public void FogCompletesWithoutStonemanson()
    {
        Play.Level1();
        // The Stonemanson is destroyed first, so Do runs with him gone and must still complete
        // without errors.
        Object.Destroy(Play.Find("Stonemanson"));
        RemoveFog fog = Goal<RemoveFog>();
        fog.Do();
        Assert.True(fog.IsCompleted());
        Assert.Empty(Play.Errors());
    }

    /// <summary>The ringleader stops the attack, sends the bandits back and leaves.</summary>
    [Fact]
    public void RingleaderCallsOffBandits()
    {
        Play.Level1();
        BanditRingleader quest = Goal<BanditRingleader>();
        Transform bandit = Play.Find("Bandit").transform;
        // Moves a bandit off its place so the test can see it sent back to (−480, −250, −10).
        bandit.position = new Vector3(0, 0, -10);
        Play.TalkTo("BanditRingleader");
        Assert.True(quest.IsCompleted());
        // After the talk no more enemies are sent, and the ringleader object is gone.
        Assert.Equal(EnemyManager.SendingType.NONE, EnemyManager.GetInstance().SendType);
        Assert.Equal(new Vector3(-480, -250, -10), bandit.position);
        Assert.Null(Play.Find("BanditRingleader"));
        Assert.Empty(Play.Errors());
    }
}
