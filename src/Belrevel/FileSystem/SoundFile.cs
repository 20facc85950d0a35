namespace Belrevel.FileSystem
{
	/// <summary>
	/// A sound's bytes; BelrevelFileSystem keeps it under the ".SND" extension.
	/// </summary>
	public class SoundFile : BelrevelBaseFile, IFile
	{
	}
}
