/*
 * Loads numbered text entries for a mod and registers them with the global Localization type
 * through its AddWord method, which is looked up by reflection. Apply searches the mod directory
 * tree for a file named after the language, then for English.csv. Read parses the chosen file into
 * id and text pairs, and each pair is added under the key prefix_id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using HarmonyLib;

namespace Mitenor.Utils.Localization
{
	public static class LanguageFiles
	{
		private const string EnglishFile = "English.csv";
		/// <summary>
		/// If the lookup returns null, Apply does nothing.
		/// </summary>
		private static readonly MethodInfo AddWord = AccessTools.Method(typeof(global::Localization), "AddWord");

		public static void Apply(global::Localization localization, string language, string modDirectory, string tokenPrefix)
		{
			if (localization == null || AddWord == null || string.IsNullOrEmpty(modDirectory) || string.IsNullOrEmpty(tokenPrefix))
			{
				return;
			}
			string path = Find(modDirectory, SafeFileName(language) + ".csv") ?? Find(modDirectory, EnglishFile);
			if (path == null)
			{
				return;
			}
			foreach (KeyValuePair<int, string> item in Read(path))
			{
				// With prefix "MOD" and id 12, the key is "MOD_12".
				AddWord.Invoke(localization, new object[]
				{
					tokenPrefix + "_" + item.Key.ToString(CultureInfo.InvariantCulture),
					item.Value
				});
			}
		}

		public static IEnumerable<KeyValuePair<int, string>> Read(string path)
		{
			foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				int split = line.IndexOf('=');
				// This skips lines with no '=' and lines whose key is empty.
				if (split <= 0)
				{
					continue;
				}
				if (!int.TryParse(line.Substring(0, split).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int id))
				{
					continue;
				}
				// Only the first '=' splits the line, so the text may contain '='.
				string text = Unquote(line.Substring(split + 1).Trim());
				yield return new KeyValuePair<int, string>(id, text);
			}
		}

		private static string Unquote(string value)
		{
			// If the text is wrapped in quotes, they are removed and doubled quotes are collapsed,
			// so "Say ""hi""" becomes Say "hi".
			return value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2).Replace("\"\"", "\"") : value;
		}

		private static string Find(string root, string fileName)
		{
			if (!Directory.Exists(root))
			{
				return null;
			}
			try
			{
				// The first match found is returned. IO and access errors count as not found.
				foreach (string path in Directory.EnumerateFiles(root, fileName, SearchOption.AllDirectories))
				{
					return path;
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			return null;
		}

		private static string SafeFileName(string language)
		{
			if (string.IsNullOrEmpty(language))
			{
				return "English";
			}
			char[] invalid = Path.GetInvalidFileNameChars();
			for (int i = 0; i < invalid.Length; i++)
			{
				language = language.Replace(invalid[i].ToString(), "");
			}
			// English is used when every character has been stripped.
			return language.Length == 0 ? "English" : language;
		}
	}
}
