using UnityEngine;
using Xunit;

/// <summary>Counts the Act messages its object gets.</summary>
public class ActRecorder : MonoBehaviour
{
    public int Acts;
    void Act() { Acts++; }
}

public class EffectsTests
{
    /// <summary>The timer fills over TimeLength, tells the tree, then pauses until its Highlight clip ends.</summary>
    [Fact]
    public void TimerFiresThenPausesForHighlight()
    {
        Play.Level1();
        MainTimer timer = Play.Get<MainTimer>("MainTimer");
        timer._TimeElapsed = 4.9f;
        Play.Do("wait 0.1");
        Assert.InRange(Play.Get<tk2dSprite>("MainTimer").ProgressValue, 0.49f, 0.52f);

        Assert.Null(GameObject.Find("CuttedTree(Clone)"));
        timer._TimeElapsed = 9.9f;
        Play.Do("wait 0.2");
        Assert.NotNull(GameObject.Find("CuttedTree(Clone)"));
        Assert.Equal("Highlight", Play.Get<Animation>("MainTimer").playingClip);
        Play.Do("wait 0.5");
        Assert.Equal(0f, timer._TimeElapsed);
        Play.Do("wait 1");
        Assert.InRange(timer._TimeElapsed, 0.1f, 1f);
    }

    /// <summary>The boat eases toward Point2, slowing as it nears, keeps its z, then turns back.</summary>
    [Fact]
    public void BoatEasesBetweenPoints()
    {
        Play.Level1();
        Transform boat = Play.Find("Boat").transform;
        float x0 = boat.position.x;
        Play.Do("wait 1");
        float x1 = boat.position.x;
        Play.Do("wait 1");
        float x2 = boat.position.x;
        Assert.True(x1 - x0 > x2 - x1 && x2 > x1, x0 + " " + x1 + " " + x2);
        Assert.Equal(-300f, boat.position.y);
        Assert.Equal(-5f, boat.position.z);

        Play.Do("wait 16");
        float x3 = boat.position.x;
        Play.Do("wait 1");
        Assert.True(boat.position.x < x3 - 1, x3 + " " + boat.position.x);
    }

    /// <summary>The rock waits high, stops Gendalf, drops onto its spot, shakes the camera and shows dust for a while.</summary>
    [Fact]
    public void RockfallDropsShakesAndDusts()
    {
        Play.Level1();
        Transform rock = Play.Find("Rock").transform;
        Assert.Equal(500f, rock.position.y);
        Play.Do("send RockTrigger OnInteract", "wait 0.8");
        Assert.Equal("stop", Play.Get<tk2dAnimatedSprite>("Gendalf").CurrentClip);
        Assert.Equal(500f, rock.position.y);

        Play.Do("wait 1");
        Assert.Equal(new Vector3(250, 50, -15), rock.position);
        Assert.NotEqual(new Vector3(0, 0, -100), Camera.main.transform.position);
        Assert.Equal(rock.position, GameObject.Find("AtGround(Clone)").transform.position);
        Assert.NotNull(GameObject.Find("bomb(Clone)"));

        Play.Do("wait 2.5");
        Assert.Equal(new Vector3(0, 0, -100), Camera.main.transform.position);
        Assert.Null(GameObject.Find("AtGround(Clone)"));
        Assert.Null(GameObject.Find("bomb(Clone)"));
        Assert.Empty(Play.Errors());
    }

    /// <summary>A tree that gets its resource taken leaves a cut tree at its spot.</summary>
    [Fact]
    public void TreeLeavesCutTree()
    {
        Play.Level1();
        Play.Do("send Tree OnGotResource");
        Assert.Equal(new Vector3(300, -100, -10), GameObject.Find("CuttedTree(Clone)").transform.position);
        Assert.Empty(Play.Errors());
    }

    /// <summary>A click gives the building an outline child (a new select replaces it); a click elsewhere removes it.</summary>
    [Fact]
    public void ClickOutlinesBuilding()
    {
        Play.Level1();
        Transform main = Play.Find("MainBuilding").transform;
        Play.Do("click 0 -100");
        Assert.NotNull(main.FindChild("outline"));
        main.gameObject.SendMessage("OnSelect");
        Assert.Single(main.GetComponentsInChildren<tk2dSprite>(), s => s.name == "outline");

        Play.Do("click 100 0", "wait 0.1");
        Assert.Null(main.FindChild("outline"));
        Assert.Empty(Play.Errors());
    }

    /// <summary>A click on the chicken makes it jump, but not while controls are paused.</summary>
    [Fact]
    public void ChickenJumpsOnClick()
    {
        Play.Level1();
        SelectionManager.GetInstance().PauseControl = false;
        Play.Do("click -300 -150");
        Assert.Null(Play.Get<Animation>("Chicken").playingClip);
        SelectionManager.GetInstance().PauseControl = true;
        Play.Do("click -300 -150");
        Assert.Equal("JumpAnimation", Play.Get<Animation>("Chicken").playingClip);
    }

    /// <summary>The forest shows its trees and gives the sibling with a sound a volume customiser.</summary>
    [Fact]
    public void ForestActivatesTreesAndBirdsVolume()
    {
        Play.Level1();
        Assert.True(Play.Find("Trees").activeInHierarchy);
        Assert.NotNull(Play.Get<AudioVolumeCustomizator>("Birds"));
        Assert.Null(Play.Get<AudioVolumeCustomizator>("Forest"));
    }

    /// <summary>A click on the bridge switcher makes its architect act; a disabled switcher does nothing.</summary>
    [Fact]
    public void BridgeSwitcherTellsArchitect()
    {
        Play.Level1();
        ActRecorder architect = Play.Find("Architect").AddComponent<ActRecorder>();
        Play.Do("click 450 -250");
        Assert.Equal(1, architect.Acts);
        Play.Get<RotationBridgeSwitcher>("BridgeSwitcher").enabled = false;
        Play.Do("click 450 -250");
        Assert.Equal(1, architect.Acts);
        Assert.Empty(Play.Errors());
    }
}
