namespace Belrevel.FileSystem
{
	/// <summary>
	/// An animation's bytes; BelrevelFileSystem keeps it under the ".ANM" extension.
	/// </summary>
	public class AnimationFile : BelrevelBaseFile, IFile
	{
	}
}
