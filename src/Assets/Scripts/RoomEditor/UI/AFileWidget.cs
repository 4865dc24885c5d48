/*
 * Shows one file-system entry as a clickable row. SetData stores the FileSystemInfo and fills in
 * the icon, name, size and date. Pointer enter and exit tint the row's own Image. Clicks are
 * reported through two delegates that the owner assigns, and a second click within 0.4 seconds is
 * reported as a double click instead of a single one.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace RoomEditor
{
    public class AFileWidget : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Action<FileSystemInfo> OnClicked;
        public Action<FileSystemInfo> OnDoubleClicked;
        [Header("References")]
        [SerializeField]
        private Image Icon;
        [SerializeField]
        private Text FileNameText;
        [SerializeField]
        private Text FileSizeText;
        [SerializeField]
        private Text LastModifiedText;

        [Header("Settings")]
        [SerializeField]
        private Sprite FolderSprite;
        [SerializeField]
        private Sprite FileSprite;

        /// <summary>
        /// Image on this same GameObject, fetched in Awake; its color is the hover highlight.
        /// </summary>
        private Image _background;
        private FileSystemInfo _fileInfo;
        private float _lastClickTime;

        private void Awake()
        {
            _background = GetComponent<Image>();
        }

        /// <summary>
        /// With isParent true the row shows ".." with a blank size and date instead of the entry's
        /// details, but the icon still follows whether the entry is a directory.
        /// </summary>
        public void SetData(FileSystemInfo fileSystemInfo, bool isParent = false)
        {
            _fileInfo = fileSystemInfo;
            Icon.sprite = (fileSystemInfo is DirectoryInfo) ? FolderSprite : FileSprite;

            if (isParent)
            {
                FileNameText.text = "..";
                FileSizeText.text = string.Empty;
                LastModifiedText.text = string.Empty;
            }
            else
            {
                UpdateUI();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // double click
            if (Time.time - _lastClickTime < 0.4f)
            {
                OnDoubleClicked.Invoke(_fileInfo);
            }
            else
            {
                OnClicked.Invoke(_fileInfo);
            }
            _lastClickTime = Time.time;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _background.color = Color.red;
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            _background.color = Color.white;
        }

        private void UpdateUI()
        {
            FileNameText.text = _fileInfo.Name;
            if (_fileInfo is FileInfo file)
            {
                // Length is the raw byte count, printed without units; directories get an empty
                // size.
                FileSizeText.text = file.Length.ToString();
            }
            else
            {
                FileSizeText.text = string.Empty;
            }
            LastModifiedText.text = _fileInfo.LastWriteTime.ToShortDateString();
        }
    }
}
