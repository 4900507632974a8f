/*
 * Reads a key=value settings file once at startup and serves its values through typed lookups.
 * Awake opens config.txt beside the data folder, or the bundled Config/config resource when that
 * fails. ReadConfig then routes each line by key prefix: game keys go into a shared parameter
 * dictionary, level keys into per-level LevelConfig objects, and actions keys into per-action
 * resource amounts. The stream is closed once reading ends, so every lookup works on these
 * in-memory tables. A separate static Markers table ties map marker names to a level order, a
 * level name and an optional comics scene, and the title helpers turn these into localization
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Парсер конфигурационного файла
/// </summary>
public class ConfigManager : MonoBehaviour {

	/// <summary>
	/// Resources path given without extension; it is used only when the external config.txt cannot
	/// be opened.
	/// </summary>
	private const string ConfigFileResource = "Config/config";
	/// <summary>
	/// Lines starting with this are skipped before any splitting.
	/// </summary>
	private const string CommentKey = "#";
	/// <summary>
	/// These prefixes are matched case-sensitively against the start of a line or of a key part.
	/// </summary>
	private const string GameKey = "game";
	private const string LevelKey = "level";
	private const string HintKey = "hint";
	private const string ScaleKey = "scale";
	private const string EmmiterKey = "emitter";
	
	private const string ActionsKey = "actions";

	/// <summary>
	/// The third dot-separated key part selects main-building resources or time values, and gold or
	/// silver is the fourth part under time.
	/// </summary>
	private const string MainBuildingKey = "main";
	private const string TimeKey = "time";
	private const string TimeGoldKey = "gold";
	private const string TimeSilverKey = "silver";

	/// <summary>
	/// Set in Awake, so GetInstance returns the ConfigManager that woke last.
	/// </summary>
	private static ConfigManager instance;

	/// <summary>
	/// Set only on the resource fallback, where the asset's bytes back the stream.
	/// </summary>
	private TextAsset _configFile;
	/// <summary>
	/// Open only during Awake, between ReadConfigFile and DisposeFiles.
	/// </summary>
	private StreamReader _textStream;
	/// <summary>
	/// Both ',' and ':' split action values, so 'type:amount' pairs flatten into alternating type
	/// and amount tokens.
	/// </summary>
	private static readonly char[] ResourceRequreSeparators = new[] { ',', ':' };
	private static readonly char[] VectorSeparators = new[] { ',' };
	private static readonly char[] LevelNameSeparators = new[] { '.' };
	/// <summary>
	/// A line must contain exactly one '='; with none or more than one, ReadConfig skips it.
	/// </summary>
	private static readonly char[] Separators = new[] { '=' };

	/// <summary>
	/// Keyed by the joined name from GetLevelName, for example 'level3'.
	/// </summary>
	private readonly Dictionary<string, LevelConfig> _levels = new Dictionary<string, LevelConfig>();

	/// <summary>
	/// Keyed by the whole untrimmed text to the left of '='.
	/// </summary>
	private readonly Dictionary<string, ActionsConfig> _actions = new Dictionary<string, ActionsConfig>();

	/// <summary>
	/// Values are Vector3 for keys under game.scale and trimmed strings for every other game key.
	/// </summary>
	private readonly GameConfig _game = new GameConfig();

	/// <summary>
	/// Keyed by map marker scene name, the key GetLevelInfo looks up through MapMarker.SceneName.
	/// Order builds the title keys, and Name is matched against loaded level names.
	/// </summary>
	public static readonly Dictionary<string, LevelInfo> Markers = new Dictionary<string, LevelInfo>
		{
			{ "Marker1", new LevelInfo(1, "level1", true) },
			{ "Marker2", new LevelInfo(2, "level2", true) },
			{ "Marker3", new LevelInfo(3, "level3", true) },
			{ "Marker4", new LevelInfo(4, "level4", true) },
			{ "Marker5", new LevelInfo(5, "level5", true) },
			{ "Marker6", new LevelInfo(6, "level6", true) },
			{ "Marker7", new LevelInfo(7, "level7", true) },
			{ "Marker8", new LevelInfo(8, "level8", true) },
			{ "Marker9", new LevelInfo(9, "level9", true) },
			{ "Marker10", new LevelInfo(10, "level10", true) },
			{ "Marker11", new LevelInfo(11, "level11", true) },
			{ "Marker12", new LevelInfo(12, "level12", true) },
			{ "Marker13", new LevelInfo(13, "level13", true) },
			{ "Marker14", new LevelInfo(14, "level14", true) },
			{ "Marker15", new LevelInfo(15, "level15", true) },
			{ "Marker16", new LevelInfo(16, "level16", true) },
			{ "Marker17", new LevelInfo(17, "level17", true, "Comics2") },
			{ "Marker18", new LevelInfo(18, "level18", true) },
			{ "Marker19", new LevelInfo(19, "level19", true) },
			{ "Marker20", new LevelInfo(20, "level20", true) },
			{ "Marker21", new LevelInfo(21, "level21", true) },
			{ "Marker22", new LevelInfo(22, "level22", true) },
			{ "Marker23", new LevelInfo(23, "level23", true) },
			{ "Marker24", new LevelInfo(24, "level24", true) },
			{ "Marker25", new LevelInfo(25, "level25", true) },
			{ "Marker26", new LevelInfo(26, "level37", true) },
			{ "Marker27", new LevelInfo(27, "level26", true) },
			{ "Marker28", new LevelInfo(28, "level27", true) },
			{ "Marker29", new LevelInfo(29, "level28", true) },
			{ "Marker30", new LevelInfo(30, "level29", true) },
			{ "Marker31", new LevelInfo(31, "level30", true) },
			{ "Marker32", new LevelInfo(32, "level31", true) },
			{ "Marker33", new LevelInfo(33, "level32", true) },
			{ "Marker34", new LevelInfo(34, "level33", true) },
			{ "Marker35", new LevelInfo(35, "level34", true) },
			{ "Marker36", new LevelInfo(36, "level35", true) },
			{ "Marker37", new LevelInfo(37, "level36", true) },
			{ "Marker38", new LevelInfo(38, "level38", true, "Comics3") },
			{ "Marker39", new LevelInfo(39, "level39", true, "Comics4") },
			{ "Marker40", new LevelInfo(40, "level40", true) },
			{ "Marker41", new LevelInfo(41, "level41", true) },
			{ "Marker42", new LevelInfo(42, "level42", true) },
			{ "Marker43", new LevelInfo(43, "level43", true) },
			{ "Marker44", new LevelInfo(44, "level44", true) },
			{ "Marker45", new LevelInfo(45, "level45", true) },
			{ "Marker46", new LevelInfo(46, "level46", true) },
			{ "Marker47", new LevelInfo(47, "level47", true) },
			{ "Marker48", new LevelInfo(48, "level48", true) },
			{ "Marker49", new LevelInfo(49, "level49", true) },
			{ "Marker50", new LevelInfo(50, "level50", true) },
			{ "Marker51", new LevelInfo(51, "level51", true) },
			{ "Marker52", new LevelInfo(52, "level52", true) },
			{ "Marker53", new LevelInfo(53, "level53", true) },
			{ "Marker54", new LevelInfo(54, "level54", true) },
			{ "Marker55", new LevelInfo(55, "level55", true) }
		};

	/// <summary>
	/// Describes one map level; Comics stays null unless the four-argument constructor is used.
	/// </summary>
	public class LevelInfo
	{
		public int 		Order;
		public string 	Name;
		public bool		IsActive;
		public MapMarker Marker;
		public string	Comics;
		public LevelInfo(int order, string name, bool isActive)
		{
			Order 		= order;
			Name 		= name;
			IsActive 	= isActive;
		}

		public LevelInfo(int order, string name, bool isActive, string comicsScene)
		{
			Order 		= order;
			Name 		= name;
			IsActive 	= isActive;
			Comics 		= comicsScene;
		}
	}

	/// <summary>
	/// Order matters: the file must be opened before it is parsed, and the stream is disposed after
	/// parsing, also when parsing throws.
	/// </summary>
	private void Awake()
	{
		// Keeps the manager and its parsed tables alive across scene loads.
		DontDestroyOnLoad(gameObject);
		// Assigned before parsing, so GetInstance returns this object even if reading throws.
		instance = this;
		ReadConfigFile();
		try
		{
			ReadConfig();
		}
		finally
		{
			DisposeFiles();
		}
	}

	private void Start()
	{
	}

	private void DisposeFiles()
	{
		if (_textStream == null) return;
		_textStream.Dispose();
		_textStream.Close();
	}

	private void ReadConfigFile()
	{
		try
		{
			// The '..' climbs out of the data folder, so the file sits beside it; in the editor
			// that is the project folder.
			var pathToFile = Application.dataPath + "/../config.txt";
			// Any failure here, such as a missing file, is logged, and the bundled resource is
			// used instead.
			_textStream = new StreamReader(pathToFile, Encoding.UTF8);
			Logger.Log("= Get Config From External Path =" + pathToFile);
			// Returning skips the fallback, so the external file wins whenever it opens.
			return;
		}
		catch (Exception ex)
		{
			Logger.Log(ex);
		}
		
		Logger.Log("= Get Config From Resources =");
		
		_configFile = Resources.Load(ConfigFileResource) as TextAsset;
		// Wrapping the asset bytes lets ReadConfig read both sources through the same
		// StreamReader.
		_textStream = new StreamReader(new MemoryStream(_configFile.bytes), Encoding.UTF8);
	}

	public static ConfigManager GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// Возвращает конфигурационных параметров для указанного уровня
	/// </summary>
	/// <param name="name">имя уровня из конфигурационного файла</param>
	/// <returns></returns>
	public LevelConfig GetLevel(string name)
	{
		// Returns null for unknown names, and ReadConfig relies on this to create a level the
		// first time it sees one.
		LevelConfig result = null;
		_levels.TryGetValue(name, out result);
		return result;
	}

	/// <summary>
	/// Возвращает значение параметра указанного ключом
	/// </summary>
	/// <param name="key">ключ параметра из конфигурационного файла</param>
	/// <returns></returns>
	public object GetGameParam(string key)
	{
		// Returns null for unknown keys; the typed getters below turn that null into their own
		// defaults.
		object result = null;
		_game.Parameters.TryGetValue(key, out result);
		return result;
	}

	private void ReadConfig()
	{
		string line;
		// Each line is handled on its own: a line such as level.3.main.<type>=5 is split on '='
		// into a key and a value.
		while ((line = _textStream.ReadLine()) != null)
		{
			// Only a '#' at the very start marks a comment; a '#' later in a line stays part of
			// the value.
			if (string.IsNullOrEmpty(line) || line.StartsWith(CommentKey))
			{
				continue;
			}

			var tokens = line.Split(Separators);
			// Lines with no '=' or with several, such as a=b=c, are ignored without a log entry.
			if (tokens.Length != 2)
			{
				continue;
			}

			// The three prefix tests are separate ifs rather than else-ifs, so a line goes to
			// every section whose prefix it starts with.
			if (line.StartsWith(GameKey))
			{
				UpdateGameConfig(tokens[0], tokens[1]);
			}

			if (line.StartsWith(LevelKey))
			{
				// Example: the key 'level.3.time.gold' gives the level name 'level3'. Its
				// LevelConfig is created on its first line and filled by every later one.
				var levelName = GetLevelName(tokens[0]);
				var level = GetLevel(levelName);
				if (level == null)
				{
					level = new LevelConfig { Name = levelName };
					_levels.Add(levelName, level);
				}

				FillLevelConfig(level, tokens[0], tokens[1]);
			}

			if (line.StartsWith(ActionsKey))
			{
				UpdateActionConfig(tokens[0], tokens[1]);
			}
		}

		Logger.Log("= Read Config =");
	}
	
	
	/// <summary>
	/// Example: 'level.3.main.&lt;type&gt;' with value '5' adds 5 of that resource to level3, and
	/// 'level.3.time.silver' with '40.5' sets SilverTime to 40.5. Keys with any other third part
	/// are ignored.
	/// </summary>
	private static void FillLevelConfig(LevelConfig config, string key, string value)
	{
		if (!key.StartsWith(LevelKey)) return;
		// Parts are split on '.' without trimming, so a space before '=' stays on the last part
		// and 'gold ' no longer equals gold.
		var tokens = key.Split(LevelNameSeparators);
		//переменная уровня не может иметь длину меньшую 3 (нарушение формата)
		if (tokens.Length < 3) return;
		//настройки для построек
		if (tokens[2].Equals(MainBuildingKey) && tokens.Length > 3)
		{
			// Enum.Parse ignores case but throws on unknown names, int.Parse throws on non-numeric
			// values, and a second line for the same type throws on Add. Any of these ends the
			// read of the rest of the file.
			var rType = (ResourceManager.ResourceType)Enum.Parse(typeof(ResourceManager.ResourceType), tokens[3], true);
			config.MainBuildingResources.Add(rType, int.Parse(value));
			return;
		}
		//настройки для оставшегося времени
		if (tokens[2].Equals(TimeKey) && tokens.Length > 3)
		{
			// A dot is the decimal separator whatever the system's locale.
			if (tokens[3].Equals(TimeGoldKey)) config.GoldTime = float.Parse(value, CultureInfo.InvariantCulture);
			// Any fourth part other than gold or silver is ignored.
			if (tokens[3].Equals(TimeSilverKey)) config.SilverTime = float.Parse(value, CultureInfo.InvariantCulture);
			return;
		}
	}

	/// <summary>
	/// Example: a key under game.scale with value '1.5,2,1' stores Vector3(1.5, 2, 1) under the
	/// untrimmed key. Any other game key stores its trimmed value string under the trimmed key, and
	/// repeating a key throws on Add.
	/// </summary>
	private void UpdateGameConfig(string key, string value)
	{
		//Ключ для параметра масштабирования
		if (key.StartsWith(GameKey + "." + ScaleKey))
		{
			var tokens = value.Split(VectorSeparators);
			// With fewer than three components nothing is stored and the getters fall back to
			// their defaults; components past the third are ignored.
			if (tokens.Length > 2)
			{
				_game.Parameters.Add(key, new Vector3(float.Parse(tokens[0], CultureInfo.InvariantCulture), float.Parse(tokens[1], CultureInfo.InvariantCulture), float.Parse(tokens[2], CultureInfo.InvariantCulture)));
			}
			return;
		}
		_game.Parameters.Add(key.Trim(), value.Trim());
	}

	/// <summary>
	/// Example: the value '&lt;type&gt;:2, &lt;type&gt;:3' splits into four tokens, which are
	/// trimmed and read as two type and amount pairs. An odd token count makes tokens[i + 1] throw,
	/// and a type repeated for the same key throws on Add.
	/// </summary>
	private void UpdateActionConfig(string key, string value)
	{
		ActionsConfig config = null;
		_actions.TryGetValue(key, out config);
		if (config == null)
		{
			config = new ActionsConfig();
			_actions.Add(key, config);
		}

		var tokens = value.Split(ResourceRequreSeparators);
		for (var i = 0; i < tokens.Length; i += 2)
		{
			var type = tokens[i].Trim();
			var amount = tokens[i + 1].Trim();
			var resourceType = (ResourceManager.ResourceType)Enum.Parse(typeof(ResourceManager.ResourceType), type, true);
			config.ResourceTypeAndAmount.Add(resourceType, int.Parse(amount));
		}
	}

	/// <summary>
	/// Если в строке ключ указывает на определение уровня, возвращает имя уровня, иначе - пустую строку
	/// </summary>
	/// <param name="line"></param>
	/// <returns></returns>
	private static string GetLevelName(string line)
	{
		// Joins the first two dot-separated parts, so 'level.12.time.gold' gives 'level12'.
		if (!line.StartsWith(LevelKey)) return string.Empty;
		var tokens = line.Split(LevelNameSeparators);
		//переменная уровня не может иметь длину меньшую 2 (нарушение формата)
		if (tokens.Length < 2) return string.Empty;
		return tokens[0] + tokens[1];
	}

	public void Print()
	{
	}

	/// <summary>
	/// Возвращает по ключу значение как float
	/// </summary>
	/// <param name="key">ключ настройки из конфигурационного файла</param>
	/// <returns></returns>
	public float GetFloatGameParam(string key)
	{
		// A missing key gives -1. A stored Vector3 fails the string cast, and non-numeric text
		// makes float.Parse throw.
		var gameParam = GetGameParam(key);
		return gameParam != null ? float.Parse((string)gameParam, CultureInfo.InvariantCulture) : -1;
	}

	/// <summary>
	/// Возвращает по ключу значение как float пробует конвертировать значение.
	/// Если неудачно - значение по умолчанию из аргумента
	/// </summary>
	/// <param name="key">ключ настройки из конфигурационного файла</param>
	/// <param name="def">значение по умолчанию</param>
	/// <returns></returns>
	public float GetFloatGameParam(string key, float def)
	{
		// def applies only when the key is absent; float.Parse still throws on text it cannot
		// read.
		var gameParam = GetGameParam(key);
		return gameParam != null ? float.Parse((string)gameParam, CultureInfo.InvariantCulture) : def;
	}

	/// <summary>
	/// возвращает по ключу трех мерный вектор
	/// </summary>
	/// <param name="key">ключ настройки из конфигурационного файла</param>
	/// <returns></returns>
	public Vector3 GetVector3GameParam(string key)
	{
		// A missing key gives Vector3.one; a value stored as a string, meaning any key outside
		// game.scale, throws on the unboxing cast.
		var gameParam = GetGameParam(key);
		return gameParam != null ? (Vector3)gameParam : Vector3.one;
	}

	/// <summary>
	/// возвращает по ключу трех мерный вектор, или вектор по умолчанию если данных в конфигурационном файле нет
	/// </summary>
	/// <param name="key">ключ настройки из конфигурационного файла</param>
	/// <param name="def">Вектор по умолчанию</param>
	/// <returns></returns>
	public Vector3 GetVector3GameParam(string key, Vector3 def)
	{
		var gameParam = GetGameParam(key);
		// def applies only to a missing key.
		return gameParam != null ? (Vector3)gameParam : def;
	}

	public Dictionary<ResourceManager.ResourceType, int> GetActionConfig(string key)
	{
	    ActionsConfig config;
	    _actions.TryGetValue(key, out config);
        // Returns the stored dictionary itself, so a caller's changes affect later lookups;
        // returns null when no actions line used this key.
        return config == null ? null : config.ResourceTypeAndAmount;
	}

    /// <summary>
	/// Возвращает строковое значение по ключу
	/// </summary>
	/// <param name="key">ключ настройки из конфигурационного файла</param>
	/// <returns></returns>
	public string GetString(string key)
    {
        // Returns null for a missing key and throws InvalidCastException when the key holds a
        // Vector3.
        return (string)GetGameParam(key);
    }

    /// <summary>
    /// Возвращает логическое значение по ключу
    /// </summary>
    /// <param name="key">ключ настройки из конфигурационного файла</param>
    /// <returns></returns>
    public bool GetBool(string key)
    {
        var value = (string)GetGameParam(key);
        // A missing or empty value counts as false; bool.Parse accepts true or false in any letter
        // case and throws on other text.
        if (string.IsNullOrEmpty(value)) return false;
        return bool.Parse(value);
    }

	public static string GetSceneNameWithOrderByLevelName(string loadedLevelName)
	{
		// Scans Markers in order by Name. Example: 'level37' matches Marker26 and yields
		// 'level26', while unknown names give an empty string.
		foreach(KeyValuePair<string, LevelInfo> level in Markers)
		{
			if(level.Value.Name.Equals(loadedLevelName))
			{
				return LevelKey + level.Value.Order;
			}
		}

		return string.Empty;
	}

	public static LevelInfo GetLevelInfo(MapMarker marker)
	{	
		LevelInfo levelInfo;
		// Unknown scene names leave levelInfo null, and that null is returned.
		Markers.TryGetValue(marker.SceneName, out levelInfo);

		return levelInfo;
	}

	public static string GetScneneNameWithOrder(MapMarker marker)
	{
		LevelInfo levelInfo = GetLevelInfo(marker);

		if(levelInfo == null) return string.Empty;

		// Returns localized text, not a scene name: an entry with Order 17 looks up
		// 'level17.title'.
		return LocalizationManager.GetInstance().Get(LevelKey + levelInfo.Order + ".title");
	}

	public static string GetLevelTitle(string loadedLevelName)
	{
		var levelname = GetSceneNameWithOrderByLevelName(loadedLevelName);
		// Returns the localization key, not the text; an unknown level name yields just '.title'.
		return (levelname + ".title");
	}

}
