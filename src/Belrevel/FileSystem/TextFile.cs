/*
 * Reads and writes strings as raw two-byte chars through a FileStream opened in a mode chosen by
 * the access mode. Open must run before Write or Read, which throw while the stream is null or
 * lacks the needed capability.
 */
using System.IO;
using System;

namespace Belrevel.FileSystem
{
	public class TextFile : BelrevelBaseFile, IFile
	{
		public TextFile() {}

		override public void Open(string filePathIn, string fileNameIn, AccessMode accessMode)
		{
			Initialize(filePathIn,fileNameIn);
			
			// CREATE makes a new file or truncates an existing one; the other modes use
			// FileMode.Open, which throws if the file does not exist.
			if(accessMode == AccessMode.CREATE)
			{
				_fileStream = new FileStream(_filePath + "/" + _fileName, FileMode.Create);

				return;
			}

			FileAccess fileAccess = FileAccess.Read;
			if(accessMode == AccessMode.WRITE)
			{
				fileAccess = FileAccess.Write;
			}
			else if(accessMode == AccessMode.READWRITE)
			{
				fileAccess = FileAccess.ReadWrite;
			}

			_fileStream = new FileStream(_filePath+"/"+_fileName, FileMode.Open, fileAccess);
		}

		override public void Write(object input, int offset)
		{
			if(_fileStream == null || !_fileStream.CanWrite)
			{
				throw new System.Exception("TextFile::Write: "+_fileName+" cannot write as filestream is null or read-only!");
			}

			if(!(input is string))
			{
				throw new System.Exception("TextFile::Write: "+_fileName+" input must be string!");
			}

			byte[] bytes = GetBytes(input as string);

			// Setting the length to offset plus byte count drops any old text past the new end;
			// for example, offset 0 and "hi" leave a 4-byte file.
			_fileStream.SetLength(bytes.Length + offset);
			_fileStream.Position = offset;
			_fileStream.Write(bytes, 0, bytes.Length);
		}

		override public object Read(int offset, int length)
		{
			if(_fileStream  == null || !_fileStream.CanRead)
			{
				throw new System.Exception("TextFile::Read: "+_fileName+" cannot read as filestream is null or write-only!");
			}

			// length counts chars, so 3 chars read 6 bytes; if the stream returns fewer, the
			// unread bytes stay zero and become '\0' chars.
			int numBytesToRead = length * sizeof(char);

			byte[] bytes = new byte[numBytesToRead];
			_fileStream.Position = offset;
			_fileStream.Read(bytes, 0, numBytesToRead);

			return GetString(bytes);
		}

		private static byte[] GetBytes(string str) 
		{
			byte[] bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}
 
		private static string GetString(byte[] bytes) 
		{
			char[] chars = new char[bytes.Length / sizeof(char)];
			System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
			return new string(chars);
		}
	}
}
