/*
 * Reads a per-locale font map and hands each listed font description to FontLinker. Load runs
 * once. It opens Fonts/<locale>/Map.txt beside the data folder, taking the locale folder from the
 * localization key localization.font, and stores each KEY=file line with the folder prefix. It
 * then closes the file and links six fixed keys to linker slots 0 to 5. IsFinish turns true only
 * after all six links return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Console = System.Console;
using UnityEngine;

/// <summary>
/// Класс устанавливает связи с необходимыми шрифтами
/// </summary>
public class FontLoader {

	private const string CommentKey = "#";

	private TextAsset _configFile;
	private StreamReader _textStream;

	private bool isRead = false;
	private bool isFinish = false;

	/// <summary>
	/// Captured when the type is first used, and fetched again in LinkFont if it was null then.
	/// </summary>
	private static FontLinker _linker = FontLinker.GetInstance();

	private readonly Dictionary<string, string> fontLinks = new Dictionary<string, string>();

	private static readonly char[] Separator = new[] { '=' };

	private string _confPath = string.Empty;

	public bool IsFinish()
	{
		return isFinish;
	}
	
	public void Load()
	{
		// isRead is set before reading, so later calls do not retry a load that failed.
		if (isRead) return;
		isRead = true;
		
		OpenLocale();
		try
		{
			ReadLocate();
		}
		finally
		{
			DisposeFiles();
		}
		
		SetLinkFonts();
		isFinish = true;
    }

	private void DisposeFiles()
	{
		if (_textStream == null) return;
		_textStream.Close();
		_textStream.Dispose();
	}

	private void OpenLocale()
	{
		string locale = LocalizationManager.GetInstance().Get("localization.font");
		try
		{
			_confPath = Application.dataPath + "/../Fonts/" + locale + "/";
			//Открываем файл с использованием кодирования для того, чтобы прочитать путь к картинке в кирилице
			_textStream = new StreamReader(_confPath + "Map.txt", System.Text.Encoding.UTF8);
			Logger.Log("= Get Font From External Path =" + _confPath + "Map.txt");
			return;
		}
		catch (Exception ex)
		{
			// On failure the exception is only logged, and _textStream stays null.
			Logger.Log(ex);
		}
    }

	private void ReadLocate()
	{
		string line;
		while ((line = _textStream.ReadLine()) != null)
		{
			if (string.IsNullOrEmpty(line) || line.StartsWith(CommentKey))
			{
				continue;
			}

			var tokens = line.Split(Separator);
			if (tokens.Length != 2)
			{
				continue;
			}

			// A repeated key throws on Add.
			fontLinks.Add(tokens[0],_confPath + tokens[1]);
		}

		Logger.Log("= Read Font Map =");
	}

	private void SetLinkFonts()
	{
		LinkFont("CALIBRI_32", 0);
		LinkFont("CALIBRI_32_BOLD", 1);
		LinkFont("CASANOVA_32", 2);
		LinkFont("KAUTIVA_PRO_32", 3);
		LinkFont("KAUTIVA_PRO_38_OUTLINE", 4);
		LinkFont("KAUTIVA_PRO_48_OUTLINE", 5);
	}

	private void LinkFont(string key, int index)
	{
		if(_linker == null)
		{
			_linker = FontLinker.GetInstance();
		}

		if(!_linker.PathIsSet())
		{
			// The linker keeps only the first folder it receives, so image names resolve against
			// the first locale loaded.
			_linker.SetPath(_confPath);
		}

		// Throws KeyNotFoundException when the map lacks the key.
		_linker.SetLink(fontLinks[key], index);
	}

}
