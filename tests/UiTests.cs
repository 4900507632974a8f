/*
 * Drives the level1 UI through Play's scripted clicks and drags and checks each widget's state,
 * child objects and outgoing messages. A UiTarget on a fresh object is set as a widget's target
 * and records the values that arrive. Deactivating that object shows that messages reach only an
 * active target. WindowsStackOnZ seeds UIWindow's private static z fields by reflection and
 * restores them afterwards, because these statics outlive a single test.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Records what the UI sends to its target.</summary>
public class UiTarget : MonoBehaviour
{
    /// <summary>
    /// Values are kept in arrival order. OnSound and OnVolume receive them through the names set as
    /// MessageName.
    /// </summary>
    public List<object> Got = new List<object>();
    void OnSound(bool on) { Got.Add(on); }
    void OnVolume(float value) { Got.Add(value); }
}

public class UiTests
{
    /// <summary>
    /// Each call makes a new object, so Got starts empty in every test.
    /// </summary>
    static UiTarget Target()
    {
        return new GameObject("UiTarget").AddComponent<UiTarget>();
    }

    /// <summary>A click toggles State and Check, tells an active target only; Enable false shows Disabled.</summary>
    [Fact]
    public void CheckboxTogglesAndTellsActiveTarget()
    {
        Play.Level1();
        UICheckbox box = Play.Get<UICheckbox>("Sound");
        UiTarget target = Target();
        box.TargetObject = target.gameObject;
        box.MessageName = "OnSound";
        Assert.True(box.State);

        // One click sets State, the Check child and the sent message all to false.
        Play.Do("click -250 -320");
        Assert.False(box.State);
        Assert.False(box.transform.FindChild("Check").gameObject.active);
        Assert.Equal(new object[] { false }, target.Got);

        // With the target inactive the box still toggles, but Got keeps its single entry.
        target.gameObject.SetActive(false);
        Play.Do("click -250 -320");
        Assert.True(box.State);
        Assert.True(box.transform.FindChild("Check").gameObject.active);
        Assert.Single(target.Got);

        GameObject disabled = box.transform.FindChild("Disabled").gameObject;
        Assert.False(disabled.active);
        // Setting Enable to false shows the Disabled child without logging an error.
        box.Enable = false;
        Assert.True(disabled.active);
        Assert.Empty(Play.Errors());
    }

    /// <summary>A drag maps local x -200..200 onto Min..Max, clamped at the ends; Value clamps into the range.</summary>
    [Fact]
    public void SliderMapsDragAndClampsValue()
    {
        Play.Level1();
        UISlider slider = Play.Get<UISlider>("Volume");
        Transform pointer = slider.transform.FindChild("pointer");
        // At rest the pointer sits at the right end, local x 200.
        Assert.Equal(new Vector3(200, 2, -1), pointer.localPosition);
        UiTarget target = Target();
        slider.TargetObject = target.gameObject;
        slider.MessageName = "OnVolume";
        slider.Max = 10;
        slider.Min = 2;

        // Dragging to screen x -100 puts the pointer at local -100, a quarter of the way along
        // -200..200. The value is therefore 2 + 0.25 * (10 - 2) = 4.
        Play.Do("drag 0 -360 -100 -360");
        Assert.Equal(4f, slider.Value, 4);
        Assert.Equal(new Vector3(-100, 2, -1), pointer.localPosition);
        Assert.Equal(new object[] { 4f }, target.Got);

        target.gameObject.SetActive(false);
        // A drag past the end, to 350, clamps at local 200, so the value is Max, 10.
        Play.Do("drag 0 -360 350 -360");
        Assert.Equal(10f, slider.Value);
        Assert.Equal(new Vector3(200, 2, -1), pointer.localPosition);
        Assert.Single(target.Got);

        // Setting Value directly clamps too: -5 becomes 2 with the pointer at the left end, and 50
        // becomes 10.
        slider.Value = -5;
        Assert.Equal(2f, slider.Value);
        Assert.Equal(new Vector3(-200, 2, -1), pointer.localPosition);
        slider.Value = 50;
        Assert.Equal(10f, slider.Value);
        Assert.Empty(Play.Errors());
    }

    /// <summary>Each Open stacks a window 4 nearer on z, Close pops back; an unpaired Close keeps the base.</summary>
    [Fact]
    public void WindowsStackOnZ()
    {
        // The statics are saved, then z is seeded at -81 and the layer stack cleared, so the
        // arithmetic below starts from a known base.
        FieldInfo z = typeof(UIWindow).GetField("_currentZ", BindingFlags.NonPublic | BindingFlags.Static);
        FieldInfo layers = typeof(UIWindow).GetField("_zLayers", BindingFlags.NonPublic | BindingFlags.Static);
        object z0 = z.GetValue(null), layers0 = layers.GetValue(null);
        try
        {
            z.SetValue(null, -81f);
            layers.SetValue(null, null);
            Play.Level1();
            UIWindow options = Play.Get<UIWindow>("Options");
            UIWindow second = new GameObject("Second").AddComponent<UIWindow>();

            // The first Open steps 4 nearer, from -81 to -85, and places the window at (0, -320).
            options.Open();
            Assert.Equal(new Vector3(0, -320, -85), options.transform.position);
            second.Open();
            Assert.Equal(-89f, second.transform.position.z);
            // GetZLayer reports the current top, so after the second Open it gives -89 even when
            // asked through options.
            Assert.Equal(-89f, options.GetZLayer());

            // Close deactivates the window, parks it at z -1000000 and pops back to -85.
            second.Close();
            Assert.False(second.gameObject.active);
            Assert.Equal(-1000000f, second.transform.position.z);
            Assert.Equal(-85f, options.GetZLayer());
            options.Close();
            Assert.Equal(-81f, options.GetZLayer());
            // A Close with no matching Open keeps the base at -81 instead of going past it.
            options.Close();
            Assert.Equal(-81f, options.GetZLayer());
        }
        finally
        {
            z.SetValue(null, z0);
            layers.SetValue(null, layers0);
        }
    }

    /// <summary>UpdateProgress truncates to whole percent; Show(go) parents the bar by the collider, else 60/60, at z -70.</summary>
    [Fact]
    public void ProgressBarScalesAndFollowsObject()
    {
        Play.Level1();
        ProgressBar bar = Play.Get<ProgressBar>("Progress");
        // 57.9 truncates to 57 percent, so the fill sprite's x scale is 0.57.
        bar.UpdateProgress(57.9f);
        Assert.Equal(0.57f, bar.transform.FindChild("progress").GetComponent<tk2dSprite>().scale.x, 4);

        GameObject main = Play.Find("MainBuilding");
        // With MainBuilding the bar becomes its child at local (-75, 130), yet its world z is
        // still -70.
        bar.Show(main);
        Assert.True(bar.IsShow());
        Assert.Same(main.transform, bar.transform.parent);
        Assert.Equal(-75f, bar.transform.localPosition.x);
        Assert.Equal(130f, bar.transform.localPosition.y);
        Assert.Equal(-70f, bar.transform.position.z);
        bar.Hide();
        Assert.False(bar.IsShow());
        Assert.False(bar.gameObject.active);

        // The bare object gets no parenting, so the bar sits 60 left and 60 up of it in world
        // space. That gives (10 - 60, 20 + 60) = (-50, 80), with z forced to -70 rather than the
        // object's -5.
        ProgressBar made = ProgressBar.Create();
        GameObject bare = new GameObject("Bare");
        bare.transform.position = new Vector3(10, 20, -5);
        made.Show(bare);
        Assert.Equal(new Vector3(-50, 80, -70), made.transform.position);
        // 100 percent gives the full x scale of 1.
        made.UpdateProgress(100);
        Assert.Equal(1f, made.transform.FindChild("progress").GetComponent<tk2dSprite>().scale.x);
        Assert.Empty(Play.Errors());
    }

    /// <summary>The top panel pins itself at (0,357,-79).</summary>
    [Fact]
    public void TopPanelIsPinned()
    {
        // The panel's world position is the same fixed value on every load of the level.
        Play.Level1();
        Assert.Equal(new Vector3(0, 357, -79), Play.Find("TopPanel").transform.position);
    }
}
