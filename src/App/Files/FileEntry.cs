/*
 * Holds one file or folder's attributes as strings so a bound view can show them, raising
 * PropertyChanged after each assignment. Setting Mode also picks an icon name and stores it
 * through ImgSource, so one assignment to Mode raises two notifications, ImgSource's first and
 * then Mode's. No setter compares the old and new values, so assigning an unchanged value still
 * notifies listeners.
 */
using System;
using System.ComponentModel;

namespace App.Files
{
    /// <summary>
    /// ファイル情報を保持する
    /// </summary>
    internal class FileEntry : INotifyPropertyChanged
    {
        /// <summary>
        /// Starting the event with an empty delegate lets every setter invoke it directly, with no
        /// null check, even when nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #region プロパティ
        private string mode;
        public string Mode
        {
            set
            {
                mode = value;
                // The field is stored before this test, so a null mode is kept and then StartsWith
                // throws NullReferenceException. For example, "d-----" selects folder.png, while
                // "-a----" or an empty string selects file.png.
                if (mode.StartsWith("d"))
                {
                    ImgSource = "folder.png";
                } else
                {
                    ImgSource = "file.png";
                }
                // Raised after ImgSource has changed, so a listener reacting to Mode already sees
                // the matching icon name.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Mode)));
            }

            get
            {
                return mode;
            }
        }
        private string name;
        public string Name
        {
            set
            {
                name = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Name)));
            }

            get
            {
                return name;
            }
        }
        private string length;
        public string Length
        {
            set
            {
                length = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Length)));
            }

            get
            {
                return length;
            }
        }
        private string creationTime;
        public string CreationTime
        {
            set
            {
                creationTime = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(CreationTime)));
            }

            get
            {
                return creationTime;
            }
        }
        private string lastWriteTime;
        public string LastWriteTime
        {
            set
            {
                lastWriteTime = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(LastWriteTime)));
            }

            get
            {
                return lastWriteTime;
            }
        }
        private string lastAccessTime;
        public string LastAccessTime
        {
            set
            {
                lastAccessTime = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(LastAccessTime)));
            }

            get
            {
                return lastAccessTime;
            }
        }

        /// <summary>
        /// Its setter is public, so a caller may set another icon, but the next Mode assignment
        /// overwrites it.
        /// </summary>
        private string imgsource;
        public string ImgSource
        {
            set
            {
                imgsource = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ImgSource)));
            }

            get
            {
                return imgsource;
            }
        }
        #endregion
    }
}
