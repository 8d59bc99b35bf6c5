/*
 * Stand-in for the camera's "my camera" settings (start image and four sounds per slot) as the
 * camera-contents library reaches them: the slots are folders MYCAMERA\<slot>\<kind> on the card,
 * each holding the one file set there; reading hands out a copy in the cache folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace C3SUtilNameSpace
{
    internal class MyCamera : IC3SUtilMyCamera
    {
        private const uint ImageBytes = 65536, SoundBytes = 65536, SoundMilliseconds = 2000;
        private readonly string m_folder;
        private readonly string m_cache;
        private readonly Dictionary<myCam_KIND_ID, KeyValuePair<string, byte[]>> m_pending = new Dictionary<myCam_KIND_ID, KeyValuePair<string, byte[]>>();
        private uint m_pendingIndex;

        public MyCamera(string folder, string cachePath)
        {
            m_folder = folder;
            m_cache = Path.Combine(cachePath ?? Path.GetTempPath(), "MyCameraData");
        }

        public c3sError StartMyCamera()
        {
            try { Directory.CreateDirectory(m_folder); }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED); }
            return new c3sError();
        }

        public void EndMyCamera() { m_pending.Clear(); }

        public int CustomNum { get { return 3; } }
        public uint StartNum { get { return 1; } }
        public uint ItemKindNum { get { return 5; } }
        public uint DefaultSetName { get { return 1; } }

        private string KindFolder(uint index, myCam_KIND_ID kind) { return Path.Combine(Path.Combine(m_folder, index.ToString()), kind.ToString()); }

        private bool IsSlot(uint index, myCam_KIND_ID kind)
        {
            return index >= StartNum && index < StartNum + CustomNum && (uint)kind < ItemKindNum;
        }

        public c3sError GetMyCameraData(uint index, myCam_KIND_ID kind, ref FileStream dataStream, ref string path)
        {
            if (!IsSlot(index, kind)) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            string folder = KindFolder(index, kind);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault() : null;
            if (file == null) return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED);
            try
            {
                string copy = Path.Combine(Path.Combine(Path.Combine(m_cache, index.ToString()), kind.ToString()), Path.GetFileName(file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
                dataStream = new FileStream(copy, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                path = copy;
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            return new c3sError();
        }

        /// <summary>Byte limit, kind number (the sounds' length limit in ms) and format of a kind.</summary>
        public c3sError GetItemKindSpec(myCam_KIND_ID kind, ref uint bufferSize, ref uint kindNum, ref myCam_FORMAT_ID formatID)
        {
            if ((uint)kind >= ItemKindNum) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            bool isImage = kind == myCam_KIND_ID.MYCAM_KIND_IMAGE;
            bufferSize = isImage ? ImageBytes : SoundBytes;
            kindNum = isImage ? 1 : SoundMilliseconds;
            formatID = isImage ? myCam_FORMAT_ID.MYCAM_FMTID_FILE_JPEG : myCam_FORMAT_ID.myCam_FORMAT_ID_WAV_PCM_MONO;
            return new c3sError();
        }

        /// <summary>Stages the data of one kind (null clears it) for SetMyCameraData.</summary>
        public c3sError PrepareSetMyCameraData(uint index, myCam_KIND_ID kind, FileStream dataStream, string name)
        {
            if (!IsSlot(index, kind)) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            if (m_pendingIndex != index) m_pending.Clear();
            m_pendingIndex = index;
            byte[] data = null;
            if (dataStream != null)
            {
                dataStream.Position = 0;
                data = new byte[dataStream.Length];
                dataStream.Read(data, 0, data.Length);
                uint limit = kind == myCam_KIND_ID.MYCAM_KIND_IMAGE ? ImageBytes : SoundBytes;
                if (data.Length > limit) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            }
            string ext = kind == myCam_KIND_ID.MYCAM_KIND_IMAGE ? ".JPG" : ".WAV";
            m_pending[kind] = new KeyValuePair<string, byte[]>(Path.GetFileNameWithoutExtension(name) + ext, data);
            return new c3sError();
        }

        public c3sError SetMyCameraData(uint index)
        {
            if (index != m_pendingIndex || m_pending.Count == 0) return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER);
            try
            {
                foreach (var item in m_pending)
                {
                    string folder = KindFolder(index, item.Key);
                    if (Directory.Exists(folder)) Directory.Delete(folder, true);
                    if (item.Value.Value == null) continue;
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(Path.Combine(folder, item.Value.Key), item.Value.Value);
                }
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_FILE_ACCESS_FAILED); }
            finally { m_pending.Clear(); }
            return new c3sError();
        }

        /// <summary>Re-encodes the picture to width x height, lowering the JPEG quality until it fits bufferSize.</summary>
        public c3sError EncodeJpeg4MyCamera(MemoryStream src, int width, int height, uint bufferSize, ref bool result, ref MemoryStream dst)
        {
            result = false;
            try
            {
                src.Position = 0;
                using (Image image = Image.FromStream(src))
                using (Bitmap bmp = new Bitmap(width, height))
                {
                    using (Graphics g = Graphics.FromImage(bmp)) g.DrawImage(image, 0, 0, width, height);
                    ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    for (long quality = 90; quality >= 10; quality -= 10)
                    {
                        MemoryStream ms = new MemoryStream();
                        EncoderParameters p = new EncoderParameters(1);
                        p.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                        bmp.Save(ms, codec, p);
                        if (ms.Length > bufferSize) { ms.Dispose(); continue; }
                        ms.Position = 0;
                        dst = ms;
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception) { return new c3sError(c3sErrorID.CS_ERR_INVALID_PARAMETER); }
            return new c3sError();
        }
    }
}
