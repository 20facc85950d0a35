using System;
using System.IO;

namespace Belrevel.FileSystem
{
	/// <summary>
	/// A file held open as a FileStream. The base reads and writes raw bytes; TextFile overrides
	/// Open, Write and Read for text.
	/// </summary>
	public abstract class BelrevelBaseFile
	{
		protected string		_filePath;
		protected string		_fileName;
		protected FileStream	_fileStream;

		/// <summary>
		/// Length of the open file in bytes.
		/// </summary>
		public int Length
		{
			get{ return (int)_fileStream.Length; }
		}

		public string FileName
		{
			get{ return _fileName; }
		}

		protected void Initialize(string filePathIn, string fileNameIn)
		{
			_filePath = filePathIn;
			_fileName = fileNameIn;
		}

		virtual public void Open(string filePathIn, string fileNameIn, AccessMode accessMode)
		{
			Initialize(filePathIn,fileNameIn);

			FileMode fileMode = (accessMode == AccessMode.CREATE) ? FileMode.Create : FileMode.Open;
			FileAccess fileAccess = FileAccess.ReadWrite;
			if(accessMode == AccessMode.READ)
			{
				fileAccess = FileAccess.Read;
			}
			else if(accessMode == AccessMode.WRITE)
			{
				fileAccess = FileAccess.Write;
			}

			_fileStream = new FileStream(_filePath + "/" + _fileName, fileMode, fileAccess);
		}

		/// <summary>
		/// Writes a byte array at offset; the file ends where the written bytes end.
		/// </summary>
		virtual public void Write(object input, int offset)
		{
			byte[] bytes = (byte[])input;

			_fileStream.SetLength(bytes.Length + offset);
			_fileStream.Position = offset;
			_fileStream.Write(bytes, 0, bytes.Length);
		}

		virtual public object Read(int offset, int length)
		{
			byte[] bytes = new byte[length];
			_fileStream.Position = offset;
			// Fewer bytes come back when the file ends sooner.
			Array.Resize(ref bytes, _fileStream.Read(bytes, 0, length));
			return bytes;
		}

		virtual public void Close()
		{
			if(_fileStream != null)
			{
				_fileStream.Close();
				_fileStream = null;
			}
		}
	}
}
