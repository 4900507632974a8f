using System.IO;
using System.Linq;
using Xunit;

/// <summary>Job 2: the texts (LocalizationManager), wrapped text and the advice.</summary>
public class TextsTests
{
    private static LocalizationManager Boot(string lang, string strings)
    {
        Play.Boot(d =>
        {
            File.WriteAllText(d + "/config.txt", "game.localization=" + lang + "\n");
            if (strings == null) return;
            Directory.CreateDirectory(d + "/Localization/" + lang);
            File.WriteAllText(d + "/Localization/" + lang + "/texts.xml", "<strings><string id=\"localization.font\" text=\"en\"/>" + strings + "</strings>");
        });
        return LocalizationManager.GetInstance();
    }

    /// <summary>The language folder named by game.localization replaces the built-in texts.</summary>
    [Fact]
    public void LanguageFileFromConfig()
    {
        LocalizationManager texts = Boot("de", "<string id=\"options.title\" text=\"Optionen\"/>");
        Assert.Equal("Optionen", texts.Get("options.title"));
        Assert.Equal("advice1", texts.Get("advice1"));
    }

    /// <summary>A missing or broken language file falls back to the built-in texts.</summary>
    [Fact]
    public void BuiltInTextsWhenFileMissingOrBroken()
    {
        foreach (string strings in new[] { null, "<string id=\"x\"" })
        {
            LocalizationManager texts = Boot("de", strings);
            Assert.Equal("Talk to everyone. Most goals start with a conversation.", texts.Get("advice2"));
            Assert.Equal(5, texts.AdviceCount);
        }
    }

    /// <summary>First id wins, no text or null key gives "", unknown keys echo; wrapping.</summary>
    [Fact]
    public void KeyRulesAndWrapping()
    {
        LocalizationManager texts = Boot("en", "<string id=\"a\" text=\"first\"/><string id=\"a\" text=\"second\"/><string id=\"notext\"/>" +
            "<string text=\"orphan\"/><string id=\"long\" text=\"aaa bbb ccc dddddddd e\"/>");
        Assert.Equal("first", texts.Get("a"));
        Assert.Equal(string.Empty, texts.Get("notext"));
        Assert.Equal("unknown.key", texts.Get("unknown.key"));
        Assert.Equal(string.Empty, texts.Get(null));
        Assert.Equal("aaa bbb\nccc\ndddddddd\ne", texts.Get("long", 7));
        Assert.Equal("aaa bbb ccc dddddddd e", texts.Get("long", 0));
    }

    /// <summary>Only distinct "advice" ids count, and GetAdvice picks among them.</summary>
    [Fact]
    public void AdviceCountAndPick()
    {
        LocalizationManager texts = Boot("en", "<string id=\"advice1\" text=\"A1\"/><string id=\"advice1\" text=\"again\"/>" +
            "<string id=\"advice2\" text=\"A2\"/><string id=\"tip\" text=\"T\"/>");
        Assert.Equal(2, texts.AdviceCount);
        string[] picked = Enumerable.Range(0, 40).Select(i => Util.GetAdvice()).Distinct().OrderBy(s => s).ToArray();
        Assert.Equal(new[] { "A1", "A2" }, picked);
    }
}
