/*
 * Rebuilds tk2d font data at run time from BMFont descriptions and images kept in an external
 * folder. Awake records six font slots from the inspector fields. SetPath fixes, once, the folder
 * that image names resolve against, and SetLink passes a description file to LinkCommit for one
 * slot. LinkCommit makes sure the font has a material with a writable texture. ParseBMFont then
 * reads the file as XML, or failing that as BMFont text, loads the image into that texture, and
 * converts pixel metrics into world-unit glyph, UV and kerning tables. LinkCommit finally copies
 * material settings into the font data and re-initialises text meshes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using Console = System.Console;

/// <summary>
/// Класс устанавливает связи с необходимыми шрифтами
/// </summary>
public class FontLinker : MonoBehaviour {

    /// <summary>
    /// One glyph record in the description's pixel units, before conversion to world units.
    /// </summary>
    private class IntChar
    {
        public int id;
        public int x;
        public int y;
        public int width;
        public int height;
        public int xoffset;
        public int yoffset;
        public int xadvance;
    }

    /// <summary>
    /// A kerning pair in pixels between the glyph ids first and second.
    /// </summary>
    private class IntKerning
    {
        public int first;
        public int second;
        public int amount;
    }

    /// <summary>
    /// The parsed description: texture size, line height, the single page image name, and every
    /// glyph and kerning record in file order.
    /// </summary>
    private class IntFontInfo
    {
        public int scaleW;
        public int scaleH;
        public int lineHeight;
		public string MapFileName = string.Empty;

        public List<IntChar> chars = new List<IntChar>();
        public List<IntKerning> kernings = new List<IntKerning>();
    }

    /// <summary>
    /// Awake copies these inspector slots into linkFonts in this order, which sets the index that
    /// SetLink expects.
    /// </summary>
    public tk2dFont LinkCalibri32;
    public tk2dFont LinkCalibriBold32;
    public tk2dFont LinkCasanova32;
    public tk2dFont LinkKautivaPro32;
	public tk2dFont LinkKautivaPro38;
	public tk2dFont LinkKautivaProOutline48;

    private static FontLinker instace;
    /// <summary>
    /// Indices 0 to 5 follow the order of assignment in Awake; any other index makes SetLink throw.
    /// </summary>
    private readonly tk2dFont[] linkFonts = new tk2dFont[6];
	/// <summary>
	/// Folder prefix put in front of the page image name; set once through SetPath.
	/// </summary>
	private string _path = string.Empty;

    private void Awake() {
        instace = this;
        linkFonts[0] = LinkCalibri32;
        linkFonts[1] = LinkCalibriBold32;
        linkFonts[2] = LinkCasanova32;
        linkFonts[3] = LinkKautivaPro32;
		linkFonts[4] = LinkKautivaPro38;
		linkFonts[5] = LinkKautivaProOutline48;
    }

    public static FontLinker GetInstance() {
        return instace;
    }

    public void SetLink(string FileName, int index) {
        // index selects the slot, and FileName is the full path of the description file.
        LinkCommit(linkFonts[index], FileName);
    }

	public bool PathIsSet()
	{
		return !string.IsNullOrEmpty(_path);
	}

	public void SetPath(string val)
	{
		// Only the first non-empty value sticks; later calls are ignored.
		if(string.IsNullOrEmpty(_path))
		{
			_path = val;
		}
	}

	/// <summary>
	/// Uses the two-texture shader when the font has a gradient texture and the single-texture
	/// shader otherwise.
	/// </summary>
	public Shader GetShader(bool gradient)
	{
		if(gradient)
		{
			return Shader.Find("tk2d/Blend2TexVertexColor");
		}
		else
		{
			return Shader.Find("tk2d/BlendVertexColor");
		}
	}

	public void LinkCommit(tk2dFont gen, string path) {
		if (gen.material == null) {
			// A 1x1 Texture2D is needed as a placeholder because ParseBMFont loads the glyph image
			// into material.mainTexture through a Texture2D cast.
			gen.material = new Material(GetShader(gen.gradientTexture != null));
			gen.material.mainTexture = new Texture2D(1, 1);
		}
		// Without data there is nothing to fill, and the material created above stays.
		if (gen.data == null) {
			Logger.Log("Font data is null for " + path);
			return;
		}
		// When parsing returns false the glyph tables keep their previous contents, but the
		// material sync below still runs.
		ParseBMFont(path, gen.data, gen);
		// Brings the shader, main texture and gradient texture in line with the font's current
		// settings, assigning only values that differ.
		if (gen.manageMaterial) {
			var shader = GetShader(gen.gradientTexture != null);
			if (gen.material.shader != shader) {
				gen.material.shader = shader;
			}
			if (gen.material.mainTexture != gen.texture) {
				gen.material.mainTexture = gen.texture;
			}
			if (gen.gradientTexture != null && gen.gradientTexture != gen.material.GetTexture("_GradientTex")) {
				gen.material.SetTexture("_GradientTex", gen.gradientTexture);
			}
		}
		gen.data.material = gen.material;
		// The data carries its own copy of the gradient settings, which text meshes read from the
		// data rather than from the font.
		gen.data.textureGradients = (gen.gradientTexture != null);
		gen.data.gradientCount = gen.gradientCount;
		gen.data.gradientTexture = gen.gradientTexture;

		// relink all textmeshes. initialization order means they can be linked before
		// they are initialized
		var meshes = Resources.FindObjectsOfTypeAll(typeof (tk2dTextMesh)) as tk2dTextMesh[];
		// Init(true) rebuilds each mesh from the updated data; FindObjectsOfTypeAll also returns
		// inactive objects.
		foreach (tk2dTextMesh m in meshes) {
			m.Init(true);
		}
	}

    /// <summary>
    /// A missing element or attribute throws here, which ParseBMFont treats as 'not XML' and
    /// retries as text. More than one page returns null with no retry.
    /// </summary>
    private IntFontInfo ParseBMFontXml(XmlDocument doc)
    {
        var fontInfo = new IntFontInfo();

        XmlNode info = doc.SelectSingleNode("/font/common");
        fontInfo.scaleW = ReadIntAttribute(info, "scaleW");
        fontInfo.scaleH = ReadIntAttribute(info, "scaleH");
        fontInfo.lineHeight = ReadIntAttribute(info, "lineHeight");
        int pages = ReadIntAttribute(info, "pages");
        if (pages != 1)
        {
            return null;
        }

        // Only the first page is read, and the pages check above makes it the only one.
        XmlNode page = doc.SelectNodes("/font/pages/page")[0];
        fontInfo.MapFileName = ReadStringAttribute(page, "file");

        foreach (XmlNode charNode in doc.SelectNodes("/font/chars/char"))
        {
            var fontChar = new IntChar();
            fontChar.id = ReadIntAttribute(charNode, "id");
            fontChar.x = ReadIntAttribute(charNode, "x");
            fontChar.y = ReadIntAttribute(charNode, "y");
            fontChar.width = ReadIntAttribute(charNode, "width");
            fontChar.height = ReadIntAttribute(charNode, "height");
            fontChar.xoffset = ReadIntAttribute(charNode, "xoffset");
            fontChar.yoffset = ReadIntAttribute(charNode, "yoffset");
            fontChar.xadvance = ReadIntAttribute(charNode, "xadvance");
            fontInfo.chars.Add(fontChar);
        }

        foreach (XmlNode kerningNode in doc.SelectNodes("/font/kernings/kerning"))
        {
            var kerning = new IntKerning();
            kerning.first = ReadIntAttribute(kerningNode, "first");
            kerning.second = ReadIntAttribute(kerningNode, "second");
            kerning.amount = ReadIntAttribute(kerningNode, "amount");
            fontInfo.kernings.Add(kerning);
        }

        return fontInfo;
    }

    /// <summary>
    /// Example: for the tokens 'char', 'id=65' and 'xoffset=2', key 'id' returns '65', while key
    /// 'x' matches nothing because the pattern is 'x='. A token equal to just 'key=' is skipped
    /// too, and the empty result then makes int.Parse throw in the callers.
    /// </summary>
    private string FindKeyValue(string[] tokens, string key)
    {
        var pattern = key + "=";

        for (int i = 0; i < tokens.Length; i++)
        {
            if (tokens[i].Length > pattern.Length && tokens[i].Substring(0, pattern.Length) == pattern)
            {
                return tokens[i].Substring(pattern.Length);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Reads the text form line by line and dispatches on the first space-separated word: common,
    /// page, char or kerning. Other lines, such as info, are ignored.
    /// </summary>
    private IntFontInfo ParseBMFontText(string path)
    {
        var fontInfo = new IntFontInfo();

        //Открываем файл с использованием кодирования для того, чтобы прочитать путь к картинке в кирилице
        var textStream = new StreamReader(path, System.Text.Encoding.UTF8);

        string line = null;
        while ((line = textStream.ReadLine()) != null)
        {
            // Runs of spaces add only empty tokens, which FindKeyValue never matches.
            string[] tokens = line.Split(' ');
            if (tokens[0] == "common")
            {
                fontInfo.lineHeight = int.Parse(FindKeyValue(tokens, "lineHeight"));
                fontInfo.scaleW = int.Parse(FindKeyValue(tokens, "scaleW"));
                fontInfo.scaleH = int.Parse(FindKeyValue(tokens, "scaleH"));
                int pages = int.Parse(FindKeyValue(tokens, "pages"));
                if (pages != 1)
                {
                    //Support only single page fonts
                    textStream.Close();
                    // The stream is closed before this early return because the return skips the
                    // Close at the end.
                    return null;
                }
            }
            else
            {
                if (tokens[0] == "page")
                {
					fontInfo.MapFileName = FindKeyValue(tokens, "file");

                    // A quoted value such as "font_0.png" loses its first and last characters; an
                    // empty file value makes this index throw.
                    if (fontInfo.MapFileName[0] == '"')
                    {
                        fontInfo.MapFileName = fontInfo.MapFileName.Substring(1, fontInfo.MapFileName.Length - 2);
                    }
                }
                else
                {
                    if (tokens[0] == "char")
                    {
                        var fontChar = new IntChar();
                        fontChar.id = int.Parse(FindKeyValue(tokens, "id"));
                        fontChar.x = int.Parse(FindKeyValue(tokens, "x"));
                        fontChar.y = int.Parse(FindKeyValue(tokens, "y"));
                        fontChar.width = int.Parse(FindKeyValue(tokens, "width"));
                        fontChar.height = int.Parse(FindKeyValue(tokens, "height"));
                        fontChar.xoffset = int.Parse(FindKeyValue(tokens, "xoffset"));
                        fontChar.yoffset = int.Parse(FindKeyValue(tokens, "yoffset"));
                        fontChar.xadvance = int.Parse(FindKeyValue(tokens, "xadvance"));
                        fontInfo.chars.Add(fontChar);
                    }
                    else
                    {
                        if (tokens[0] == "kerning")
                        {
                            var kerning = new IntKerning();
                            kerning.first = int.Parse(FindKeyValue(tokens, "first"));
                            kerning.second = int.Parse(FindKeyValue(tokens, "second"));
                            kerning.amount = int.Parse(FindKeyValue(tokens, "amount"));
                            fontInfo.kernings.Add(kerning);
                        }
                    }
                }
            }
        }

        textStream.Close();

        return fontInfo;
    }

    /// <summary>
    /// Returns false when the description yields no glyphs or has several pages; otherwise fills
    /// bmFont and the source's texture and glyph count.
    /// </summary>
    private bool ParseBMFont(string path, tk2dFontData bmFont, tk2dFont source) {
        //парсим конфигурацию шрифта
        IntFontInfo fontInfo = null;
        try {
            var doc = new XmlDocument();
            // With no resolver, DTDs and external entities named in the file are not resolved.
            doc.XmlResolver = null;
            // Any exception here or inside ParseBMFontXml, a non-XML file included, sends the file
            // to the text parser.
            doc.Load(path);
            fontInfo = ParseBMFontXml(doc);
        } catch (Exception) {
            fontInfo = ParseBMFontText(path);
        }

        if (fontInfo == null || fontInfo.chars.Count == 0) {
            return false;
        }

        float textureWidth = fontInfo.scaleW;
        float textureHeight = fontInfo.scaleH;
        float lineHeight = fontInfo.lineHeight;

        // Converts pixels to world units: targetOrthoSize 1 and targetHeight 640 give 2/640 =
        // 0.003125, so a 32-pixel line height becomes 0.1.
        float invOrthoSize = 2.0f * source.targetOrthoSize / source.targetHeight;
        //Grab source texture
		var texture = new WWW("file://" + _path + fontInfo.MapFileName);
		// Busy-waits on the main thread until the local file has been read.
		while (!texture.isDone) { }
		// Fills the placeholder texture from the image, resizing it to the image's dimensions.
		texture.LoadImageIntoTexture((Texture2D)source.material.mainTexture);
		source.texture = source.material.mainTexture;

        //First we must properly set the line height for this font on the fontdata
        bmFont.lineHeight = lineHeight * invOrthoSize;

        //Now we need to create the dictionary of chars
        //Figure out how much space we really need by accessing the value.id of the last entry
        source.numCharacters = fontInfo.chars.Count - 1;
        // The size is the last glyph id plus one, so ids must ascend in file order. A last id of
        // 1105 gives 1106 slots, and the check below drops any glyph with a higher id.
        source.numCharacters = fontInfo.chars[source.numCharacters].id + 1;

        //Create array of tk2dFontChars with this amount of space
        var fontChars = new tk2dFontChar[source.numCharacters];

        int minIndex = 0x10000; //Begin with invalid values so that we can determine when no corresponding entries exist
        int maxIndex = 0;
        int charCount = 0;
        float maxAdvance = 0;

        foreach (IntChar fc in fontInfo.chars) {
            var charInfo = new tk2dFontChar();
        	int charId = fc.id;
        	int tmpX = fc.x;
        	int tmpY = fc.y;
        	int tmpWidth = fc.width;
        	int tmpHeight = fc.height;
        	int tmpXOffset = fc.xoffset;
        	int tmpyOffset = fc.yoffset;
        	int tmpXAdvance = fc.xadvance;

            //Set up position info, the things that help us assemble the character out of vertices
            float offsetX = tmpXOffset*invOrthoSize;
            // BMFont yoffset counts down from the top of the line: with lineHeight 32, yoffset 4,
            // height 20 and scale 0.1, p0.y is 2.8 and p1.y is 0.8.
            float offsetY = (lineHeight - tmpyOffset)*invOrthoSize;

            charInfo.p0 = new Vector3(offsetX, offsetY, 0);
            charInfo.p1 = new Vector3(offsetX + tmpWidth*invOrthoSize, offsetY - tmpHeight*invOrthoSize, 0);

            // Without the flip, v is measured from the bottom. A glyph at x 64, y 0, 16 by 32
            // pixels on a 256 by 256 texture gives uv0 (0.25, 1) and uv1 (0.3125, 0.875).
            if (source.flipTextureY) {
                charInfo.uv0 = new Vector2(tmpX/textureWidth, tmpY/textureHeight);
                charInfo.uv1 = new Vector2(charInfo.uv0.x + tmpWidth/textureWidth, charInfo.uv0.y + tmpHeight/textureHeight);
            } else {
                charInfo.uv0 = new Vector2(tmpX/textureWidth, 1.0f - tmpY/textureHeight);
                charInfo.uv1 = new Vector2(charInfo.uv0.x + tmpWidth/textureWidth, charInfo.uv0.y - tmpHeight/textureHeight);
            }

            charInfo.advance = tmpXAdvance*invOrthoSize;

            // The largest advance becomes largestWidth below.
            maxAdvance = Mathf.Max(charInfo.advance, maxAdvance);

            if (source.gradientTexture != null) {
                // Every glyph gets the first of gradientCount vertical bands; with 4 bands, u runs
                // from 0 to 0.25 over the full height.
                float gradScale = 1.0f / source.gradientCount;

                float leftX = 0.0f * gradScale;
                float rightX = 1.0f * gradScale;

                float topY = 1.0f;
                float bottomY = 0.0f;

                charInfo.gradientUv = new Vector2[4] {
                    new Vector2(leftX, topY),
                    new Vector2(rightX, topY),
                    new Vector2(leftX, bottomY),
                    new Vector2(rightX, bottomY),
                };
            }

            //Save the tk2dFontChar
            if (charId < source.numCharacters) {
                maxIndex = (charId > maxIndex) ? charId : maxIndex;
                minIndex = (charId < minIndex) ? charId : minIndex;
                // Slots are indexed by glyph id, so gaps stay null until the blank fill below.
                fontChars[charId] = charInfo;
                charCount++;
            }
        }

        // This needs at least 123 slots, because index 122 (z) is read. A missing letter shares
        // the other case's glyph object rather than a copy of it.
        if (source.dupeCaps) {
            //Duplicate missing lowercase or uppercase characters
            for (int i = 65; i <= 90; i++)
            { //A-Z
                int lc = i + 32;
                if (fontChars[lc] == null)
                {
                    fontChars[lc] = fontChars[i];
                }
                else
                {
                    if (fontChars[i] == null)
                    {
                        fontChars[i] = fontChars[lc];
                    }
                }
            }
        }

        //Set the maximum advance
        bmFont.largestWidth = maxAdvance;

        //Take the array and convert it into tk2dPackedFontChars
        bmFont.chars = new tk2dFontChar[source.numCharacters];
        // Copies the array and fills every gap with an empty glyph, so lookups by id never return
        // null.
        for (int i = 0; i < source.numCharacters; i++) {
            bmFont.chars[i] = fontChars[i];
            if (bmFont.chars[i] == null) {
                bmFont.chars[i] = new tk2dFontChar(); //Create blank characters where a character does not otherwise exist
            }
        }

        //Kerning
        bmFont.kerning = new tk2dFontKerning[fontInfo.kernings.Count];
        for (int i = 0; i < bmFont.kerning.Length; i++)
        {
            var k = new tk2dFontKerning();
            k.c0 = fontInfo.kernings[i].first;
            k.c1 = fontInfo.kernings[i].second;
            // Only the amount is scaled to world units; c0 and c1 stay glyph ids.
            k.amount = fontInfo.kernings[i].amount * invOrthoSize;
            bmFont.kerning[i] = k;
        }

		return true;
    }

    //AttributeReaders
    private int ReadIntAttribute(XmlNode node, string attribute) {
        // Parses with invariant rules; a missing attribute throws, which sends ParseBMFont to the
        // text parser.
        return int.Parse(node.Attributes[attribute].Value, NumberFormatInfo.InvariantInfo);
    }

    private string ReadStringAttribute(XmlNode node, string attribute)
    {
        return node.Attributes[attribute].Value;
    }

    private float ReadFloatAttribute(XmlNode node, string attribute) {
        return float.Parse(node.Attributes[attribute].Value, NumberFormatInfo.InvariantInfo);
    }

    private Vector2 ReadVector2Attributes(XmlNode node, string attributeX, string attributeY) {
        return new Vector2(ReadFloatAttribute(node, attributeX), ReadFloatAttribute(node, attributeY));
    }
}
