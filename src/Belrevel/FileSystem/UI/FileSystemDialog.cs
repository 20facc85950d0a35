/*
 * Drives a file dialog that lists files of the type picked by dialogType and opens, saves, renames
 * or deletes the chosen name. Setting DialogAccessType selects the mode and shows the matching
 * input field. Picking a list entry calls OnFileSelected, which opens or creates at once, or
 * stores the action and name and waits for OnConfirmOK, OnConfirmQuit or, for rename,
 * OnRenameEditEnd. Listeners receive the opened file through the events.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Belrevel.FileSystem.UI
{
	public class FileSystemDialog : MonoBehaviour 
	{
		public delegate void FileEvent(IFile file);

		public enum AccessType
		{
			NONE,
			OPEN,
			SAVE,
			RENAME,
			DELETE,
		};

		public enum DialogType
		{
			SCRIPT,
			ANIMATION,
			SOUND
		};

		public event FileEvent OnFileOpenedRead;
		public event FileEvent OnFileOpenedWrite;
		public event FileEvent OnFileOpenedRename;
		public event FileEvent OnFileOpenendDelete;

		public FileSystemComponent	FSComponent;
		public ListBox 				listBox;
		public InputField 			inputField;
		public Text 				titleText;
		public GameObject			confirmDialog;
		public Text					confirmDialogText;

		public InputField 			inputFieldAux;

		public DialogType			dialogType = DialogType.SCRIPT;
		
		public const string ConfirmTextOverwrite = "File already exists. Are you sure you want to overwrite it?";
		public const string ConfirmTextDelete = "You are about to PERMANENTLY delete this file! This action cannot be reversed! Are you sure?";

		private AccessType _dialogAccessType;
		/// <summary>
		/// These two fields carry a pending choice from OnFileSelected to the confirm buttons or
		/// the rename edit; OnConfirmOK and OnConfirmQuit clear both.
		/// </summary>
		private AccessType _storedAction = AccessType.NONE;
		private string _storedFileName = null;

		public AccessType DialogAccessType
		{
			get{return _dialogAccessType;}
			set
			{
				_dialogAccessType = value;
				
				// Only SAVE shows the name entry field and only RENAME shows the second field for
				// the new name; the title shows the enum name, such as OPEN.
				inputField.gameObject.SetActive(_dialogAccessType == AccessType.SAVE);
				inputFieldAux.gameObject.SetActive(_dialogAccessType == AccessType.RENAME);

				titleText.text = _dialogAccessType.ToString();
			}
		}

		public void Start()
		{
			confirmDialog.SetActive(false);
			listBox.onValueChanged += OnValueChanged;
			PrePopulateDialog();
		}

		private void OnValueChanged(ListBox aListBox)
		{
			OnFileSelected(aListBox.valueString);
		}

		public void PrePopulateDialog()
		{
			if(FSComponent.FileSystem == null)
			{
				return;
			}

			// Lists files in the root path filtered by the dialog's file type, then clears the
			// title, selection and name field.
			listBox.optionStrings = FSComponent.FileSystem.List(string.Empty,GetTypeFromDialog());
			
			listBox.SetTitle(string.Empty);
			listBox.SetSelectedIndex(-1);
			inputField.text = string.Empty;
		}

		private System.Type GetTypeFromDialog()
		{
			System.Type fileType;
			
			switch(dialogType)
			{
				case(DialogType.ANIMATION):
					fileType = typeof(AnimationFile);
					break;
				case(DialogType.SOUND):
					fileType = typeof(SoundFile);
				break;
				case(DialogType.SCRIPT):
				default:
					fileType = typeof(TextFile);
					break;
			}

			return fileType;
		}

		public void OnRenameEditEnd(string dontUse)
		{
			// Does nothing unless a name is stored; in RENAME mode OnFileSelected stores it.
			if(string.IsNullOrEmpty(_storedFileName))
			{
				return;
			}

			string newFilename = inputFieldAux.text;

			IFileSystem fileSystem = FSComponent.FileSystem;
			fileSystem.Rename(string.Empty,_storedFileName,newFilename,GetTypeFromDialog());
			
			gameObject.SetActive(false);
		}

		public void OnFileSelected(string filename)
		{
			if(string.IsNullOrEmpty(filename))
			{
				return;
			}

			IFileSystem fileSystem = FSComponent.FileSystem;

			System.Type fileType = GetTypeFromDialog();
			bool exists = false;

			if(fileSystem.Exists(string.Empty, filename))
			{
				exists = true;
			}

			// An animation name also counts as existing when the same name plus .ANM exists; for
			// example, "walk" counts when "walk.ANM" is present.
			if(fileType.ToString() == "Belrevel.FileSystem.AnimationFile" && fileSystem.Exists(string.Empty, filename + ".ANM"))
			{
				exists = true;
			}
			
			if(_dialogAccessType == AccessType.OPEN)
			{
				if(exists)
				{
					FSComponent.CurrentFile = fileSystem.Open(string.Empty,filename,fileType,AccessMode.READ);
					if(OnFileOpenedRead != null)
					{
						OnFileOpenedRead(FSComponent.CurrentFile);
					}
					gameObject.SetActive(false);
				}
				else
				{
					throw new System.IO.FileNotFoundException("FileSystemDialog::OnFileSelected: can't find file "+filename);
				}
			}
			else if(_dialogAccessType == AccessType.SAVE)
			{
				if(exists)
				{
					// An existing file is not overwritten yet; the save waits for OnConfirmOK.
					confirmDialog.SetActive(true);
					confirmDialogText.text = ConfirmTextOverwrite;

					_storedAction = AccessType.SAVE;
					_storedFileName = filename;
				}
				else
				{
					// A new file is created, closed, then reopened for writing under the name the
					// created file reports, which may differ from the typed one.
					FSComponent.CurrentFile = fileSystem.Create(string.Empty, filename, fileType);
					string mungedFilename = FSComponent.CurrentFile.FileName;
					FSComponent.CurrentFile.Close();

					FSComponent.CurrentFile = fileSystem.Open(string.Empty,mungedFilename,fileType,AccessMode.WRITE);
					
					if(OnFileOpenedWrite != null)
					{
						OnFileOpenedWrite(FSComponent.CurrentFile);
					}

					gameObject.SetActive(false);
				}
			}
			else if(_dialogAccessType == AccessType.RENAME)
			{
				if(exists)
				{
					// Rename stores the old name without a confirm panel; OnRenameEditEnd later
					// reads the new name from inputFieldAux.
					_storedAction = AccessType.RENAME;
					_storedFileName = filename;
				}
				else
				{
					// This should not ever happen, means the ListBox failed
					throw new System.Exception("FileSystemDialog::OnFileSelected: can't rename file that doesn't exist!: "+filename);
				}
			}
			else if(_dialogAccessType == AccessType.DELETE)
			{
				if(exists)
				{
					confirmDialog.SetActive(true);
					confirmDialogText.text = ConfirmTextDelete;

					_storedAction = AccessType.DELETE;
					_storedFileName = filename;
				}
				else
				{
					// This should not ever happen, means the ListBox failed
					throw new System.Exception("FileSystemDialog::OnFileSelected: can't delete file that doesn't exist!: "+filename);
				}
			}
		}

		public void OnConfirmOK()
		{
			confirmDialog.SetActive(false);

			if(_storedAction == AccessType.SAVE)
			{
				IFileSystem fileSystem = FSComponent.FileSystem;

				FSComponent.CurrentFile = fileSystem.Open(string.Empty,_storedFileName,GetTypeFromDialog(),AccessMode.WRITE);
				if(OnFileOpenedWrite != null)
				{
					OnFileOpenedWrite(FSComponent.CurrentFile);
				}
			}

			if(_storedAction == AccessType.DELETE)
			{
				IFileSystem fileSystem = FSComponent.FileSystem;
				fileSystem.Delete(string.Empty, _storedFileName);

				if(OnFileOpenendDelete != null)
				{
					// Delete listeners get null because no file is left to pass.
					OnFileOpenendDelete(null);
				}
			}
			
			// Clearing the stored state stops a later OK from repeating the action.
			_storedAction = AccessType.NONE;
			_storedFileName = null;

			gameObject.SetActive(false);
		}

		public void OnConfirmQuit()
		{
			_storedAction = AccessType.NONE;
			_storedFileName = null;
			confirmDialog.SetActive(false);
		}

		public void OnQuit()
		{
			// Only the read and write listeners are dropped; rename and delete listeners stay
			// subscribed.
			OnFileOpenedRead = null;
			OnFileOpenedWrite = null;
		}
	}
}
