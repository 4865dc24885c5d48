/*
 * A modal open/save file browser that registers itself with the service locator and stays hidden
 * until OpenFile or SaveFile is called. Both entry points store the extension filter and the
 * completion callback, reset the folder to the remembered start folder, and rebuild the listing.
 * The listing holds a parent-folder entry, then subfolders, then files, each a widget whose click
 * events come back here. A single click on a file sets SelectedFileInfo, which enables OK only for
 * the matching extension, and a double click on a folder navigates into it. OK hands the selection
 * to the callback, but saving over an existing file first goes through the confirm dialog.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace RoomEditor
{
    public class FileDialog : MonoBehaviour, IService
    {
        
        /// <summary>
        /// Backed by the directory label's text, so the displayed path is the current folder that
        /// ListDirectory and the typed-name path both read.
        /// </summary>
        public string FolderPath
        {
            get
            {
                return DirectoryPath.text;
            }
            set
            {
                DirectoryPath.text = value;
            }
        }


        /// <summary>
        /// A null value or a wrong extension disables OK and clears the name box.
        /// FileSystemInfo.Extension includes the leading dot and == is case-sensitive, so with
        /// _extension ".json" a file "room.JSON" leaves OK disabled.
        /// </summary>
        public FileSystemInfo SelectedFileInfo
        {
            get
            {
                return _selectedFileInfo;
            }
            set
            {
                _selectedFileInfo = value;
                bool valid = value != null && value.Extension == _extension;
                OKButton.interactable = valid;
                if (valid)
                {
                    FileNameInputFiled.text = value.Name;
                }
                else
                {
                    FileNameInputFiled.text = string.Empty;
                }
            }
        }

        #region Serialized fields

        [Header("Reference")]
        [SerializeField]
        private Text TitleText;
        [SerializeField]
        private Text DirectoryPath;
        [SerializeField]
        private Transform FilesContainer;
        [SerializeField]
        private InputField FileNameInputFiled;
        [SerializeField]
        private Button OKButton;
        [SerializeField]
        private GameObject ConfirmDialog;
        [SerializeField]
        private Text ConfirmDialogText;
        [Header("Prefabs")]
        [SerializeField]
        private GameObject AFilePrefab;

        /// <summary>
        /// Starts at StreamingAssets under the data path and is replaced by the current folder when
        /// OnOKClicked completes directly.
        /// </summary>
        private string _startFolder;
        private string _extension;
        private bool _isSavingFile;
        /// <summary>
        /// Replaced on every OpenFile/SaveFile call and invoked with the chosen entry on
        /// completion.
        /// </summary>
        private Action<FileSystemInfo> _callback;
        private FileSystemInfo _selectedFileInfo;
        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            // Registration happens before the object is deactivated, so the service can be looked
            // up while the dialog is hidden.
            Singleton<ServiceLocator>.Instance.RegisterService(this);
            gameObject.SetActive(false);

            _startFolder = Application.dataPath + "/StreamingAssets/";
            ConfirmDialog.SetActive(false);
        }

        #endregion

        #region Public

        /// <summary>
        /// The name field is read-only and OK stays disabled until a file with the given extension
        /// is clicked.
        /// </summary>
        public void OpenFile(string fileExtension, Action<FileSystemInfo> onFileOpened)
        {
            gameObject.SetActive(true);
            FolderPath = _startFolder;
            _callback = onFileOpened;
            _extension = fileExtension;
            _isSavingFile = false;
            TitleText.text = "Open " + fileExtension;
            OKButton.GetComponentInChildren<Text>().text = "Open";
            FileNameInputFiled.interactable = false;
            OKButton.interactable = false;
            ListDirectory();
        }

        /// <summary>
        /// The name field is editable and cleared, and OK becomes enabled once a typed name or a
        /// clicked file produces a matching selection.
        /// </summary>
        public void SaveFile(string fileExtension, Action<FileSystemInfo> onFileCreated)
        {
            gameObject.SetActive(true);
            FolderPath = _startFolder;
            _callback = onFileCreated;
            _extension = fileExtension;
            _isSavingFile = true;
            TitleText.text = "Save " + fileExtension;
            OKButton.GetComponentInChildren<Text>().text = "Save";
            FileNameInputFiled.interactable = true;
            FileNameInputFiled.text = string.Empty;
            OKButton.interactable  = false;
            ListDirectory();
        }

        /// <summary>
        /// In save mode an existing target is not passed on yet and waits for the confirm dialog.
        /// Otherwise the current folder is remembered, the callback runs and the dialog hides.
        /// </summary>
        public void OnOKClicked()
        {
            if (_isSavingFile && File.Exists(SelectedFileInfo.FullName))
            {
                ShowConfirmSaveDialog();
            }
            else
            {
                _startFolder = FolderPath;
                _callback(SelectedFileInfo);
                gameObject.SetActive(false);
            }
        }

        public void OnCancelClicked()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Invalid file-name characters become '_' and the extension is appended, so "a/b" with
        /// ".json" becomes "a_b.json" in the current folder. Assigning through the property then
        /// enables OK.
        /// </summary>
        public void OnFileNameInputFieldEndEdit()
        {
            string name = FileNameInputFiled.text.Trim();

            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // remove invalid characters
            char[] invalidChars = Path.GetInvalidFileNameChars();
            foreach (char c in invalidChars)
            {
                name = name.Replace(c, '_');
            }
            name += _extension;
            string path = Path.Combine(FolderPath, name);
            SelectedFileInfo = new FileInfo(path);
        }

        /// <summary>
        /// The overwrite was confirmed, so both dialogs close and the existing file is handed to
        /// the callback.
        /// </summary>
        public void OnConfirmDialogConfirmButtonClicked()
        {
            ConfirmDialog.SetActive(false);
            gameObject.SetActive(false);
            _callback(SelectedFileInfo);
        }

        public void OnConfirmDialogCancelButtonClicked()
        {
            ConfirmDialog.SetActive(false);
        }
        #endregion

        #region Private

        /// <summary>
        /// Rebuilds the listing from FolderPath. The first entry is the parent directory, passed
        /// with the extra true flag, and at a filesystem root Parent is null and that null is
        /// passed on.
        /// </summary>
        private void ListDirectory()
        {
            CleanFileContainer();

            DirectoryInfo parentDirInfo = new DirectoryInfo(FolderPath).Parent;
            AFileWidget fileWidget = AddAFileForFileInfo();
            fileWidget.SetData(parentDirInfo, true);

            // AttributesToSkip = 0 overrides the default of skipping hidden and system entries, so
            // those are listed too.
            string[] directories = Directory.GetDirectories(FolderPath, "*", new EnumerationOptions { AttributesToSkip = 0 });
            foreach (string d in directories)
            {
                fileWidget = AddAFileForFileInfo();
                fileWidget.SetData(new DirectoryInfo(d));
            }

            string[] files = Directory.GetFiles(FolderPath, "*", new EnumerationOptions { AttributesToSkip = 0 });
            foreach (string f in files)
            {
                fileWidget = AddAFileForFileInfo();
                fileWidget.SetData(new FileInfo(f));
            }
        }

        /// <summary>
        /// Handlers are removed before Destroy, which Unity defers to the end of the frame, so old
        /// widgets cannot fire into this dialog while they linger.
        /// </summary>
        private void CleanFileContainer()
        {
            foreach (Transform item in FilesContainer)
            {
                AFileWidget widget = item.GetComponent<AFileWidget>();
                widget.OnClicked -= OnFileClicked;
                widget.OnDoubleClicked -= OnFileDoubleClicked;
                Destroy(item.gameObject);
            }
        }

        private AFileWidget AddAFileForFileInfo()
        {
            GameObject go = Instantiate(AFilePrefab, FilesContainer);
            // Forces unit scale regardless of the prefab's stored scale.
            go.transform.localScale = Vector3.one;
            AFileWidget fileWidget = go.GetComponent<AFileWidget>();
            fileWidget.OnClicked += OnFileClicked;
            fileWidget.OnDoubleClicked += OnFileDoubleClicked;
            return fileWidget;
        }

        /// <summary>
        /// Only files can be selected, and clicks on folders are ignored.
        /// </summary>
        private void OnFileClicked(FileSystemInfo selectedFileInfo)
        {
            if (selectedFileInfo is FileInfo)
            {
                SelectedFileInfo = selectedFileInfo;
            }
        }

        /// <summary>
        /// Entering a folder clears the selection, which disables OK. For files the argument itself
        /// is not read, and the selection set by the preceding single click decides whether
        /// OnOKClicked runs.
        /// </summary>
        private void OnFileDoubleClicked(FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo is DirectoryInfo dirInfo)
            {
                FolderPath = dirInfo.FullName;
                SelectedFileInfo = null;
                ListDirectory();
            }
            else if (!_isSavingFile && SelectedFileInfo != null && OKButton.interactable)
            {
                OnOKClicked();
            }
            else if (_isSavingFile && SelectedFileInfo != null && SelectedFileInfo.Extension == _extension)
            {
                OnOKClicked();
            }
        }

        private void ShowConfirmSaveDialog()
        {
            ConfirmDialog.SetActive(true);
            // Only the visible prompt changes, and the actual overwrite waits for the confirm
            // button handler.
            ConfirmDialogText.text = "Are you sure you want to overwrite " + SelectedFileInfo.Name + " ?";
        }

        #endregion

    }
}
