/*
 * Holds the startup settings that the XmlSerializer reads from and writes to XML. A root element
 * named Selnevel carries a version string, one standard cache folder path, any number of groups of
 * file paths, and a window rectangle. The root class owns the other four types, which are plain
 * value holders. Their XML names come only from the attributes, so renaming a property keeps the
 * file format, while changing an attribute name stops existing files from being read. Dispose on
 * the root only empties the group list and may be called any number of times.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MovieUploaderForYouTube.UserClass
{
    // ルートのエレメント
    [Serializable]
    [XmlRoot("Selnevel")]
    public class MovieUploaderBootInfo : IDisposable
    {
        // VersionElement
        private string _version;
        // StandardCacheFolderElement
        private StandardCacheFolderPath _stdCacheFolderPath;
        // GroupListElement
        private List<GroupListElement> _groupListAry;
        // CoordinateElement
        private Coordinate _coordinate;

        // Disposeが呼ばれたかどうか
        private bool disposed;
        #region プロパティ
        [XmlElement(ElementName = "Version")]
        public string VersionElement
        {
            set
            {
                this._version = value;
            }
            get
            {
                return this._version;
            }
        }

        [XmlElement(ElementName="StandardCacheFolder")]
        public StandardCacheFolderPath StdCacheFolderElement
        {
            set
            {
                this._stdCacheFolderPath = value;
            }
            get
            {
                return this._stdCacheFolderPath;
            }
        }

        /// <summary>
        /// Because XmlElement sits on a list, each entry is written as its own GroupList element
        /// directly under the root, with no wrapping element. On reading, repeated GroupList
        /// elements fill this list in file order.
        /// </summary>
        [XmlElement(ElementName = "GroupList")]
        public List<GroupListElement> GroupListElement
        {
            set
            {
                this._groupListAry = value;
            }
            get
            {
                return this._groupListAry;
            }
        }

        /// <summary>
        /// A missing Coordinate element leaves this property null after reading, so callers must
        /// check it before use.
        /// </summary>
        [XmlElement("Coordinate")]
        public Coordinate CoordinateElement
        {
            set
            {
                this._coordinate = value;
            }
            get
            {
                return this._coordinate;
            }
        }
        #endregion

        #region IDisposable メンバ
        public void Dispose()
        {
            // Disposeメソッドは2回以上呼ばれる可能性があるため、
            // 複数回呼ばれた時の対応を行う
            Dispose(true);

            // 上で、確実にCloseされていることが保障されたため、
            // ガベージコレクション時にFinalizeが行われないように、GC.SuppressFinalize

            System.GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// The first call with dipsosing true clears the group list. The flag is set afterwards
        /// whichever branch ran, so any later call, even with true, does nothing.
        /// </summary>
        protected virtual void Dispose(bool dipsosing)
        {
            if (!this.disposed)
            {
                if (dipsosing)
                {
                    // sanity check
                    if ((this._groupListAry != null)
                        && 0 < this._groupListAry.Count)
                    {
                        // The guard skips the clear when no list was ever assigned, so a settings
                        // file without GroupList elements does not fail here.
                        this._groupListAry.Clear();
                    }
                }
            }
            this.disposed = true;
        }
    } // MovieUploaderBootInfo の定義は終わり

    /// <summary>
    /// One GroupList element. The MainName attribute names the group, and each FileList child
    /// element adds one FileListPath to the list, in file order.
    /// </summary>
    [Serializable]
    public class GroupListElement
    {
        // FileList
        private List<FileListPath> _filePathAry;

        private string _mainName;

        #region プロパティ
        [XmlElement("FileList")]
        public List<FileListPath> FileListElement
        {
            set
            {
                this._filePathAry = value;
            }
            get
            {
                return this._filePathAry;
            }
        }

        [XmlAttribute(AttributeName = "MainName")]
        public string MainName
        {
            set
            {
                this._mainName = value;
            }
            get
            {
                return this._mainName;
            }
        }
        #endregion
    } // GroupListElement の定義は終わり

    /// <summary>
    /// The cache folder is kept as the Path attribute of StandardCacheFolder and stored exactly as
    /// read, with no check that the folder exists.
    /// </summary>
    [Serializable]
    public class StandardCacheFolderPath
    {
        private string _path;

        #region プロパティ
        [XmlAttribute(AttributeName="Path")]
        public string Path
        {
            set
            {
                this._path = value;
            }
            get
            {
                return this._path;
            }
        }
        #endregion
    } // StandardCacheFolderPath の定義は終わり

    /// <summary>
    /// One FileList element whose Path attribute gives one file path. The XML name is Path while
    /// the property is FilePath, so the names in the code and in the file differ here.
    /// </summary>
    [Serializable]
    public class FileListPath
    {
        private string _path;

        #region プロパティ
        [XmlAttribute(AttributeName = "Path")]
        public string FilePath
        {
            set
            {
                this._path = value;
            }
            get
            {
                return this._path;
            }
        }
        #endregion
    } // FileListPath の定義は終わり

    /// <summary>
    /// The window rectangle is stored as four integer attributes: x, y, width and height. An
    /// attribute absent from the file leaves its value at 0, and the values are taken as read, with
    /// no range check.
    /// </summary>
    [Serializable]
    public class Coordinate
    {
        private int _x;
        private int _y;
        private int _width;
        private int _height;

        #region プロパティ
        [XmlAttribute(AttributeName="x")]
        public int X
        {
            set
            {
                this._x = value;
            }
            get
            {
                return this._x;
            }
        }

        [XmlAttribute(AttributeName = "y")]
        public int Y
        {
            set
            {
                this._y = value;
            }
            get
            {
                return this._y;
            }
        }

        [XmlAttribute(AttributeName = "width")]
        public int Width
        {
            set
            {
                this._width = value;
            }
            get
            {
                return this._width;
            }
        }

        [XmlAttribute(AttributeName = "height")]
        public int Height
        {
            set
            {
                this._height = value;
            }
            get
            {
                return this._height;
            }
        }
        #endregion
    } // Coordinate の宣言が終わり
} // namespace 終了
