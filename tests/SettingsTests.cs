/*
 * Checks how ConfigManager reads its settings and how level titles follow the marker order. Each
 * test boots the game through Play. Some tests first write a config.txt or a language file into
 * the data folder, then query the ConfigManager singleton or the loaded scene.
 * ConfigManager.GetInstance is called only after that boot, so it reflects the files written
 * during that boot.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;
using R = ResourceManager.ResourceType;

/// <summary>Job 1: the settings (ConfigManager) and the marker table's level titles.</summary>
public class SettingsTests
{
    /// <summary>
    /// When config is null no file is written, so the built-in configuration is used.
    /// </summary>
    private static ConfigManager Boot(string config)
    {
        Play.Boot(d => { if (config != null) File.WriteAllText(d + "/config.txt", config); });
        return ConfigManager.GetInstance();
    }

    /// <summary>DIR/config.txt replaces the built-in one: level1's resources and hire cost.</summary>
    [Fact]
    public void ConfigBesideDataFolderDrivesLevel()
    {
        Play.Level1(d => File.WriteAllText(d + "/config.txt", "level.1.main.wood=7\nactions.worker=money:4\n"));
        Assert.Equal("7", Play.Text("wood"));
        Assert.Equal("0", Play.Text("food"));
        // The action line replaces the built-in worker cost rather than merging with it: MONEY 5
        // and FOOD 2 become just MONEY 4.
        Assert.Equal(new Dictionary<R, int> { { R.MONEY, 4 } }, Play.Get<ResourceRequire>("HireWorker").needResourceTypeAndAmount);
    }

    [Fact]
    public void BuiltInConfigWithoutFile()
    {
        ConfigManager c = Boot(null);
        Assert.Equal(300f, c.GetLevel("level1").GoldTime);
        Assert.Equal(new Dictionary<R, int> { { R.MONEY, 5 }, { R.FOOD, 2 } }, c.GetActionConfig("actions.worker"));
    }

    /// <summary>Skipped lines, trimmed game keys, vectors, defaults; spaces break level and action keys.</summary>
    [Fact]
    public void LineAndKeyRules()
    {
        // Each line tests one rule: a '#' comment, a blank line, a second '=' in a value, padding,
        // an empty value, a three-part and a two-part vector, level keys in any order, a padded
        // level key and padded action pairs.
        ConfigManager c = Boot("# game.c=1\n\ngame.two=a=b\ngame.pad = 25 \ngame.flag=true\ngame.empty=\n" +
            "game.scale.v=1,2,3\ngame.scale.short=1,2\nlevel.2.time.silver=70\nlevel.2.main.Stone=4\nlevel.2.time.gold=60\n" +
            "level.3.time.gold = 50\nactions.x=Wood:1, stone : 2\nactions.y =wood:1\n");
        Assert.Null(c.GetGameParam("game.c"));
        // A value holding another '=' leaves game.two unset.
        Assert.Null(c.GetGameParam("game.two"));
        Assert.Equal(25f, c.GetFloatGameParam("game.pad"));
        // A missing float parameter gives -1 unless a default is passed.
        Assert.Equal(-1f, c.GetFloatGameParam("game.none"));
        Assert.Equal(3f, c.GetFloatGameParam("game.none", 3f));
        Assert.True(c.GetBool("game.flag"));
        Assert.False(c.GetBool("game.empty"));
        Assert.Equal(new Vector3(1, 2, 3), c.GetVector3GameParam("game.scale.v"));
        // A vector needs three parts, so '1,2' falls back to Vector3.one.
        Assert.Equal(Vector3.one, c.GetVector3GameParam("game.scale.short"));
        LevelConfig two = c.GetLevel("level2");
        // Gold comes after silver in the file, so level keys are gathered whatever their line
        // order.
        Assert.Equal(new[] { 60f, 70f }, new[] { two.GoldTime, two.SilverTime });
        Assert.Equal(4, two.MainBuildingResources[R.STONE]);
        // The space before '=' spoils the level key, so level3 keeps a gold time of 0.
        Assert.Equal(0f, c.GetLevel("level3").GoldTime);
        // Resource names match whatever their case, and spaces around names and amounts are
        // ignored.
        Assert.Equal(new Dictionary<R, int> { { R.WOOD, 1 }, { R.STONE, 2 } }, c.GetActionConfig("actions.x"));
        // A space before '=' in an action key leaves it unset.
        Assert.Null(c.GetActionConfig("actions.y"));
    }

    /// <summary>Decimals take a dot in a locale with a decimal comma too.</summary>
    [Fact]
    public void DecimalDotWhateverTheLocale()
    {
        // The culture is changed for the whole process and restored in finally, so a failed
        // assertion cannot leave later tests under the comma locale.
        CultureInfo system = CultureInfo.CurrentCulture;
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        // With '.' as the group separator, a culture-dependent parse would read '1.5' as 15.
        // Passing therefore shows the values are parsed with a fixed culture.
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            ConfigManager c = Boot("game.delay=1.5\ngame.scale.v=0.5,2,3\nlevel.2.time.gold=60.5\n");
            Assert.Equal(1.5f, c.GetFloatGameParam("game.delay"));
            Assert.Equal(new Vector3(0.5f, 2, 3), c.GetVector3GameParam("game.scale.v"));
            Assert.Equal(60.5f, c.GetLevel("level2").GoldTime);
        }
        finally
        {
            CultureInfo.CurrentCulture = system;
        }
    }

    /// <summary>A duplicate or bad entry throws in Awake: logged, the rest of the file unread.</summary>
    [Fact]
    public void BadEntryStopsReading()
    {
        foreach (var (bad, exception) in new[] { ("game.a=1\ngame.a=2", "Argument"), ("level.1.main.wood=1\nlevel.1.main.wood=2", "Argument"),
            ("level.1.main.gems=1", "Argument"), ("actions.w=wood:1,", "IndexOutOfRange") })
        {
            // game.after follows the bad line, so its absence shows reading stopped at the throw
            // rather than skipping just that line.
            ConfigManager c = Boot(bad + "\ngame.after=1\n");
            Assert.StartsWith("ERROR " + exception + "Exception", Assert.Single(Play.Errors()));
            Assert.Null(c.GetGameParam("game.after"));
            // The exception is only logged, and the boot still reaches the Map scene.
            Assert.Equal("Map", Application.loadedLevelName);
        }
    }

    /// <summary>Titles use the Order: Marker26 holds level37, the levels after it shift by one.</summary>
    [Fact]
    public void LevelTitlesFromMarkerTable()
    {
        Play.Boot(d =>
        {
            Directory.CreateDirectory(d + "/Localization/en");
            File.WriteAllText(d + "/Localization/en/texts.xml", "<strings><string id=\"localization.font\" text=\"en\"/>" +
                "<string id=\"level26.title\" text=\"Ford\"/><string id=\"level37.title\" text=\"Wrong\"/></strings>");
        });
        Assert.Equal("level26", ConfigManager.GetSceneNameWithOrderByLevelName("level37"));
        // Title keys follow the order too, so level26 shifts to level27.title.
        Assert.Equal("level27.title", ConfigManager.GetLevelTitle("level26"));
        // A level outside the order gives an empty name, leaving only the suffix.
        Assert.Equal(".title", ConfigManager.GetLevelTitle("level99"));
        MapMarker marker = Play.Get<MapMarker>("Marker26");
        // The marker's title resolves to Ford, the level26.title text, not the level37.title one.
        Assert.Equal("Ford", ConfigManager.GetScneneNameWithOrder(marker));
        marker.SceneName = "Nowhere";
        Assert.Equal(string.Empty, ConfigManager.GetScneneNameWithOrder(marker));
    }
}
