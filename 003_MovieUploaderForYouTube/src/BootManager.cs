/*
 * Decides how the uploader starts and keeps the state that running copies share. The command line
 * is empty for a stand-alone start, "CW <boot xml>" when the camera program starts it, and
 * "DEBUG <option flags>" for the debug modes. One copy at a time holds a lock on a file in the
 * user's data folder; an int beside it is the alert flag that copies read and write, and a request
 * file asks the copy holding the lock to come to the front.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace MovieUploaderForYouTube
{
	public class BootManager : IDisposable
	{
		public enum BootTypes
		{
			NORMAL,
			OTHER,
		}

		public enum BMError
		{
			OK,
			ERROR,
		}

		private const string BOOT_TAG_CW = "CW";
		private const string BOOT_TAG_DEBUG = "DEBUG";
		private const int FRONT_CHECK_INTERVAL = 500;

		/// <summary>
		/// Number of arguments of a start by the camera program or of a debug start.
		/// </summary>
		public readonly int NUMBER_OF_ARGS = 2;

		private string[] m_args;
		private string m_lockPath;
		private string m_alertPath;
		private string m_frontPath;
		private FileStream m_lock;
		private System.Windows.Forms.Timer m_frontTimer;

		public BootManager(string[] args, string restraintProperName)
		{
			m_args = args ?? new string[0];
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), restraintProperName);
			m_lockPath = Path.Combine(folder, restraintProperName + ".lock");
			m_alertPath = Path.Combine(folder, restraintProperName + ".alert");
			m_frontPath = Path.Combine(folder, restraintProperName + ".front");
		}

		public static void SetCurrentCulture()
		{
			// The string resources follow the user's regional setting.
			Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
		}

		public bool IsDebugMode
		{
			get { return m_args.Length == NUMBER_OF_ARGS && m_args[0] == BOOT_TAG_DEBUG; }
		}

		public int DEBUG_OPTION
		{
			get
			{
				int option = 0;
				if (IsDebugMode)
				{
					int.TryParse(m_args[1], out option);
				}
				return option;
			}
		}

		public BootTypes BootType
		{
			get { return (m_args.Length == NUMBER_OF_ARGS && m_args[0] == BOOT_TAG_CW) ? BootTypes.OTHER : BootTypes.NORMAL; }
		}

		public string InfoPath
		{
			get { return BootType == BootTypes.OTHER ? m_args[1] : null; }
		}

		public UIError BootCheck()
		{
			UIError err = new UIError();
			if (0 < m_args.Length && m_args[0] == BOOT_TAG_CW && BootType != BootTypes.OTHER)
			{
				err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW);
				return err;
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(m_lockPath));
				m_lock = new FileStream(m_lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				m_lock.Lock(0, 1);
			}
			catch (IOException)
			{
				// Another copy holds the lock: it runs, or it is still getting ready.
				if (m_lock != null)
				{
					m_lock.Dispose();
					m_lock = null;
				}
				int alert = 0;
				if (GetAlertFlag(ref alert) == BMError.ERROR)
				{
					err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_STARTING_FAULT);
				}
				else if (0 < (alert & 1))
				{
					err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE);
				}
				else
				{
					err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_STARTING_OTHER_EXE_GET_READY);
				}
				return err;
			}
			catch
			{
				err.SetError(ErrorComponentID.UI, UIErrorID.ERROR_STARTING_FAULT);
				return err;
			}

			// The copy holding the lock comes to the front when another copy asks for it.
			File.Delete(m_frontPath);
			m_frontTimer = new System.Windows.Forms.Timer();
			m_frontTimer.Interval = FRONT_CHECK_INTERVAL;
			m_frontTimer.Tick += new EventHandler(FrontTimer_Tick);
			m_frontTimer.Start();
			return err;
		}

		public BMError GetAlertFlag(ref int alert)
		{
			try
			{
				alert = File.Exists(m_alertPath) ? int.Parse(File.ReadAllText(m_alertPath).Trim()) : 0;
				return BMError.OK;
			}
			catch
			{
				return BMError.ERROR;
			}
		}

		public BMError SetAlertFlag(int alert)
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(m_alertPath));
				File.WriteAllText(m_alertPath, alert.ToString());
				return BMError.OK;
			}
			catch
			{
				return BMError.ERROR;
			}
		}

		public void SetForegroundWindowEx()
		{
			try
			{
				File.WriteAllText(m_frontPath, System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
			}
			catch
			{
			}
		}

		private void FrontTimer_Tick(object sender, EventArgs e)
		{
			if (!File.Exists(m_frontPath))
			{
				return;
			}
			File.Delete(m_frontPath);
			if (0 < Application.OpenForms.Count)
			{
				Form form = Application.OpenForms[0];
				if (form.WindowState == FormWindowState.Minimized)
				{
					form.WindowState = FormWindowState.Normal;
				}
				form.Activate();
			}
		}

		public void Dispose()
		{
			if (m_frontTimer != null)
			{
				m_frontTimer.Dispose();
				m_frontTimer = null;
			}
			if (m_lock != null)
			{
				m_lock.Dispose();
				m_lock = null;
			}
		}
	}
}
