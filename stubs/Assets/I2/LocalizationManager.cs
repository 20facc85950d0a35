// Stand-in for the I2 Localization kit's LocalizationManager: looks terms up in one plain terms file,
// Resources/I2Languages.txt (a header line "Term<TAB>language...", then one line per term with its text in
// each language's column). A missing term gives an empty string, as the kit does.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static List<string> s_languages;
		static Dictionary<string, string[]> s_terms;
		static string s_current;

		static void Load()
		{
			if (s_terms != null)
			{
				return;
			}
			s_languages = new List<string>();
			s_terms = new Dictionary<string, string[]>();
			TextAsset asset = Resources.Load("I2Languages", typeof(TextAsset)) as TextAsset;
			string[] lines = asset == null ? new string[0] : asset.text.Replace("\r", string.Empty).Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split('\t');
				if (i == 0)
				{
					s_languages.AddRange(cells[1..]);
				}
				else if (cells.Length > 1)
				{
					s_terms[cells[0]] = cells[1..];
				}
			}
			s_current = s_languages.Count > 0 ? s_languages[0] : string.Empty;
		}

		// Changes only to a language the terms file holds.
		public static string CurrentLanguage
		{
			get
			{
				Load();
				return s_current;
			}
			set
			{
				if (HasLanguage(value))
				{
					s_current = value;
				}
			}
		}

		public static bool HasLanguage(string language)
		{
			Load();
			return s_languages.Contains(language);
		}

		public static string GetTermTranslation(string term)
		{
			Load();
			int column = s_languages.IndexOf(s_current);
			if (term != null && s_terms.TryGetValue(term, out string[] texts) && column >= 0 && column < texts.Length)
			{
				return texts[column];
			}
			return string.Empty;
		}
	}
}
