using System;
using System.IO;
using UnityEngine;

namespace Belrevel.FileSystem
{
	/// <summary>
	/// Keeps the files in one folder under Application.persistentDataPath; filePath names a folder
	/// inside it (empty for the folder itself). Each file type has its own extension (none for
	/// text), which Create and Open add to a name that lacks it and List filters on.
	/// </summary>
	public class BelrevelFileSystem : IFileSystem
	{
		private string _rootPath;

		public void Initialize()
		{
			_rootPath = Path.Combine(Application.persistentDataPath, "FileSystem");
			Directory.CreateDirectory(_rootPath);
		}

		public IFile Create(string filePath, string fileName, Type fileType)
		{
			return Open(filePath, fileName, fileType, AccessMode.CREATE);
		}

		public void Delete(string filePath, string fileName)
		{
			File.Delete(Path.Combine(FolderPath(filePath), fileName));
		}

		public IFile Open(string filePath, string fileName, Type fileType, AccessMode accessMode)
		{
			IFile file = (IFile)Activator.CreateInstance(fileType);
			file.Open(FolderPath(filePath), TypedName(fileName, fileType), accessMode);
			return file;
		}

		public void Rename(string filePath, string oldName, string newName, Type fileType)
		{
			string folder = FolderPath(filePath);
			File.Move(Path.Combine(folder, TypedName(oldName, fileType)), Path.Combine(folder, TypedName(newName, fileType)));
		}

		/// <summary>
		/// The names, with their extension, of the folder's files of this type, in name order.
		/// </summary>
		public string[] List(string filePath, Type fileType)
		{
			string[] names = Array.ConvertAll(Directory.GetFiles(FolderPath(filePath)), Path.GetFileName);
			names = Array.FindAll(names, name => IsOfType(name, fileType));
			Array.Sort(names, StringComparer.Ordinal);
			return names;
		}

		public void Close(IFile file)
		{
			file.Close();
		}

		public bool Exists(string filePath, string fileName)
		{
			return File.Exists(Path.Combine(FolderPath(filePath), fileName));
		}

		private string FolderPath(string filePath)
		{
			return Path.Combine(_rootPath, filePath);
		}

		private static string Extension(Type fileType)
		{
			if(fileType == typeof(AnimationFile))
			{
				return ".ANM";
			}
			if(fileType == typeof(SoundFile))
			{
				return ".SND";
			}
			return string.Empty;
		}

		/// <summary>
		/// A text file is any file without the animation or sound extension.
		/// </summary>
		private static bool IsOfType(string fileName, Type fileType)
		{
			string extension = Extension(fileType);
			if(extension.Length > 0)
			{
				return fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase);
			}
			return !IsOfType(fileName, typeof(AnimationFile)) && !IsOfType(fileName, typeof(SoundFile));
		}

		private static string TypedName(string fileName, Type fileType)
		{
			return IsOfType(fileName, fileType) ? fileName : fileName + Extension(fileType);
		}
	}
}
