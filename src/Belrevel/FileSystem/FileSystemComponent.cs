/*
 * Creates and initializes a BelrevelFileSystem when Unity wakes the component, and holds whichever
 * file callers set as current.
 */
using UnityEngine;

namespace Belrevel.FileSystem
{
	public class FileSystemComponent : MonoBehaviour 
	{
		private IFileSystem			_fileSystem;
		private IFile				_currentFile;

		public IFileSystem FileSystem
		{
			get{ return _fileSystem; }
		}

		public IFile CurrentFile
		{
			get{ return _currentFile; }
			set{ _currentFile = value;}
		}

		private void Awake()
		{
			_fileSystem	= new BelrevelFileSystem();
			_fileSystem.Initialize();
		}
	}
}
