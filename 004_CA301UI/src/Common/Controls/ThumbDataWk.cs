/*
 * Holds the picture, name, capture time, rotation angle, status flags and object kind of one
 * thumbnail. Every field is assigned only in a constructor and read back through getter-only
 * properties, so a built ThumbDataWk never changes and any change means building a new instance.
 */
using System;
using System.Windows.Media.Imaging;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// Data of one thumbnail, handed by a view's ThumbDataCBR to ThumbViewer_Controller.
    /// </summary>
    public class ThumbDataWk
    {
        /// <summary>
        /// Kind of object the thumbnail shows; picks the format icon.
        /// </summary>
        public enum ObjectType
        {
            /// <summary>
            /// Non is 0, so it is what an ObjectType field holds when nothing was assigned.
            /// </summary>
            Non = 0,
            Movie,
            Raw,
            RawJpg,
            HighSpeedMovie,
            MovieDigest,
        }

        private BitmapImage m_bmpImg;
        private string m_name;
        private DateTime m_captureDate;
        private double m_rotateAngle;
        private bool m_isDpof;
        private bool m_isProtect;
        private bool m_isSoundMemo;
        private bool m_isUntrans;
        private bool m_isStitch;
        private bool m_isShowCannot;
        private ObjectType m_objType;

        /// <summary>
        /// Passes false for isShowCannot, so callers that do not supply that flag get it switched
        /// off; every other argument goes through unchanged.
        /// </summary>
        public ThumbDataWk(BitmapImage bmpImg, string name, DateTime captureDate, double rotateAngle,
            bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, bool isStitch, ObjectType objType)
            : this(bmpImg, name, captureDate, rotateAngle, isDpof, isProtect, isSoundMemo, isUntrans, isStitch, false, objType)
        {
        }

        /// <summary>
        /// Copies each argument into its field with no checks, so a null image or name and any
        /// angle value are kept exactly as given.
        /// </summary>
        public ThumbDataWk(BitmapImage bmpImg, string name, DateTime captureDate, double rotateAngle,
            bool isDpof, bool isProtect, bool isSoundMemo, bool isUntrans, bool isStitch, bool isShowCannot, ObjectType objType)
        {
            m_bmpImg = bmpImg;
            m_name = name;
            m_captureDate = captureDate;
            m_rotateAngle = rotateAngle;
            m_isDpof = isDpof;
            m_isProtect = isProtect;
            m_isSoundMemo = isSoundMemo;
            m_isUntrans = isUntrans;
            m_isStitch = isStitch;
            m_isShowCannot = isShowCannot;
            m_objType = objType;
        }

        /// <summary>
        /// Each property returns the stored reference or value; with no setters the image reference
        /// cannot be swapped, though the BitmapImage object itself is the same one the caller
        /// passed in.
        /// </summary>
        public BitmapImage BmpImage { get { return m_bmpImg; } }
        public string ThumbName { get { return m_name; } }
        public DateTime ThumbDateTime { get { return m_captureDate; } }
        public double ThumbAngle { get { return m_rotateAngle; } }
        public bool IsDpof { get { return m_isDpof; } }
        public bool IsProtect { get { return m_isProtect; } }
        public bool IsSoundMemo { get { return m_isSoundMemo; } }
        public bool IsUntrans { get { return m_isUntrans; } }
        public bool IsStitch { get { return m_isStitch; } }
        public bool IsShow_Cannot { get { return m_isShowCannot; } }
        public ObjectType objType { get { return m_objType; } }
    }
}
