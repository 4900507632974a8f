/*
 * Checks how BMFont files named in a font map are linked into the six tk2d fonts. Each test boots
 * a fresh game through Play and reads the linked font data through Fonts(). It then asserts line
 * heights, the advance of 'A', text mesh sizes, the rules for map lines, and that a broken map
 * stops the boot.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 3: the font map (FontLoader), BMFont linking into tk2d fonts (FontLinker).</summary>
public class FontsTests
{
    /// <summary>
    /// Reads the links on every call, so the result reflects the latest linking. Tests index it in
    /// this order: 0 is Calibri 32 and 2 is Casanova 32.
    /// </summary>
    private static tk2dFontData[] Fonts()
    {
        FontLinker f = FontLinker.GetInstance();
        return new[] { f.LinkCalibri32, f.LinkCalibriBold32, f.LinkCasanova32, f.LinkKautivaPro32, f.LinkKautivaPro38, f.LinkKautivaProOutline48 }
            .Select(font => font.data).ToArray();
    }

    /// <summary>Map.txt links XML (28/12) and text (40/20) fonts; level1's displays use the first.</summary>
    [Fact]
    public void ShippedFontsLinkedAndUsed()
    {
        Play.Level1();
        // The heights 28, 28, 40, 40, 28, 40 mean the first, second and fifth links got the XML
        // placeholder and the rest got the text one.
        Assert.Equal(new[] { 28f, 28f, 40f, 40f, 28f, 40f }, Fonts().Select(d => d.lineHeight));
        Assert.Equal(new[] { 12f, 12f, 20f, 20f, 12f, 20f }, Fonts().Select(d => d.chars['A'].advance));
        tk2dTextMesh wood = Play.Get<tk2dTextMesh>("wood");
        Assert.Same(Fonts()[0], wood.font);
        // Each character advances 12 and the line is 28 high, so a text of n characters measures
        // (12n, 28, 0).
        Assert.Equal(new Vector3(12 * wood.text.Length, 28, 0), wood.meshSize);
    }

    /// <summary>Linking a font, one without a material too, re-measures the text meshes already made with it.</summary>
    [Fact]
    public void LinkingRemeasuresTextMeshes()
    {
        string dir = Play.Boot();
        // "abc" in Casanova 32 (the text placeholder) measures 3 × 20 = 60 wide and 40 high.
        tk2dTextMesh mesh = new GameObject("probe").AddComponent<tk2dTextMesh>();
        mesh.font = Fonts()[2];
        mesh.text = "abc";
        mesh.Commit();
        Assert.Equal(new Vector3(60, 40, 0), mesh.meshSize);
        // Clears the material so the relink below also covers a font without one.
        FontLinker.GetInstance().LinkCasanova32.material = null;
        // Relinks index 2 to the XML placeholder. The mesh is re-measured without another Commit,
        // to 3 × 12 = 36 by 28.
        FontLinker.GetInstance().SetLink(Path.Combine(dir, "Fonts", "en", "placeholder_xml.fnt"), 2);
        Assert.Equal(new Vector3(36, 28, 0), mesh.meshSize);
    }

    /// <summary>Folder from localization.font; comments, bad lines skipped; multi-page fonts unlinked.</summary>
    [Fact]
    public void MapRulesAndFolderFromTexts()
    {
        // The prepare step writes files before the Boot scene loads, so the map is read from them.
        Play.Boot(d =>
        {
            string en = d + "/Fonts/en/";
            // Copies of the placeholders that declare two pages, in both the XML and the text
            // format.
            File.WriteAllText(en + "multi_xml.fnt", File.ReadAllText(en + "placeholder_xml.fnt").Replace("pages=\"1\"", "pages=\"2\""));
            File.WriteAllText(en + "multi_text.fnt", File.ReadAllText(en + "placeholder_text.fnt").Replace("pages=1", "pages=2"));
            Directory.CreateDirectory(d + "/Fonts/xx");
            Directory.CreateDirectory(d + "/Localization/en");
            // localization.font set to "xx" makes the loader read Fonts/xx/Map.txt instead of the
            // en folder.
            File.WriteAllText(d + "/Localization/en/texts.xml", "<strings><string id=\"localization.font\" text=\"xx\"/></strings>");
            // Two comment lines, a line with no '=', and a line with two '=' are all skipped
            // without an error. That is why CASANOVA_32 counts only once.
            File.WriteAllText(d + "/Fonts/xx/Map.txt", "#k=v\n#k=v\nbad line\nCASANOVA_32=a=b\nCALIBRI_32_BOLD=../en/multi_xml.fnt\n" +
                "CASANOVA_32=../en/multi_text.fnt\n" + string.Join("\n", new[] { "CALIBRI_32", "KAUTIVA_PRO_32", "KAUTIVA_PRO_38_OUTLINE",
                "KAUTIVA_PRO_48_OUTLINE" }.Select(k => k + "=../en/placeholder_text.fnt")));
        });
        // CALIBRI_32_BOLD and CASANOVA_32 point at two-page files and stay unlinked, so their line
        // height is 0.
        Assert.Equal(new[] { 40f, 0f, 0f, 40f, 40f, 40f }, Fonts().Select(d => d.lineHeight));
        Assert.Equal("Map", Application.loadedLevelName);
        Assert.Empty(Play.Errors());
    }

    /// <summary>No Map.txt, a missing or repeated key: Preloader.Start throws, the map never shows.</summary>
    [Fact]
    public void BadMapStopsBoot()
    {
        // Three cases: a missing map, a map that lacks the other keys, and a repeated key. Each
        // one throws its own exception type.
        foreach (var (map, exception) in new[] { (null, "NullReference"), ("CALIBRI_32=placeholder_xml.fnt", "KeyNotFound"), ("k=1\nk=1", "Argument") })
        {
            Play.Boot(d =>
            {
                string file = d + "/Fonts/en/Map.txt";
                if (map == null) File.Delete(file); else File.WriteAllText(file, map);
            });
            Play.Do("wait 1");
            // Exactly one error is logged, and it names the exception thrown from the boot.
            Assert.StartsWith("ERROR " + exception + "Exception", Assert.Single(Play.Errors()));
            Assert.Equal("Boot", Application.loadedLevelName);
        }
    }
}
