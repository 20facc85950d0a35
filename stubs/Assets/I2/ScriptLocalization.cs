// Stand-in for the I2 Localization kit's generated ScriptLocalization: Get(term) and the language names,
// each a term of the terms file.
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return LocalizationManager.GetTermTranslation(term);
		}

		public static class Languages
		{
			public static string English { get { return Get("Languages/English"); } }
			public static string French { get { return Get("Languages/French"); } }
			public static string Italian { get { return Get("Languages/Italian"); } }
			public static string German { get { return Get("Languages/German"); } }
			public static string Russian { get { return Get("Languages/Russian"); } }
			public static string Swedish { get { return Get("Languages/Swedish"); } }
			public static string Dutch { get { return Get("Languages/Dutch"); } }
			public static string Norwegian { get { return Get("Languages/Norwegian"); } }
			public static string Danish { get { return Get("Languages/Danish"); } }
		}
	}
}
