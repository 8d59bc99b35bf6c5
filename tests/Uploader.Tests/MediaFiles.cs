using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Uploader.Tests
{
	/// <summary>
	/// A fresh folder for one test; the user's data and config folders and the upload service's
	/// folder point into it.
	/// </summary>
	public sealed class Sandbox : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "uploader-tests-" + Guid.NewGuid().ToString("N"));

		public Sandbox()
		{
			Directory.CreateDirectory(Path.Combine(Root, "files"));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
			Environment.SetEnvironmentVariable("ASF_UPLOAD_FOLDER", UploadFolder);
		}

		public string UploadFolder { get { return Path.Combine(Root, "service"); } }

		public string AlertFile { get { return Path.Combine(Root, "data", "MOVIE_UPLOADER_DEF_RESTRAINT_PROPER_NAME", "MOVIE_UPLOADER_DEF_RESTRAINT_PROPER_NAME.alert"); } }

		public string File(string name) { return Path.Combine(Root, "files", name); }

		public void Dispose()
		{
			try { Directory.Delete(Root, true); } catch { }
		}
	}

	/// <summary>Writes small, valid movie and picture files.</summary>
	public static class MediaFiles
	{
		public static readonly DateTime Shot = new DateTime(2024, 5, 17, 10, 30, 0);

		/// <summary>A JPEG with EXIF date and orientation, and an EXIF thumbnail when thumb is set.</summary>
		public static byte[] Jpeg(int width, int height, int orientation = 1, bool thumb = false)
		{
			byte[] picture = Plain(width, height);
			byte[] small = thumb ? Plain(64, 48) : new byte[0];
			MemoryStream tiff = new MemoryStream();
			BinaryWriter w = new BinaryWriter(tiff);
			w.Write(Encoding.ASCII.GetBytes("II*\0")); w.Write(8);
			// IFD0 (8): orientation, EXIF IFD at 38; next IFD1 at 56 when there is a thumbnail.
			w.Write((short)2); Entry(w, 0x0112, 3, 1, orientation); Entry(w, 0x8769, 4, 1, 38); w.Write(thumb ? 56 : 0);
			// EXIF IFD (38): DateTimeOriginal at 86.
			w.Write((short)1); Entry(w, 0x9003, 2, 20, 86); w.Write(0);
			// IFD1 (56): the thumbnail at 106.
			w.Write((short)2); Entry(w, 0x0201, 4, 1, 106); Entry(w, 0x0202, 4, 1, small.Length); w.Write(0);
			w.Write(Encoding.ASCII.GetBytes(Shot.ToString("yyyy:MM:dd HH:mm:ss") + "\0"));
			w.Write(small);
			byte[] body = tiff.ToArray();
			MemoryStream jpeg = new MemoryStream();
			jpeg.Write(picture, 0, 2);
			int length = 2 + 6 + body.Length;
			jpeg.Write(new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }, 0, 4);
			jpeg.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
			jpeg.Write(body, 0, body.Length);
			jpeg.Write(picture, 2, picture.Length - 2);
			return jpeg.ToArray();
		}

		/// <summary>
		/// A QuickTime movie of the given length and frame size, created at Shot, with an edit list of
		/// edits entries, the JPEG in a udta atom when given, and mdatSize bytes of media data.
		/// </summary>
		public static void Mov(string path, double seconds, byte[] jpeg = null, int edits = 1, long mdatSize = 1024, int width = 640, int height = 480)
		{
			using (FileStream fs = new FileStream(path, FileMode.Create))
			{
				BinaryWriter w = new BinaryWriter(fs);
				Atom(w, "ftyp", Concat(Ascii("qt  "), Be(0, 4), Ascii("qt  ")));
				uint created = (uint)(Shot.ToUniversalTime() - new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				byte[] mvhd = Concat(Be(0, 4), Be(created, 4), Be(created, 4), Be(600, 4), Be((long)(seconds * 600), 4), new byte[80]);
				byte[] tkhd = Concat(Be(0, 76), Be((long)width << 16, 4), Be((long)height << 16, 4));
				byte[] elst = Be(0, 4);
				elst = Concat(elst, Be(edits, 4), new byte[12 * edits]);
				byte[] trak = Concat(AtomBytes("tkhd", tkhd), AtomBytes("edts", AtomBytes("elst", elst)));
				byte[] moov = Concat(AtomBytes("mvhd", mvhd), AtomBytes("trak", trak));
				if (jpeg != null)
				{
					moov = Concat(moov, AtomBytes("udta", AtomBytes("THMB", jpeg)));
				}
				Atom(w, "moov", moov);
				w.Write(Be(8 + mdatSize, 4)); w.Write(Ascii("mdat"));
				w.Flush();
				fs.SetLength(fs.Position + mdatSize);
			}
		}

		/// <summary>An AVI header of the given length (10 frames a second) and frame size.</summary>
		public static void Avi(string path, double seconds, int width = 640, int height = 480)
		{
			MemoryStream avih = new MemoryStream();
			BinaryWriter a = new BinaryWriter(avih);
			a.Write(100000); a.Write(0); a.Write(0); a.Write(0); a.Write((int)(seconds * 10)); a.Write(0); a.Write(1); a.Write(0); a.Write(width); a.Write(height); a.Write(new byte[16]);
			byte[] hdrl = Concat(Ascii("hdrl"), Ascii("avih"), BitConverter.GetBytes((int)avih.Length), avih.ToArray());
			byte[] riff = Concat(Ascii("AVI "), Ascii("LIST"), BitConverter.GetBytes(hdrl.Length), hdrl);
			System.IO.File.WriteAllBytes(path, Concat(Ascii("RIFF"), BitConverter.GetBytes(riff.Length), riff));
		}

		private static byte[] Plain(int width, int height)
		{
			using (Bitmap bmp = new Bitmap(width, height))
			using (MemoryStream ms = new MemoryStream())
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.SteelBlue);
				}
				bmp.Save(ms, ImageFormat.Jpeg);
				return ms.ToArray();
			}
		}

		private static void Entry(BinaryWriter w, int tag, int type, int count, int value)
		{
			w.Write((short)tag); w.Write((short)type); w.Write(count);
			if (type == 3) { w.Write((short)value); w.Write((short)0); } else { w.Write(value); }
		}

		private static void Atom(BinaryWriter w, string type, byte[] body)
		{
			w.Write(AtomBytes(type, body));
		}

		private static byte[] AtomBytes(string type, byte[] body)
		{
			return Concat(Be(8 + body.Length, 4), Ascii(type), body);
		}

		private static byte[] Ascii(string s) { return Encoding.ASCII.GetBytes(s); }

		private static byte[] Be(long v, int n)
		{
			byte[] b = new byte[n];
			for (int i = 0; i < n; i++) { b[n - 1 - i] = (byte)(v >> (8 * i)); }
			return b;
		}

		private static byte[] Concat(params byte[][] parts)
		{
			MemoryStream ms = new MemoryStream();
			foreach (byte[] p in parts) { ms.Write(p, 0, p.Length); }
			return ms.ToArray();
		}
	}
}
