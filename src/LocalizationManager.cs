using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// MyGame localization manager
/// It reads a XML file, parse all data there
/// and stores all pairs <Key, text>
/// There is a GetValue method for your text
/// via access from another class
/// Call the GetValue("left_key"); static method and read your text
/// all texts are dependent on user language setting
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    // path for the config file
    private const string TextsFileResource = "Localization/texts";

    //xml attributes
    private const string AttributeId = "id";
    private const string AttributeText = "text";

    //xml tags
    private const string StringTag = "string";

    /// <summary>
    /// Set in Awake, so the last manager to wake wins; GetInstance only searches the scene while
    /// this is null.
    /// </summary>
    private static LocalizationManager _instance;

    private TextAsset _configFile;
    private XmlDocument _textStream;

    private StreamReader _stream;

    /// <summary>
    /// Counts the distinct ids starting with "advice"; a duplicate id is skipped before it is
    /// counted.
    /// </summary>
    public int AdviceCount;

    private bool _initialized;
    // storage for all localized text
    private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();


    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        _instance = this;

        // The whole document is parsed into memory here, so DisposeFiles can close the stream
        // afterwards without losing texts.
        ReadConfigFile();
        ReadConfig();

        DisposeFiles();
    }

    private void ReadConfigFile()
    {
        try
        {
            string localization = ConfigManager.GetInstance().GetString("game.localization");
            // Example: language "en" gives <dataPath>/../Localization/en/texts.xml, a folder
            // beside the data folder. Any exception here (missing setting, missing file, bad XML)
            // falls through to the built-in texts.
            string textsPath = Application.dataPath + "/../Localization/" + localization + "/texts.xml";

            _stream = new StreamReader(textsPath, Encoding.UTF8);

            _textStream = new XmlDocument();
            _textStream.Load(_stream);

            Logger.Log("= Get Localization Data From External Path =" + textsPath);

            return;
        }
        catch (System.Exception e)
        {
            Logger.Log(e);
        }

        // The built-in texts asset must exist; if it is missing, _configFile is null and reading
        // its bytes throws.
        _configFile = (TextAsset) Resources.Load(TextsFileResource);

        _textStream = new XmlDocument();
        _textStream.Load(new MemoryStream(_configFile.bytes));
    }

    private void DisposeFiles()
    {
        if (_stream != null)
        {
            _stream.Dispose();
            _stream.Close();
        }
    }

    // read all localized texts
    private void ReadConfig()
    {
        if (_initialized)
        {
            return;
        }

        _texts.Clear();

        //main read
        
        XmlNodeList strings = _textStream.GetElementsByTagName(StringTag);

        // The first occurrence of an id wins. Nodes without an id are skipped, and a missing text
        // attribute stores an empty string.
        foreach (XmlNode node in strings)
        {
            if (node == null || node.Attributes == null)
            {
                continue;
            }

            
            XmlAttribute xmlAttributeId = node.Attributes[AttributeId];
            XmlAttribute xmlAttributeText = node.Attributes[AttributeText];
            
            if (xmlAttributeId != null)
            {
                if (_texts.ContainsKey(xmlAttributeId.Value)) //find duplicate
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(xmlAttributeId.Value))
                {
                    if(xmlAttributeId.Value.StartsWith("advice")) AdviceCount++;
                }

                _texts.Add(xmlAttributeId.Value, xmlAttributeText != null ? xmlAttributeText.Value : string.Empty);
            }
        }

        _initialized = true;

        Logger.Log("= Read Texts =");
    }

    // we need only one localization manager in project
    public static LocalizationManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = (LocalizationManager) FindObjectOfType(typeof (LocalizationManager));
        }

        return _instance;
    }


    // method which should be used to get localized text in your classes
    // returns the key itself if there is no
    // key in xml    
    public string Get(string key)
    {
        // A null key gives an empty string, an unknown key gives the key back, and a stored empty
        // text stays empty.
        if (key == null)
        {
            return string.Empty;
        }

        string value;
        _texts.TryGetValue(key, out value);

        if (value == null)
        {
            //no value for key
            return key; // return the key itselft
        }

        return value;
    }

    public string Get(string key, int charCount)
    {
        string text = Get(key);

        // Empty text or a non-positive charCount skips the split and returns the text unchanged.
        if (string.IsNullOrEmpty(text) || charCount <= 0)
        {
            return text;
        }

        // cut text if necessary
        if (!string.IsNullOrEmpty(text))
        {
            return Util.SplitText(text, charCount);
        }

        return string.Empty;
    }

    // for debug
    public void Print()
    {
    }
}
