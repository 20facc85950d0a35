/// <summary>
/// The app's version strings. TimelineManager stores version as a number in saved animations
/// (Convert.ToSingle), so it stays a plain "major.minor".
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "1.0";
	public static readonly string shortVersion = "1.0";
}
