/*
 * Stand-in for the outside movie/picture metadata parser library (LIPLNameSpace) that the uploader
 * asks about the files it adds. It reads the files themselves: a MOV/MP4's atoms (mvhd for the
 * creation date and length, tkhd for the frame size, elst for edits, sinf for protection, an
 * embedded JPEG for the thumbnail), a JPEG/THM's EXIF (capture date, orientation, the IFD1
 * thumbnail's offset and size) and, for a THM, the length and frame size of the movie beside it
 * (MOV or AVI).
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace LIPLNameSpace
{
	public enum liplErrorComponentID { MEAB, DLL }

	public enum liplErrorID { OK = 0, NOT_INIT, INTERNAL_ERROR }

	public enum FileCategory { FILE_CATEGORY_COMMON_MP4MOV, FILE_CATEGORY_PROT_MP4MOV, FILE_CATEGORY_COMMON_AVC, FILE_CATEGORY_UNDEFINED }

	public enum MovieEditType { MovieEditTypeNormal, MovieEditTypeType1, MovieEditTypeNotSupport }

	public class liplError
	{
		public liplErrorComponentID ComponentID { get; private set; }
		public liplErrorID ErrorID { get; private set; }
		public bool IsError { get { return ErrorID != liplErrorID.OK; } }

		public void SetError(liplErrorComponentID componentID, liplErrorID errorID)
		{
			ComponentID = componentID;
			ErrorID = errorID;
		}
	}

	public interface ILIPLExifData
	{
		bool IsValidData { get; }
		bool IsCaptureDate { get; }
		DateTime CaptureDate { get; }
		long ThmOffset { get; }
		long ThmSize { get; }
		bool IsThmWide { get; }
		Rectangle ThmViewArea { get; }
		int RotationAngle { get; }
		double MovieTime { get; }
	}

	public interface ILIPLParser
	{
		liplError CheckNonTHMMov(string path, ref bool isDirect);
		liplError GetMovType(string path, ulong movieSize, ref FileCategory category, ref MovieEditType editType);
		liplError CheckPrivateMov(string path, ref bool isPrivate);
		liplError ParseByLCIOSFromFullPath(string path, ref ILIPLExifData exifData);
		void DestroyIExifData(ref ILIPLExifData exifData);
	}

	public static class LIPL
	{
		private static ILIPLParser s_parser;

		public static void Initialize()
		{
			s_parser = new Parser();
		}

		public static void Uninitialize()
		{
			s_parser = null;
		}

		public static liplError GetIParse(ref ILIPLParser parser)
		{
			// The uploader asks for the parser before Initialize when it starts with a boot file.
			if (s_parser == null)
			{
				Initialize();
			}
			parser = s_parser;
			return new liplError();
		}
	}

	internal class ExifData : ILIPLExifData
	{
		public bool IsValidData { get; set; }
		public bool IsCaptureDate { get; set; }
		public DateTime CaptureDate { get; set; }
		public long ThmOffset { get; set; }
		public long ThmSize { get; set; }
		public bool IsThmWide { get; set; }
		public Rectangle ThmViewArea { get; set; }
		public int RotationAngle { get; set; }
		public double MovieTime { get; set; }
		// Frame size of the picture or movie the data is about (0 when unknown).
		public int Width { get; set; }
		public int Height { get; set; }
		// Size of the picture at ThmOffset.
		public int ThumbWidth { get; set; }
		public int ThumbHeight { get; set; }
		// From a movie's atoms.
		public bool IsMovie { get; set; }
		public bool IsProtected { get; set; }
		public int EditCount { get; set; }
	}

	internal class Parser : ILIPLParser
	{
		private static readonly DateTime QT_EPOCH = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public liplError CheckNonTHMMov(string path, ref bool isDirect)
		{
			liplError err = new liplError();
			ExifData data = ReadMovie(path);
			if (data == null)
			{
				err.SetError(liplErrorComponentID.MEAB, liplErrorID.INTERNAL_ERROR);
				return err;
			}
			isDirect = data.ThmSize > 0;
			return err;
		}

		public liplError GetMovType(string path, ulong movieSize, ref FileCategory category, ref MovieEditType editType)
		{
			liplError err = new liplError();
			byte[] bytes = ReadHead(path);
			ExifData data;
			if (IsJpeg(bytes))
			{
				// A THM says nothing of the movie's coding.
				category = FileCategory.FILE_CATEGORY_UNDEFINED;
				editType = MovieEditType.MovieEditTypeNotSupport;
			}
			else if (bytes.Length >= 189 && bytes[0] == 0x47 && bytes[188] == 0x47)
			{
				// MPEG transport stream: AVC (AVCHD) movie.
				category = FileCategory.FILE_CATEGORY_COMMON_AVC;
				editType = MovieEditType.MovieEditTypeNormal;
			}
			else if ((data = ReadMovie(path)) != null)
			{
				category = data.IsProtected ? FileCategory.FILE_CATEGORY_PROT_MP4MOV : FileCategory.FILE_CATEGORY_COMMON_MP4MOV;
				editType = data.EditCount > 1 ? MovieEditType.MovieEditTypeType1 : MovieEditType.MovieEditTypeNormal;
			}
			else
			{
				err.SetError(liplErrorComponentID.MEAB, liplErrorID.INTERNAL_ERROR);
			}
			return err;
		}

		public liplError CheckPrivateMov(string path, ref bool isPrivate)
		{
			liplError err = new liplError();
			ExifData data = ReadMovie(path);
			if (data == null)
			{
				err.SetError(liplErrorComponentID.MEAB, liplErrorID.INTERNAL_ERROR);
				return err;
			}
			isPrivate = data.IsProtected;
			return err;
		}

		public liplError ParseByLCIOSFromFullPath(string path, ref ILIPLExifData exifData)
		{
			liplError err = new liplError();
			ExifData data = null;
			try
			{
				if (IsJpeg(ReadHead(path)))
				{
					byte[] bytes = File.ReadAllBytes(path);
					data = ReadJpeg(bytes, 0, bytes.Length);
				}
				else
				{
					data = ReadMovie(path);
				}
				if (data != null && !data.IsMovie)
				{
					// A THM stands for the movie of the same name beside it.
					ExifData movie = ReadSiblingMovie(path);
					if (movie != null)
					{
						data.MovieTime = movie.MovieTime;
						data.Width = movie.Width;
						data.Height = movie.Height;
						SetViewArea(data, data.ThumbWidth, data.ThumbHeight);
					}
				}
			}
			catch
			{
				data = null;
			}
			if (data == null)
			{
				data = new ExifData();
				err.SetError(liplErrorComponentID.MEAB, liplErrorID.INTERNAL_ERROR);
			}
			exifData = data;
			return err;
		}

		public void DestroyIExifData(ref ILIPLExifData exifData)
		{
			exifData = null;
		}

		private static byte[] ReadHead(string path)
		{
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return ReadAt(fs, 0, (int)Math.Min(fs.Length, 189));
			}
		}

		private static bool IsJpeg(byte[] b)
		{
			return b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8 && b[2] == 0xFF;
		}

		private static ExifData ReadSiblingMovie(string thmPath)
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(thmPath));
			string name = Path.GetFileNameWithoutExtension(thmPath);
			foreach (string file in Directory.GetFiles(dir))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				if (ext == ".avi")
				{
					return ReadAvi(file);
				}
				if (ext == ".mov" || ext == ".mp4")
				{
					return ReadMovie(file);
				}
			}
			return null;
		}

		// ---------------------------------------------------------------------
		// MOV / MP4 atoms (read from the file, the media data is skipped).
		// ---------------------------------------------------------------------
		private static ExifData ReadMovie(string path)
		{
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				ExifData data = new ExifData();
				data.IsMovie = true;
				data.RotationAngle = 1;
				bool hasMovie = false;
				if (!ReadAtoms(fs, 0, fs.Length, data, ref hasMovie) || !hasMovie)
				{
					return null;
				}
				data.IsValidData = true;
				if (data.ThmSize > 0)
				{
					ExifData thm = ReadJpeg(ReadAt(fs, data.ThmOffset, (int)data.ThmSize), 0, (int)data.ThmSize);
					if (thm != null)
					{
						data.RotationAngle = thm.RotationAngle;
						if (!data.IsCaptureDate && thm.IsCaptureDate)
						{
							data.IsCaptureDate = true;
							data.CaptureDate = thm.CaptureDate;
						}
						SetViewArea(data, thm.Width, thm.Height);
					}
				}
				return data;
			}
		}

		private static byte[] ReadAt(FileStream fs, long pos, int count)
		{
			byte[] b = new byte[count];
			fs.Position = pos;
			int done = 0, read;
			while (done < count && (read = fs.Read(b, done, count - done)) > 0)
			{
				done += read;
			}
			return b;
		}

		private static bool ReadAtoms(FileStream fs, long start, long end, ExifData data, ref bool hasMovie)
		{
			long pos = start;
			while (pos + 8 <= end)
			{
				byte[] h = ReadAt(fs, pos, 16);
				long size = BigEndian(h, 0, 4);
				string type = Encoding.ASCII.GetString(h, 4, 4);
				long header = 8;
				if (size == 1)
				{
					size = BigEndian(h, 8, 8);
					header = 16;
				}
				else if (size == 0)
				{
					size = end - pos;
				}
				if (size < header || pos + size > end)
				{
					return false;
				}
				long body = pos + header;
				long bodySize = size - header;
				switch (type)
				{
					case "moov": case "trak": case "mdia": case "minf": case "stbl": case "udta": case "edts":
						if (!ReadAtoms(fs, body, pos + size, data, ref hasMovie))
						{
							return false;
						}
						break;
					case "mvhd":
						byte[] mvhd = ReadAt(fs, body, 32);
						bool v1 = mvhd[0] == 1;
						long created = BigEndian(mvhd, 4, v1 ? 8 : 4);
						long timeScale = BigEndian(mvhd, v1 ? 20 : 12, 4);
						long duration = BigEndian(mvhd, v1 ? 24 : 16, v1 ? 8 : 4);
						if (created != 0)
						{
							data.IsCaptureDate = true;
							data.CaptureDate = QT_EPOCH.AddSeconds(created).ToLocalTime();
						}
						data.MovieTime = timeScale == 0 ? 0 : (double)duration / timeScale;
						hasMovie = true;
						break;
					case "tkhd":
						byte[] tkhd = ReadAt(fs, body, (int)Math.Min(bodySize, 96));
						int wh = tkhd[0] == 1 ? 88 : 76;
						if (data.Width == 0 && wh + 8 <= bodySize)
						{
							data.Width = (int)(BigEndian(tkhd, wh, 4) >> 16);
							data.Height = (int)(BigEndian(tkhd, wh + 4, 4) >> 16);
						}
						break;
					case "elst":
						data.EditCount = (int)BigEndian(ReadAt(fs, body, 8), 4, 4);
						break;
					case "sinf":
						data.IsProtected = true;
						break;
					case "mdat": case "free": case "skip": case "ftyp": case "wide":
						break;
					default:
						// A thumbnail picture stored in an atom of its own (after a 16-byte id in a uuid atom).
						long jpeg = type == "uuid" ? body + 16 : body;
						byte[] soi = ReadAt(fs, jpeg, 3);
						if (data.ThmSize == 0 && jpeg + 3 < pos + size && soi[0] == 0xFF && soi[1] == 0xD8 && soi[2] == 0xFF)
						{
							data.ThmOffset = jpeg;
							data.ThmSize = pos + size - jpeg;
						}
						break;
				}
				pos += size;
			}
			return pos == end;
		}

		private static long BigEndian(byte[] b, long pos, int count)
		{
			long v = 0;
			for (int i = 0; i < count; i++)
			{
				v = (v << 8) | b[pos + i];
			}
			return v;
		}

		// ---------------------------------------------------------------------
		// AVI header (RIFF AVI / LIST hdrl / avih).
		// ---------------------------------------------------------------------
		private static ExifData ReadAvi(string path)
		{
			byte[] b;
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				b = ReadAt(fs, 0, (int)Math.Min(fs.Length, 4096));
			}
			if (b.Length < 88 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "AVI ")
			{
				return null;
			}
			for (int pos = 12; pos + 8 + 40 <= b.Length; pos++)
			{
				if (Encoding.ASCII.GetString(b, pos, 4) == "avih")
				{
					int body = pos + 8;
					ExifData data = new ExifData();
					data.IsMovie = true;
					data.MovieTime = (double)BitConverter.ToUInt32(b, body) * BitConverter.ToUInt32(b, body + 16) / 1000000.0;
					data.Width = (int)BitConverter.ToUInt32(b, body + 32);
					data.Height = (int)BitConverter.ToUInt32(b, body + 36);
					return data;
				}
			}
			return null;
		}

		// ---------------------------------------------------------------------
		// JPEG: EXIF (APP1) and frame size (SOF).
		// ---------------------------------------------------------------------
		private static ExifData ReadJpeg(byte[] b, int start, int length)
		{
			int end = start + length;
			if (length < 4 || b[start] != 0xFF || b[start + 1] != 0xD8)
			{
				return null;
			}
			ExifData data = new ExifData();
			data.RotationAngle = 1;
			data.ThmOffset = start;
			data.ThmSize = length;
			int pos = start + 2;
			while (pos + 4 <= end && b[pos] == 0xFF)
			{
				int marker = b[pos + 1];
				int segLength = (b[pos + 2] << 8) | b[pos + 3];
				if (marker == 0xDA || marker == 0xD9)
				{
					break;
				}
				if (marker == 0xE1 && segLength > 8 && Encoding.ASCII.GetString(b, pos + 4, 4) == "Exif")
				{
					ReadTiff(b, pos + 10, pos + 2 + segLength, data);
				}
				else if (marker >= 0xC0 && marker <= 0xC3 && data.Width == 0)
				{
					data.Height = (b[pos + 5] << 8) | b[pos + 6];
					data.Width = (b[pos + 7] << 8) | b[pos + 8];
				}
				pos += 2 + segLength;
			}
			data.IsValidData = data.Width > 0;
			if (data.ThumbWidth == 0)
			{
				data.ThumbWidth = data.Width;
				data.ThumbHeight = data.Height;
			}
			SetViewArea(data, data.ThumbWidth, data.ThumbHeight);
			return data.IsValidData ? data : null;
		}

		private static void ReadTiff(byte[] b, int tiff, int end, ExifData data)
		{
			bool little = b[tiff] == (byte)'I';
			Func<int, int, long> read = (p, n) =>
			{
				long v = 0;
				for (int i = 0; i < n; i++)
				{
					v |= (long)b[p + i] << (8 * (little ? i : n - 1 - i));
				}
				return v;
			};
			Func<long, string> ascii = (offset) => Encoding.ASCII.GetString(b, tiff + (int)offset, 19);
			string dateTime = null, dateTimeOriginal = null;
			long thumbOffset = 0, thumbLength = 0;
			int ifd = (int)read(tiff + 4, 4);
			int exifIfd = 0;
			for (int n = 0; ifd != 0 && tiff + ifd + 2 <= end && n < 2; n++)
			{
				int count = (int)read(tiff + ifd, 2);
				for (int i = 0; i < count; i++)
				{
					int entry = tiff + ifd + 2 + i * 12;
					int tag = (int)read(entry, 2);
					int value = entry + 8;
					switch (tag)
					{
						case 0x0112: data.RotationAngle = (int)read(value, 2); break;
						case 0x0132: dateTime = ascii(read(value, 4)); break;
							case 0x8769: exifIfd = (int)read(value, 4); break;
						case 0x0201: if (n == 1) thumbOffset = read(value, 4); break;
						case 0x0202: if (n == 1) thumbLength = read(value, 4); break;
					}
				}
				ifd = (int)read(tiff + ifd + 2 + count * 12, 4);
			}
			if (exifIfd != 0)
			{
				int subCount = (int)read(tiff + exifIfd, 2);
				for (int i = 0; i < subCount; i++)
				{
					int entry = tiff + exifIfd + 2 + i * 12;
					if (read(entry, 2) == 0x9003)
					{
						dateTimeOriginal = ascii(read(entry + 8, 4));
					}
				}
			}
			DateTime date;
			string text = dateTimeOriginal ?? dateTime;
			if (text != null && DateTime.TryParseExact(text, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				data.IsCaptureDate = true;
				data.CaptureDate = date;
			}
			if (thumbLength > 0 && tiff + thumbOffset + thumbLength <= end)
			{
				ExifData thumb = ReadJpeg(b, tiff + (int)thumbOffset, (int)thumbLength);
				if (thumb != null)
				{
					data.ThmOffset = thumb.ThmOffset;
					data.ThmSize = thumb.ThmSize;
					data.ThumbWidth = thumb.Width;
					data.ThumbHeight = thumb.Height;
				}
			}
		}

		// A thumbnail of a frame wider than itself carries the frame letterboxed: the view area is
		// the band of the frame's aspect ratio in the middle.
		private static void SetViewArea(ExifData data, int thumbWidth, int thumbHeight)
		{
			data.ThmViewArea = new Rectangle(0, 0, thumbWidth, thumbHeight);
			data.IsThmWide = false;
			if (data.Width > 0 && data.Height > 0 && thumbWidth > 0 && data.Width * thumbHeight > data.Height * thumbWidth)
			{
				int height = thumbWidth * data.Height / data.Width;
				data.IsThmWide = true;
				data.ThmViewArea = new Rectangle(0, (thumbHeight - height) / 2, thumbWidth, height);
			}
		}
	}
}
