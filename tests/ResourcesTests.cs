/*
 * Checks ResourceManager's counts and the top panel that shows them. It starts from level1's
 * config values: wood 10, food 10, stone 5, money 20 and 2 workers. The tests cover spends, gains
 * and their notices, the revision when all workers come back, display caps, how a building's cost
 * is looked up, and how cost dictionaries merge.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using R = ResourceManager.ResourceType;

public class ResourcesTests
{
    /// <summary>Records the OnResourceUpdate notices it gets.</summary>
    public class Probe : MonoBehaviour
    {
        /// <summary>
        /// Keeps notices in arrival order, so a test can compare the exact sequence received.
        /// </summary>
        public List<R> Seen = new List<R>();
        /// <summary>
        /// Runs once per notice and appends the type it carries.
        /// </summary>
        void OnResourceUpdate(R type) { Seen.Add(type); }
    }

    private static ResourceManager Store { get { return ResourceManager.GetInstance(); } }

    /// <summary>
    /// Counts the matching log lines. Tests compare the count before and after a step rather than
    /// its absolute value.
    /// </summary>
    private static int Revisions()
    {
        return EngineHost.Log.Count(l => l.Contains("= Revision: all workers are back ="));
    }

    /// <summary>Job: level1 starts with the config's resources, shown on the top panel.</summary>
    [Fact]
    public void LevelStartsWithConfigResources()
    {
        Play.Level1();
        var expected = new Dictionary<R, int> { { R.WOOD, 10 }, { R.FOOD, 10 }, { R.STONE, 5 }, { R.MONEY, 20 }, { R.WORKER, 2 } };
        foreach (var pair in expected)
        {
            Assert.Equal(pair.Value, MainBuilding.GetInstance().GetResourceCount(pair.Key));
            // Each label is named after its type in lower case, so WOOD is shown by the object
            // "wood".
            Assert.Equal(pair.Value.ToString(), Play.Text(pair.Key.ToString().ToLower()));
        }
        Assert.Equal(2, Store.GetCount(R.TOTAL_WORKER));
        Assert.Equal(2, Store.GetTotalWorkerCount());
        Assert.Equal(0, Store.GetCount(R.AX));

        // A new start resets every kind; no level config changes nothing.
        Store.GetResource(R.WOOD, 4);
        // The null config below keeps wood at 10 − 4 = 6. The level1 config then resets wood to 10
        // and AX back to 0.
        Store.AddResource(R.AX, 1);
        Store.GetConfigResource(null);
        Assert.Equal(6, Store.GetCount(R.WOOD));
        Store.GetConfigResource(ConfigManager.GetInstance().GetLevel("level1"));
        Assert.Equal(10, Store.GetCount(R.WOOD));
        Assert.Equal(0, Store.GetCount(R.AX));
        Assert.Empty(Play.Errors());
    }

    /// <summary>Spends and gains notify registered objects; a short spend and an artefact spend do nothing.</summary>
    [Fact]
    public void SpendAndGainNotifyRegisteredObjects()
    {
        Play.Level1();
        Probe probe = new GameObject("probe").AddComponent<Probe>();
        Store.RegisterObject(probe.gameObject);

        Store.GetResource(R.WOOD, 3);
        Store.AddResource(R.FOOD, 4);
        // Asking for 6 stone with only 5 held fails. It sends no notice and leaves stone at 5.
        Store.GetResource(R.STONE, 6);
        Assert.Equal(new[] { R.WOOD, R.FOOD }, probe.Seen);
        // Wood is 10 − 3 = 7 and food is 10 + 4 = 14.
        Assert.Equal(7, Store.GetCount(R.WOOD));
        Assert.Equal(14, Store.GetCount(R.FOOD));
        Assert.Equal(5, Store.GetCount(R.STONE));

        // AX rises to 1 with a notice, but the spend that follows leaves it at 1 and sends none.
        Store.AddResource(R.AX, 1);
        Store.GetResource(R.AX, 1);
        Assert.Equal(1, Store.GetCount(R.AX));

        // The count stays at 3 (WOOD, FOOD, AX). The FOOD gain after unregistering reaches no one.
        Store.UnregisterObject(probe.gameObject);
        Store.AddResource(R.FOOD, 1);
        Assert.Equal(3, probe.Seen.Count);
        Assert.Empty(Play.Errors());
    }

    /// <summary>The revision runs when WORKER comes back up to the hired total, not before.</summary>
    [Fact]
    public void AllWorkersBackRunsRevision()
    {
        Play.Level1();
        int before = Revisions();
        // Workers go 2 → 0 → 1 with no revision. Only the step back to the hired total of 2 logs
        // one.
        Store.GetResource(R.WORKER, 2);
        Store.AddResource(R.WORKER, 1);
        Assert.Equal(before, Revisions());
        Store.AddResource(R.WORKER, 1);
        Assert.Equal(before + 1, Revisions());
    }

    /// <summary>The top panel caps money at 9999 and wood, food, stone at 99; without returnToMain it shows all workers.</summary>
    [Fact]
    public void DisplaysCapCounts()
    {
        Play.Level1();
        // Money 20020 shows as 9999. Wood 110 and stone 100 show as 99, and food at exactly 99
        // stays 99.
        Store.AddResource(R.MONEY, 20000);
        Store.AddResource(R.WOOD, 100);
        Store.AddResource(R.FOOD, 89);
        Store.AddResource(R.STONE, 95);
        // With returnToMain off, the worker label shows the total of 2 even though one worker is
        // out.
        MainBuilding.GetInstance().returnToMain = false;
        Store.GetResource(R.WORKER, 1);
        // The wait gives the panel a frame to refresh its labels before they are read.
        Play.Do("wait 0.1");
        Assert.Equal("9999", Play.Text("money"));
        Assert.Equal("99", Play.Text("wood"));
        Assert.Equal("99", Play.Text("food"));
        Assert.Equal("99", Play.Text("stone"));
        Assert.Equal("2", Play.Text("worker"));

        MainBuilding.GetInstance().returnToMain = true;
        // With returnToMain on, the label shows the 0 workers left. Money is 20020 − 12000 = 8020
        // and is shown uncapped.
        Store.GetResource(R.WORKER, 1);
        Store.GetResource(R.MONEY, 12000);
        Play.Do("wait 0.1");
        Assert.Equal("0", Play.Text("worker"));
        Assert.Equal("8020", Play.Text("money"));
    }

    /// <summary>GetResourceRequire: the default action's cost wins, BARRACK forces it, a bad index falls back.</summary>
    [Fact]
    public void CostLookupPrefersDefaultAction()
    {
        Play.Level1();
        GameObject main = Play.Find("MainBuilding");
        BaseBehaviour bb = main.GetComponent<BaseBehaviour>();
        ResourceRequire hire = Play.Get<ResourceRequire>("HireWorker");
        // The main building has no cost of its own and no Resource yet, so both lookups return
        // null.
        Assert.Null(ResourceRequire.GetResourceRequire(main));
        Assert.Null(ResourceRequire.GetRequireText(main));

        // A Resource's actName serves as the text when no cost is found.
        main.AddComponent<Resource>().actName = "gather";
        Assert.Equal("gather", ResourceRequire.GetRequireText(main));
        // A ResourceRequire on the building itself is preferred to the Resource's text.
        ResourceRequire own = main.AddComponent<ResourceRequire>();
        own.actName = "own";
        Assert.Same(own, ResourceRequire.GetResourceRequire(main));
        Assert.Equal("own", ResourceRequire.GetRequireText(main));

        // With useDefaultAct set, index 0 resolves to the HireWorker cost. Index 1 leads back to
        // the building's own cost instead.
        bb.useDefaultAct = true;
        Assert.Same(hire, ResourceRequire.GetResourceRequire(main));
        Assert.Equal("action.hire.worker", ResourceRequire.GetRequireText(main));
        bb.defaultActIdx = 1;
        Assert.Same(own, ResourceRequire.GetResourceRequire(main));

        bb.useDefaultAct = false;
        bb.defaultActIdx = 0;
        // A BARRACK resolves to the HireWorker cost even with useDefaultAct off.
        bb.contructionType = BuildingManager.ConstructionType.BARRACK;
        Assert.Same(hire, ResourceRequire.GetResourceRequire(main));
        // Once that cost is disabled, the text falls back to the Resource's "gather" rather than
        // "own".
        hire.enabled = false;
        Assert.Equal("gather", ResourceRequire.GetRequireText(main));
    }

    /// <summary>FromDictionary merges into the cost and the merge survives Unserialize; zero amounts drop out.</summary>
    [Fact]
    public void CostMergeSurvivesUnserialize()
    {
        Play.Level1();
        ResourceRequire cost = Play.Get<ResourceRequire>("HireWorker");
        // WOOD 3 is merged in and the zero FOOD is dropped. The null and empty dictionaries change
        // nothing.
        cost.FromDictionary(new Dictionary<R, int> { { R.WOOD, 3 }, { R.FOOD, 0 } });
        cost.FromDictionary(null);
        cost.FromDictionary(new Dictionary<R, int>());
        // Stone written straight into the dictionary is lost on Unserialize. The FromDictionary
        // merge survives, leaving the shipped MONEY 5 plus WOOD 3.
        cost.needResourceTypeAndAmount[R.STONE] = 9;
        cost.Unserialize();
        Assert.Equal(new Dictionary<R, int> { { R.MONEY, 5 }, { R.WOOD, 3 } }, cost.needResourceTypeAndAmount);
    }
}
