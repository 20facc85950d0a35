// Stand-in for the native NativePlugin plug-in: the device locale, from the setting ROBOTICS_LOCALE or else
// the machine's culture name (e.g. "en-US").
public static class NativePlugin
{
	public static string Locale()
	{
		string locale = System.Environment.GetEnvironmentVariable("ROBOTICS_LOCALE");
		return string.IsNullOrEmpty(locale) ? System.Globalization.CultureInfo.CurrentCulture.Name : locale;
	}
}
