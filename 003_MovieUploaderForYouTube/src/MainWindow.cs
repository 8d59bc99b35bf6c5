/*
 * Builds and drives the uploader's main window: a list of at most ten movie files, an edit pane
 * for the selected file and an upload bar. Adding files parses each one into a
 * BaseMovieUploaderData entry in m_uploadData.DataAry and an UploadItemCtrl in uploadListBox at
 * the same index, so every edit handler writes through uploadListBox.SelectedIndex. UpdateControl
 * is the one place that refreshes the login, contents, list, edit and upload layers for a UIState.
 * An upload signs in, runs thredUpload on a pool thread while a modal progress dialog waits, and
 * reports back through progress callbacks, a result callback and window messages.
 */
namespace MovieUploaderForYouTube
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Reflection;
	using System.Resources;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	
	using MovieUploaderForYouTube.UserClass;
	using ActionServiceFramework;
	using LIPLNameSpace;
	
	/// -------------------------------------------------------------------------
	/// <summary>
	///  The YouTube movie uploader tool.
	/// </summary>
	/// -------------------------------------------------------------------------
	public class MainWindow : System.Windows.Forms.Form
	{
		
		#region - [Designer section] -
		/// =====================================================================
		///  Form controls
		/// =====================================================================
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button helpBtn;
		private System.Windows.Forms.Button addBtn;
		private System.Windows.Forms.Label loginInfoLbl;
		private System.Windows.Forms.Button dellBtn;
		private System.Windows.Forms.Label listTitleLbl;
		private UploadListBox uploadListBox;
		private System.Windows.Forms.PictureBox largeThumb;
		private System.Windows.Forms.Label descTitleLbl;
		private System.Windows.Forms.Label playBackTimeTitleLbl;
		private System.Windows.Forms.Label fileSizeLbl;
		private System.Windows.Forms.Label fileSizeTitleLbl;
		private System.Windows.Forms.Panel allFileAppliesPanel;
		private System.Windows.Forms.CheckBox shareCheckBox;
		private System.Windows.Forms.TextBox titleTextBox;
		private System.Windows.Forms.ComboBox categoryCombo;
		private System.Windows.Forms.Label fileNameLbl;
		private System.Windows.Forms.CheckBox publicLevelCheckBox;
		private ArcPanel listTopBackPanel;
		private ArcPanel listTopPanel;
		private ArcPanel loginLeftPanel;
		private System.Windows.Forms.Panel thumbBackPanel;
		private System.Windows.Forms.Label playBackTimeLbl;
		private System.Windows.Forms.Label titleLbl;
		private ArcPanel listBottomPanel;
		private System.Windows.Forms.Label status;
		private System.Windows.Forms.PictureBox statusIcon;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel listBackPanel;
		private ArcPanel editTopBackPanel;
		private ArcPanel editTopPanel;
		private System.Windows.Forms.Panel editBackPanel;
		private ArcPanel editBottomPanel;
		private System.Windows.Forms.Panel editPanel;
		private ArcPanel editThumbLeftPanel;
		private ArcPanel editThumbRightPanel;
		private System.Windows.Forms.Panel editThumbPanel;
		private System.Windows.Forms.Panel editTitlePanel;
		private ArcPanel loginrightPanel;
		private System.Windows.Forms.Panel loginPanel;
		private System.Windows.Forms.Panel listBottomLine;
		private System.Windows.Forms.Panel listTopLine;
		private System.Windows.Forms.Panel listLeftLine;
		private System.Windows.Forms.Label capdateLbl;
		private System.Windows.Forms.Label capdateTitleLbl;
		private System.Windows.Forms.Label uploadSizeLbl;
		private System.Windows.Forms.TextBox descTextBox;
		private ArcPanel uploadBackPanel;
		private ArcPanel uploadPanel;
		private System.Windows.Forms.Panel uploadBottomLine;
		private System.Windows.Forms.Panel uploadTopLine;
		private System.Windows.Forms.Label uploadLbl;
		private System.Windows.Forms.Button uploadBtn;
		private System.Windows.Forms.PictureBox youTubePict;
		
		#endregion
		
		#region - [Definition section] -
		/// =====================================================================
		///  Definition
		/// =====================================================================

		// ---------------------------------------------------------------------
		// Window message IDs to send the message from and to external tools.
		// ---------------------------------------------------------------------
		private uint m_startCWDCMsg;
		/// <summary>
		/// Ids returned by RegisterWindowMessage for WM_START_CWDC and WM_START_YTU; every process
		/// that registers the same string gets the same id, which is how WndProc recognises
		/// m_startCWDCMsg and how another process can recognise broadcasts of m_startYTUMsg.
		/// </summary>
		private uint m_startYTUMsg;
		
		// ---------------------------------------------------------------------
		// Self's process id.
		// ---------------------------------------------------------------------
		private int m_processID;
		
		// ---------------------------------------------------------------------
		// hWnd of window to send a message.
		//   In this case, is "HWND_BROADCAST(0XFFFF)".
		// ---------------------------------------------------------------------
		private IntPtr HWND_BROADCAST = new IntPtr(0x0000FFFF);
	
		// ---------------------------------------------------------------------
		// Sending completion information instance.
		// ---------------------------------------------------------------------
		private SendCompleteInfo m_sendComplete = new SendCompleteInfo();

		// ---------------------------------------------------------------------
		// The Boot-Manager instance.
		// ---------------------------------------------------------------------
		private BootManager m_bm;
		
		// ---------------------------------------------------------------------
		// Custom windows of the text boxes.
		// ---------------------------------------------------------------------
		private TextBoxNativeWindow m_descTextBoxNW;
		/// <summary>
		/// Each wraps one text box in a TextBoxNativeWindow; Destroy releases both handles with
		/// DestroyHandle when the window closes.
		/// </summary>
		private TextBoxNativeWindow m_titleTextBoxNW;
		
		// ---------------------------------------------------------------------
		// The state of uploading.
		// ---------------------------------------------------------------------
		public enum UIState
		{
			/// <summary>
			/// UpdateControl dispatches on these values: the two BOOT values pick the start-up
			/// layout, ADD, DEL and SELECT follow list changes, UPLOAD and UPLOAD_END bracket an
			/// upload run, and LOGINED follows every Login call.
			/// </summary>
			UISTATE_BOOT_CW,
			UISTATE_BOOT_ALONE,
			UISTATE_ADD,
			UISTATE_DEL,
			UISTATE_SELECT,
			UISTATE_UPLOAD,
			UISTATE_UPLOAD_END,
			UISTATE_LOGINED
		}

		// ---------------------------------------------------------------------
		//  The presentation language localization class.
		// ---------------------------------------------------------------------
		private ResourceManager m_rm;

		/// **********************************************************
		/// <value>
		///   This field will load and hold a character string from Resource.resx.
		/// </value>
		/// **********************************************************
		private Dictionary<string, object> m_ResourceDic;
		
		/// **********************************************************
		/// <value>
		/// This is administration data of this uploader.
		/// </value>
		/// **********************************************************
		private MovieUploaderData m_uploadData;
		
		/// **********************************************************
		/// <value>
		/// The file name of upload failure.
		/// </value>
		/// **********************************************************
		private List<string> m_uploadFailList;
		
		// ---------------------------------------------------------------------
		// Boot information of this uploader.
		// ---------------------------------------------------------------------
		private MovieUploaderBootInfo m_bootInfo;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Login information of this uploader.
		/// </summary>
		// ---------------------------------------------------------------------
		private LoginInfo m_loginInfo;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Setting class instance.
		///   Read the application XML file.
		///   Write the application XML file.
		/// </summary>
		// ---------------------------------------------------------------------
		private Setting m_setting;
	
		// ---------------------------------------------------------------------
		/// <summary>
		/// Debug control class instance.
		/// </summary>
		// ---------------------------------------------------------------------
		private DebugModeClass m_dmc;
	
		// ---------------------------------------------------------------------
		/// <summary>
		/// Help context menu class instance.
		/// </summary>
		// ---------------------------------------------------------------------
		private ContextMenu m_contextMenu;

		// ---------------------------------------------------------------------
		/// <summary>
		/// Specified Coordinate of the help button.
		/// </summary>
		// ---------------------------------------------------------------------
		private Point m_helpPopupPos;

		/// **********************************************************
		/// <value>
		/// The size of the large thumbnail.
		/// </value>
		/// **********************************************************
		private readonly Size LARGE_THUMB_SIZE = new Size(160, 160);
		
		/// **********************************************************
		/// <value>
		/// The range of the large thumbnail.
		/// </value>
		/// **********************************************************
		private readonly Rectangle LARGE_THUMB_VIEWAREA = new Rectangle(0, 0, 172, 172);
		
		/// **********************************************************
		/// <value>
		/// Initial folder of the open file dialog.
		/// </value>
		/// **********************************************************
		private string m_openFileDlgInitPath = "";
		
		/// **********************************************************
		/// <value>
		/// This class is for the error dialog instantiation.
		/// </value>
		/// **********************************************************
		private UIErrorDialog m_eDialog;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// This class is for the progress dialog instantiation.
		/// </summary>
		// ---------------------------------------------------------------------
		private ProgressDialog m_progressDlg;

		/// **********************************************************
		/// <value>
		/// State of upload button.
		/// </value>
		/// **********************************************************
		private PushButtonState m_UploadBtnState = PushButtonState.Default;

		/// **********************************************************
		/// <value>
		/// State of help button.
		/// </value>
		/// **********************************************************
		private PushButtonState m_HelpBtnState = PushButtonState.Default;
		
		/// **********************************************************
		/// <value>
		/// This is the flag which expressed whether uploading was cancelled.
		/// </value>
		/// **********************************************************
		private bool m_isUploadCancel;
	
		/// **********************************************************
		/// <value>
		/// This class is for the YouTubeService instantiation.
		/// </value>
		/// **********************************************************
		private IBaseYouTubeService m_iYouTubeService;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// YouTube information class instance which it is acquired 
		/// in asfBaseYouTubeService instance.
		/// </summary>
		// ---------------------------------------------------------------------
		private List<IBaseYouTubeVideoCategory> m_categoryAry;

		/// **********************************************************
		/// <value>
		/// This class is for the IParser instantiation.
		/// </value>
		/// **********************************************************
		private ILIPLParser m_itfExifParser;
	
		// ---------------------------------------------------------------------
		// User32.dll SendMessage for sending a window message.
		// ---------------------------------------------------------------------
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int Msg,
			IntPtr wParam, IntPtr lParam);
	
		// ---------------------------------------------------------------------
		// User32.dll SendNotifyMessage for sending a window message.
		// ---------------------------------------------------------------------
		[DllImport("user32.dll", EntryPoint = "SendNotifyMessage", 
			 CharSet = CharSet.Auto)]
		private static extern IntPtr SendNotifyMessage(IntPtr hWnd, int Msg, 
			IntPtr wParam, IntPtr lParam);
		
		// ---------------------------------------------------------------------
		//  User32.dll RegisterWindowMessage 
		//   Register a new window message.
		// ---------------------------------------------------------------------
		[DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", 
		           CharSet = CharSet.Auto,
		           SetLastError = true)]
		private static extern uint RegisterWindowMessage(string lpString);
		
		// ---------------------------------------------------------------------
		// Wts API for Terminal services, please refer to the SDK document about 
		// an argument.
		// ---------------------------------------------------------------------
		[DllImport("Wtsapi32.dll", EntryPoint = "WTSRegisterSessionNotification")]
		private static extern bool WTSRegisterSessionNotification(IntPtr hWnd,
			Int32 dwFlags);
		
		// ---------------------------------------------------------------------
		// DLL name.
		// ---------------------------------------------------------------------
		private const string USER32DLL = "user32.dll";
		private const string WTSAPI32DLL = "Wtsapi32.dll";
		private const string KERNEL32DLL = "Kernel32.dll";

		// -----------------------------------------------------------------
		/// <summary>
		/// Declare a left constant strings.
		/// </summary>
		// -----------------------------------------------------------------
		private const string ESTABLISHED_NAMESPACE = "MovieUploaderForYouTube";
		/// <summary>
		/// Registered as window message names in PrepareSendMessage; the first is the message
		/// WndProc answers, the second is the one this window broadcasts with its process id, on
		/// load and as that answer.
		/// </summary>
		private const string WM_START_CWDC = "MES_TO_MUY";
		private const string WM_START_YTU = "MES_FROM_MUY";
		
		// ---------------------------------------------------------------------
		// Window messages and parameters handled in WndProc().
		// ---------------------------------------------------------------------
		private const int WM_POWERBROADCAST = 536;
		/// <summary>
		/// WndProc reacts to power and session messages only while the progress dialog is visible:
		/// a suspend, or a lock, unlock, logoff or console disconnect, sets m_isUploadCancel, which
		/// the progress callbacks then return to stop the upload.
		/// </summary>
		private const int WM_WTSSESSION_CHANGE = 689;
		private const int PBT_APMSUSPEND = 4;
		private const int WTS_CONSOLE_DISCONNECT = 2;
		private const int WTS_SESSION_LOGOFF = 6;
		private const int WTS_SESSION_LOCK = 7;
		private const int WTS_SESSION_UNLOCK = 8;
		/// <summary>
		/// Mouse wheel messages reaching the form are forwarded to uploadListBox while the pointer
		/// is over it.
		/// </summary>
		private const int WM_MOUSEWHELL = 522;
		
		// ---------------------------------------------------------------------
		// For ConvertByte().
		// ---------------------------------------------------------------------
		public enum Unit
		{
			/// <summary>
			/// ConvertByte never returns BYTE; it starts at KBYTE, so even a zero-byte file is
			/// shown in kilobytes.
			/// </summary>
			BYTE,
			KBYTE,
			MBYTE,
			GBYTE
		}
		
		// ---------------------------------------------------------------------
		// For UpdateControl().
		// ---------------------------------------------------------------------
		private delegate void UpdateControlDelegate(UIState state);
		
		// ---------------------------------------------------------------------
		// For UpdateItemStatusIcon().
		// ---------------------------------------------------------------------
		private delegate void UpdateItemStatusIcon(bool result, int index);
		
		// ---------------------------------------------------------------------
		// l-IPL ParseFile rotation data.
		// ---------------------------------------------------------------------
		public enum liplRotationAngle
		{
			/// <summary>
			/// Compared against exifData.RotationAngle in ParseFileData to choose a RotateFlipType
			/// for the thumbnail; any value not listed leaves the thumbnail unrotated.
			/// </summary>
			R0 = 1,
			R90 = 6,
			R180 = 3,
			R270 = 8,
			R0Enantiomorphism = 2,
			R90Enantiomorphism = 7,
			R180Enantiomorphism = 4,
			R270Enantiomorphism = 5
		}
		
		// ---------------------------------------------------------------------
		// For thredUpload().
		// ---------------------------------------------------------------------
		private delegate void ThredMethodDelegate();
		/// <summary>
		/// Kept in a field because UploadResultCallBack must call EndInvoke on the same delegate
		/// instance that started thredUpload with BeginInvoke.
		/// </summary>
		private ThredMethodDelegate m_thredUploadDelegate;
		
		// ---------------------------------------------------------------------
		// For asfProgressCallBack().
		// ---------------------------------------------------------------------
		private delegate bool asfProgressDelegate(object executeObject, ulong offset, ulong length, asfError asfErr);
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Specify the developer key for YouTube Data API.
		/// </summary>
		// ---------------------------------------------------------------------
		private const string YOUTUBE_DEVELOPERKEY = "YOUR_YOUTUBE_DEVELOPER_KEY";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Specify ClientID for YouTube Data API.
		/// </summary>
		// ---------------------------------------------------------------------
		private const string YOUTUBE_CLIENTID = "YOUR_YOUTUBE_CLIENT_ID";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// The developer tag of this uploader.
		/// </summary>
		// ---------------------------------------------------------------------
		private string DEVELOPER_TAG = "";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// The head string of the developer tag.
		/// </summary>
		// ---------------------------------------------------------------------
		private const string DEVELOPER_TAG_HEAD = "YTDevTag,V";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// The foot string of the developer tag.
		/// </summary>
		// ---------------------------------------------------------------------
		private const string DEVELOPER_TAG_FOOT = "Win";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Timeout of the HTTP communication (milliseconds).
		/// </summary>
		// ---------------------------------------------------------------------
		private const int HTTP_TIMEOUT = 180000;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Head of the application id.
		/// </summary>
		// ---------------------------------------------------------------------
		private const string APPID_COMPANYNAME_APPNAME = "SELNEVEL_INC-MovieUploaderForYouTube";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Keyword added to every uploaded movie.
		/// </summary>
		// ---------------------------------------------------------------------
		private const string ASF_KEY_APPNAME = "Movie Uploader";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Maximum length of a keyword.
		/// </summary>
		// ---------------------------------------------------------------------
		private const int YOUTUBE_KEYWORD_MAX = 25;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Define for the number of list.
		/// </summary>
		// ---------------------------------------------------------------------
		private const int LIST_MAX = 10;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Index of the default category.
		/// </summary>
		// ---------------------------------------------------------------------
		private const int DEFAULT_CATEGORY = 8;
		
		// ---------------------------------------------------------------------
		// For help file open.
		// ---------------------------------------------------------------------
		private const string HELP_FILE = "MovieUploaderForYouTube.chm";
		
		// ---------------------------------------------------------------------
		// Web site URL.
		// ---------------------------------------------------------------------
		private const string URL_YOUTUBE_HOME = "http://www.youtube.com";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Define for maximum number of bytes.
		/// </summary>
		// ---------------------------------------------------------------------
		private const int DEF_TITLE_TEXTBOX_MAX = 60;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Define for maximum number of bytes.
		/// </summary>
		// ---------------------------------------------------------------------
		private const int DEF_DESCRIPT_TEXTBOX_MAX = 1000;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Constant string during formatting
		/// </summary>
		// ---------------------------------------------------------------------
		private const string FILEOPENDLG_APPEND_FORMAT = "{0}|*.avi;*.mov|{1}|*.mov|{2}|*.avi";
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Maximum filesize defined by YouTube.
		/// </summary>
		// ---------------------------------------------------------------------
		private const long FILESIZE_MAX = 1024 * 1024 * 1024;
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Maximum playback time defined by YouTube.
		/// </summary>
		// ---------------------------------------------------------------------
		private const double PLAYBACKTIME_MAX = 600;
		
		// ---------------------------------------------------------------------
		// GUI UpdateUI function handling constant string format for display.
		// ---------------------------------------------------------------------
		private const string SPACE = " ";
		private const string PLAYBACKTIME_FORMAT = "({0:D2}'{1:D2}\")";
		private const string PLAYBACKTIME_UNKOWN_FORMAT = "(00'00\")";
		private const string STANDARD_DATETIME_FORMAT = "G";

		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Default value of the progress bar maximum value.
		/// </summary>
		// ---------------------------------------------------------------------
		private const int DEF_PROGRESS_MAXIMUM = 1000000;
		
		
		#endregion
		
		#region - [Constructor and Destructor section] -
		/// =====================================================================
		///  Constructor and Destructor
		/// =====================================================================

		// ---------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the MainWindow class.
		/// </summary>
		/// <param name="bm">The BootManager Instance</param>
		// ---------------------------------------------------------------------
		public MainWindow(BootManager bm)
		{
			// Initialize for this object.
			UIError uie = new UIError();
			
			// m_bm must be set first: the debug mode choice below, the boot type passed to
			// InitializeControl and the boot info path all come from it.
			m_bm = bm;
			
			// With double buffering and all painting done in WM_PAINT, the custom-drawn buttons
			// and logo redraw without flicker when they are invalidated.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			
			// Create fields for data management. 
			m_uploadData = new MovieUploaderData();
			// These objects must exist before SetString and InitializeControl run, since SetString
			// fills m_ResourceDic and the boot path fills m_bootInfo.
			m_loginInfo = new LoginInfo();
			m_ResourceDic = new Dictionary<string, object>();
			m_uploadFailList = new List<string>();
			m_bootInfo = new MovieUploaderBootInfo();
			
			// Create setting file instance.
			m_setting = new Setting();
			
			// Left empty here; MainWindow_Load adds the version and help items once the window is
			// loading.
			m_contextMenu = new ContextMenu();
			
			// Create debug mode instance.
			if (m_bm.IsDebugMode)
			{
				// In debug mode the BootManager's option flags decide which DebugModeClass
				// switches are on, such as long test strings, dummy uploads or the confidential
				// MOV test; otherwise option 0x00 leaves every switch off.
				m_dmc = new DebugModeClass(this, m_bm.DEBUG_OPTION);
				if (m_dmc.isSHOW_ALL_DIALOG_MODE)
				{
					m_dmc.SetShowAllDialogsMode();
				}
			}
			else
			{
				m_dmc = new DebugModeClass(this, 0x00);
			}
			
			// Setting for inter-application communication.
			PrepareSendMessage();
			
			// Creation and initialization of the form control.
			InitializeComponent();
			
			// Creation of display character string resource.
			loginInfoLbl.Font = new Font(this.Font.FontFamily.Name, 10.5f, FontStyle.Bold);
			
			// Create instance of Custom TextBox.
			m_descTextBoxNW = new TextBoxNativeWindow(descTextBox);
			// Created after InitializeComponent because the wrapped text boxes must already exist.
			m_titleTextBoxNW = new TextBoxNativeWindow(titleTextBox);

			// Create instance of Custom UIErrorDialog.
			m_eDialog = new UIErrorDialog(m_dmc.isLONG_STRING_MODE);

			// Create instance of Custom ProgressDialog.
			m_progressDlg = new ProgressDialog(m_dmc.isLONG_STRING_MODE);

			// Create uploader's developer tag.
			Assembly a = Assembly.GetEntryAssembly();
			// The build number is major * 10 + minor of the executing assembly's file version, so
			// file version 1.2 gives 12.
			FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			string build = string.Format("{0}", info.FileMajorPart * 10 + info.FileMinorPart);
			
			DateTime date = DateTime.Today;			
			// The tag is DEVELOPER_TAG_HEAD, the build, a comma, year, underscore, month, a comma
			// and DEVELOPER_TAG_FOOT, e.g. "YTDevTag,V12,<year>_3,Win" in March; the month is not
			// zero padded. AddListFromPath copies it into every new item.
			DEVELOPER_TAG = string.Format("{0}{1},{2}_{3},{4}", 
			                              DEVELOPER_TAG_HEAD, build, date.Year, date.Month, DEVELOPER_TAG_FOOT);
			
			// Initialize from the string for many languages.
			try
			{
				// SetString must run before InitializeControl, which reads the tooltip texts from
				// m_ResourceDic; any exception it throws is discarded here.
				SetString();
			}
			catch
			{
			}
			
			// Initialize the control by boot type. 
			uie = InitializeControl(m_bm.BootType);
			// The service, the image library and the saved settings are loaded only when the
			// controls initialised; a boot-info failure goes straight to the error dialog and
			// process exit.
			if (!uie.IsError)
			{
				// Instantiation of YouTubeService.
				uie = InitializeASF();
				
				// Load l-IPL.
				LIPL.Initialize();
					
				// Load of the Setings.xml.
				m_setting.LoadConfigrationXML(ref m_loginInfo, ref m_sendComplete);

				// The saved ID and password are held in the form written by GetEncryptorString and
				// turned back with GetDecryptString; empty values are left as they are.
				// MainWindow_FormClosing reverses this before saving.
				if (m_loginInfo.UserID.CompareTo("") != 0)
				{
					m_loginInfo.UserID = m_setting.GetDecryptString(m_loginInfo.UserID);
				}

				if (m_loginInfo.Pass.CompareTo("") != 0)
				{
					m_loginInfo.Pass = m_setting.GetDecryptString(m_loginInfo.Pass);
				}
			}
			
			// In case the error is found.
			if (uie.IsError)
			{
				// Show error dialog box.
				m_eDialog.StartPosition = FormStartPosition.CenterScreen;
				// Any start-up error is final: after the dialog, Destroy releases resources and
				// Environment.Exit(1) ends the process before the window is shown.
				m_eDialog.SetDialog(uie);
				m_eDialog.ShowDialog_custom();
				
				// Uninitialize for this object.
				Destroy();
				
				// Application shutdown.
				Environment.Exit(1);
			}
			
		}
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		// ---------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// components holds the tooltip; the rest of the cleanup is done by Destroy, called
			// from MainWindow_FormClosing.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		// ---------------------------------------------------------------------
		// Creation and layout of the form controls.
		// ---------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
			this.helpBtn = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.listBackPanel = new System.Windows.Forms.Panel();
			this.listLeftLine = new System.Windows.Forms.Panel();
			this.uploadListBox = new UploadListBox();
			this.listBottomPanel = new ArcPanel();
			this.uploadSizeLbl = new System.Windows.Forms.Label();
			this.listBottomLine = new System.Windows.Forms.Panel();
			this.titleLbl = new System.Windows.Forms.Label();
			this.titleTextBox = new System.Windows.Forms.TextBox();
			this.editBackPanel = new System.Windows.Forms.Panel();
			this.editPanel = new System.Windows.Forms.Panel();
			this.shareCheckBox = new System.Windows.Forms.CheckBox();
			this.editTitlePanel = new System.Windows.Forms.Panel();
			this.playBackTimeLbl = new System.Windows.Forms.Label();
			this.statusIcon = new System.Windows.Forms.PictureBox();
			this.fileSizeTitleLbl = new System.Windows.Forms.Label();
			this.capdateLbl = new System.Windows.Forms.Label();
			this.capdateTitleLbl = new System.Windows.Forms.Label();
			this.fileSizeLbl = new System.Windows.Forms.Label();
			this.status = new System.Windows.Forms.Label();
			this.playBackTimeTitleLbl = new System.Windows.Forms.Label();
			this.editThumbPanel = new System.Windows.Forms.Panel();
			this.thumbBackPanel = new System.Windows.Forms.Panel();
			this.largeThumb = new System.Windows.Forms.PictureBox();
			this.allFileAppliesPanel = new System.Windows.Forms.Panel();
			this.descTextBox = new System.Windows.Forms.TextBox();
			this.descTitleLbl = new System.Windows.Forms.Label();
			this.publicLevelCheckBox = new System.Windows.Forms.CheckBox();
			this.categoryCombo = new System.Windows.Forms.ComboBox();
			this.editThumbRightPanel = new ArcPanel();
			this.editThumbLeftPanel = new ArcPanel();
			this.editBottomPanel = new ArcPanel();
			this.loginInfoLbl = new System.Windows.Forms.Label();
			this.loginPanel = new System.Windows.Forms.Panel();
			this.uploadBackPanel = new ArcPanel();
			this.uploadPanel = new ArcPanel();
			this.uploadBottomLine = new System.Windows.Forms.Panel();
			this.uploadTopLine = new System.Windows.Forms.Panel();
			this.uploadLbl = new System.Windows.Forms.Label();
			this.uploadBtn = new System.Windows.Forms.Button();
			this.youTubePict = new System.Windows.Forms.PictureBox();
			this.loginrightPanel = new ArcPanel();
			this.loginLeftPanel = new ArcPanel();
			this.editTopBackPanel = new ArcPanel();
			this.editTopPanel = new ArcPanel();
			this.fileNameLbl = new System.Windows.Forms.Label();
			this.listTopBackPanel = new ArcPanel();
			this.listTopPanel = new ArcPanel();
			this.listTopLine = new System.Windows.Forms.Panel();
			this.dellBtn = new System.Windows.Forms.Button();
			this.addBtn = new System.Windows.Forms.Button();
			this.listTitleLbl = new System.Windows.Forms.Label();
			this.listBackPanel.SuspendLayout();
			this.listBottomPanel.SuspendLayout();
			this.editBackPanel.SuspendLayout();
			this.editPanel.SuspendLayout();
			this.editTitlePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusIcon)).BeginInit();
			this.editThumbPanel.SuspendLayout();
			this.thumbBackPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.largeThumb)).BeginInit();
			this.allFileAppliesPanel.SuspendLayout();
			this.loginPanel.SuspendLayout();
			this.uploadBackPanel.SuspendLayout();
			this.uploadPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.youTubePict)).BeginInit();
			this.editTopBackPanel.SuspendLayout();
			this.editTopPanel.SuspendLayout();
			this.listTopBackPanel.SuspendLayout();
			this.listTopPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// helpBtn
			// 
			this.helpBtn.BackColor = System.Drawing.SystemColors.Control;
			this.helpBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.helpBtn.Location = new System.Drawing.Point(729, 5);
			this.helpBtn.Name = "helpBtn";
			this.helpBtn.Size = new System.Drawing.Size(30, 30);
			this.helpBtn.TabIndex = 0;
			this.helpBtn.TabStop = false;
			this.helpBtn.UseVisualStyleBackColor = true;
			this.helpBtn.MouseLeave += new System.EventHandler(this.helpBtn_MouseLeave);
			this.helpBtn.Paint += new System.Windows.Forms.PaintEventHandler(this.helpBtn_Paint);
			this.helpBtn.Click += new System.EventHandler(this.helpBtn_Click);
			this.helpBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.helpBtn_MouseDown);
			this.helpBtn.MouseEnter += new System.EventHandler(this.helpBtn_MouseEnter);
			this.helpBtn.MouseClick += new System.Windows.Forms.MouseEventHandler(this.helpBtn_MouseClick);
			// 
			// listBackPanel
			// 
			this.listBackPanel.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.listBackPanel.Controls.Add(this.listLeftLine);
			this.listBackPanel.Controls.Add(this.uploadListBox);
			this.listBackPanel.Controls.Add(this.listBottomPanel);
			this.listBackPanel.Location = new System.Drawing.Point(5, 96);
			this.listBackPanel.Name = "listBackPanel";
			this.listBackPanel.Size = new System.Drawing.Size(294, 393);
			this.listBackPanel.TabIndex = 9;
			// 
			// listLeftLine
			// 
			this.listLeftLine.BackColor = System.Drawing.Color.FromArgb(202, 202, 202);
			this.listLeftLine.Location = new System.Drawing.Point(2, 0);
			this.listLeftLine.Name = "listLeftLine";
			this.listLeftLine.Size = new System.Drawing.Size(2, 367);
			this.listLeftLine.TabIndex = 9;
			// 
			// uploadListBox
			// 
			this.uploadListBox.BackColor = System.Drawing.Color.FromArgb(56, 57, 58);
			this.uploadListBox.CausesValidation = false;
			this.uploadListBox.Location = new System.Drawing.Point(5, 0);
			this.uploadListBox.Name = "uploadListBox";
			this.uploadListBox.Size = new System.Drawing.Size(287, 368);
			this.uploadListBox.TabIndex = 6;
			// 
			// listBottomPanel
			// 
			this.listBottomPanel.BackColor = System.Drawing.Color.FromArgb(153, 153, 153);
			this.listBottomPanel.BackColor2 = System.Drawing.Color.FromArgb(102, 102, 102);
			this.listBottomPanel.BorderColor = System.Drawing.Color.FromArgb(203, 203, 203);
			this.listBottomPanel.BorderStyle = BorderStyle.Solid;
			this.listBottomPanel.BorderWidth = 2;
			this.listBottomPanel.CausesValidation = false;
			this.listBottomPanel.Controls.Add(this.uploadSizeLbl);
			this.listBottomPanel.Controls.Add(this.listBottomLine);
			this.listBottomPanel.Curvature = 10;
			this.listBottomPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.listBottomPanel.Location = new System.Drawing.Point(2, 367);
			this.listBottomPanel.Name = "listBottomPanel";
			this.listBottomPanel.RectangleStyle = RectStyle.Bottom;
			this.listBottomPanel.Size = new System.Drawing.Size(290, 25);
			this.listBottomPanel.TabIndex = 8;
			// 
			// uploadSizeLbl
			// 
			this.uploadSizeLbl.ForeColor = System.Drawing.Color.White;
			this.uploadSizeLbl.Location = new System.Drawing.Point(126, 5);
			this.uploadSizeLbl.Name = "uploadSizeLbl";
			this.uploadSizeLbl.Size = new System.Drawing.Size(161, 18);
			this.uploadSizeLbl.TabIndex = 9;
			this.uploadSizeLbl.Text = "label3";
			this.uploadSizeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// listBottomLine
			// 
			this.listBottomLine.BackColor = System.Drawing.Color.White;
			this.listBottomLine.Location = new System.Drawing.Point(1, 1);
			this.listBottomLine.Name = "listBottomLine";
			this.listBottomLine.Size = new System.Drawing.Size(288, 1);
			this.listBottomLine.TabIndex = 8;
			// 
			// titleLbl
			// 
			this.titleLbl.AutoSize = true;
			this.titleLbl.CausesValidation = false;
			this.titleLbl.ForeColor = System.Drawing.SystemColors.ControlText;
			this.titleLbl.Location = new System.Drawing.Point(20, 178);
			this.titleLbl.MaximumSize = new System.Drawing.Size(406, 18);
			this.titleLbl.Name = "titleLbl";
			this.titleLbl.Size = new System.Drawing.Size(35, 12);
			this.titleLbl.TabIndex = 9;
			this.titleLbl.Text = "label4";
			// 
			// titleTextBox
			// 
			this.titleTextBox.Location = new System.Drawing.Point(20, 196);
			this.titleTextBox.Name = "titleTextBox";
			this.titleTextBox.Size = new System.Drawing.Size(408, 19);
			this.titleTextBox.TabIndex = 3;
			this.titleTextBox.TextChanged += new System.EventHandler(this.titleTextBox_TextChanged);
			// 
			// editBackPanel
			// 
			this.editBackPanel.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.editBackPanel.Controls.Add(this.editPanel);
			this.editBackPanel.Controls.Add(this.editBottomPanel);
			this.editBackPanel.Location = new System.Drawing.Point(299, 63);
			this.editBackPanel.Name = "editBackPanel";
			this.editBackPanel.Size = new System.Drawing.Size(460, 427);
			this.editBackPanel.TabIndex = 12;
			// 
			// editPanel
			// 
			this.editPanel.BackColor = System.Drawing.Color.FromArgb(145, 145, 145);
			this.editPanel.Controls.Add(this.shareCheckBox);
			this.editPanel.Controls.Add(this.titleLbl);
			this.editPanel.Controls.Add(this.titleTextBox);
			this.editPanel.Controls.Add(this.editTitlePanel);
			this.editPanel.Controls.Add(this.editThumbPanel);
			this.editPanel.Controls.Add(this.allFileAppliesPanel);
			this.editPanel.Controls.Add(this.editThumbRightPanel);
			this.editPanel.Controls.Add(this.editThumbLeftPanel);
			this.editPanel.Location = new System.Drawing.Point(0, 0);
			this.editPanel.Name = "editPanel";
			this.editPanel.Size = new System.Drawing.Size(458, 421);
			this.editPanel.TabIndex = 1;
			// 
			// shareCheckBox
			// 
			this.shareCheckBox.AutoSize = true;
			this.shareCheckBox.CausesValidation = false;
			this.shareCheckBox.Location = new System.Drawing.Point(16, 225);
			this.shareCheckBox.MaximumSize = new System.Drawing.Size(417, 18);
			this.shareCheckBox.Name = "shareCheckBox";
			this.shareCheckBox.Size = new System.Drawing.Size(103, 16);
			this.shareCheckBox.TabIndex = 4;
			this.shareCheckBox.TabStop = false;
			this.shareCheckBox.Text = "全ファイルに適用";
			this.shareCheckBox.UseVisualStyleBackColor = true;
			this.shareCheckBox.Click += new System.EventHandler(this.shareCheckBox_Click);
			// 
			// editTitlePanel
			// 
			this.editTitlePanel.BackColor = System.Drawing.Color.FromArgb(87, 88, 83);
			this.editTitlePanel.Controls.Add(this.playBackTimeLbl);
			this.editTitlePanel.Controls.Add(this.statusIcon);
			this.editTitlePanel.Controls.Add(this.fileSizeTitleLbl);
			this.editTitlePanel.Controls.Add(this.capdateLbl);
			this.editTitlePanel.Controls.Add(this.capdateTitleLbl);
			this.editTitlePanel.Controls.Add(this.fileSizeLbl);
			this.editTitlePanel.Controls.Add(this.status);
			this.editTitlePanel.Controls.Add(this.playBackTimeTitleLbl);
			this.editTitlePanel.Location = new System.Drawing.Point(177, 0);
			this.editTitlePanel.Name = "editTitlePanel";
			this.editTitlePanel.Size = new System.Drawing.Size(271, 172);
			this.editTitlePanel.TabIndex = 13;
			// 
			// playBackTimeLbl
			// 
			this.playBackTimeLbl.AutoSize = true;
			this.playBackTimeLbl.BackColor = System.Drawing.Color.Transparent;
			this.playBackTimeLbl.ForeColor = System.Drawing.Color.White;
			this.playBackTimeLbl.Location = new System.Drawing.Point(10, 99);
			this.playBackTimeLbl.MaximumSize = new System.Drawing.Size(254, 18);
			this.playBackTimeLbl.Name = "playBackTimeLbl";
			this.playBackTimeLbl.Size = new System.Drawing.Size(57, 12);
			this.playBackTimeLbl.TabIndex = 8;
			this.playBackTimeLbl.Text = "pbtime str";
			// 
			// statusIcon
			// 
			this.statusIcon.BackColor = System.Drawing.Color.Transparent;
			this.statusIcon.Location = new System.Drawing.Point(10, 118);
			this.statusIcon.Name = "statusIcon";
			this.statusIcon.Size = new System.Drawing.Size(20, 20);
			this.statusIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.statusIcon.TabIndex = 9;
			this.statusIcon.TabStop = false;
			// 
			// fileSizeTitleLbl
			// 
			this.fileSizeTitleLbl.AutoEllipsis = true;
			this.fileSizeTitleLbl.AutoSize = true;
			this.fileSizeTitleLbl.BackColor = System.Drawing.Color.Transparent;
			this.fileSizeTitleLbl.CausesValidation = false;
			this.fileSizeTitleLbl.ForeColor = System.Drawing.Color.White;
			this.fileSizeTitleLbl.Location = new System.Drawing.Point(10, 43);
			this.fileSizeTitleLbl.MaximumSize = new System.Drawing.Size(254, 18);
			this.fileSizeTitleLbl.Name = "fileSizeTitleLbl";
			this.fileSizeTitleLbl.Size = new System.Drawing.Size(41, 12);
			this.fileSizeTitleLbl.TabIndex = 5;
			this.fileSizeTitleLbl.Text = "filesize";
			// 
			// capdateLbl
			// 
			this.capdateLbl.AutoSize = true;
			this.capdateLbl.BackColor = System.Drawing.Color.Transparent;
			this.capdateLbl.ForeColor = System.Drawing.Color.White;
			this.capdateLbl.Location = new System.Drawing.Point(10, 23);
			this.capdateLbl.MaximumSize = new System.Drawing.Size(254, 18);
			this.capdateLbl.Name = "capdateLbl";
			this.capdateLbl.Size = new System.Drawing.Size(63, 12);
			this.capdateLbl.TabIndex = 5;
			this.capdateLbl.Text = "capdate str";
			// 
			// capdateTitleLbl
			// 
			this.capdateTitleLbl.AutoSize = true;
			this.capdateTitleLbl.BackColor = System.Drawing.Color.Transparent;
			this.capdateTitleLbl.ForeColor = System.Drawing.Color.White;
			this.capdateTitleLbl.Location = new System.Drawing.Point(10, 5);
			this.capdateTitleLbl.MaximumSize = new System.Drawing.Size(254, 18);
			this.capdateTitleLbl.Name = "capdateTitleLbl";
			this.capdateTitleLbl.Size = new System.Drawing.Size(45, 12);
			this.capdateTitleLbl.TabIndex = 5;
			this.capdateTitleLbl.Text = "capdate";
			// 
			// fileSizeLbl
			// 
			this.fileSizeLbl.AutoSize = true;
			this.fileSizeLbl.BackColor = System.Drawing.Color.Transparent;
			this.fileSizeLbl.ForeColor = System.Drawing.Color.White;
			this.fileSizeLbl.Location = new System.Drawing.Point(10, 61);
			this.fileSizeLbl.MaximumSize = new System.Drawing.Size(254, 18);
			this.fileSizeLbl.Name = "fileSizeLbl";
			this.fileSizeLbl.Size = new System.Drawing.Size(59, 12);
			this.fileSizeLbl.TabIndex = 5;
			this.fileSizeLbl.Text = "filesize str";
			// 
			// status
			// 
			this.status.AutoEllipsis = true;
			this.status.AutoSize = true;
			this.status.BackColor = System.Drawing.Color.Transparent;
			this.status.ForeColor = System.Drawing.Color.White;
			this.status.Location = new System.Drawing.Point(38, 118);
			this.status.MaximumSize = new System.Drawing.Size(229, 54);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(38, 12);
			this.status.TabIndex = 5;
			this.status.Text = "Status";
			this.status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// playBackTimeTitleLbl
			// 
			this.playBackTimeTitleLbl.AutoEllipsis = true;
			this.playBackTimeTitleLbl.AutoSize = true;
			this.playBackTimeTitleLbl.BackColor = System.Drawing.Color.Transparent;
			this.playBackTimeTitleLbl.CausesValidation = false;
			this.playBackTimeTitleLbl.ForeColor = System.Drawing.Color.White;
			this.playBackTimeTitleLbl.Location = new System.Drawing.Point(10, 81);
			this.playBackTimeTitleLbl.MaximumSize = new System.Drawing.Size(254, 18);
			this.playBackTimeTitleLbl.Name = "playBackTimeTitleLbl";
			this.playBackTimeTitleLbl.Size = new System.Drawing.Size(39, 12);
			this.playBackTimeTitleLbl.TabIndex = 5;
			this.playBackTimeTitleLbl.Text = "pbtime";
			// 
			// editThumbPanel
			// 
			this.editThumbPanel.BackColor = System.Drawing.Color.FromArgb(56, 57, 58);
			this.editThumbPanel.Controls.Add(this.thumbBackPanel);
			this.editThumbPanel.Location = new System.Drawing.Point(10, 0);
			this.editThumbPanel.Name = "editThumbPanel";
			this.editThumbPanel.Size = new System.Drawing.Size(167, 172);
			this.editThumbPanel.TabIndex = 14;
			// 
			// thumbBackPanel
			// 
			this.thumbBackPanel.BackColor = System.Drawing.Color.White;
			this.thumbBackPanel.Controls.Add(this.largeThumb);
			this.thumbBackPanel.Location = new System.Drawing.Point(0, 5);
			this.thumbBackPanel.Name = "thumbBackPanel";
			this.thumbBackPanel.Size = new System.Drawing.Size(162, 162);
			this.thumbBackPanel.TabIndex = 7;
			// 
			// largeThumb
			// 
			this.largeThumb.BackColor = System.Drawing.Color.FromArgb(56, 57, 58);
			this.largeThumb.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.largeThumb.Location = new System.Drawing.Point(1, 1);
			this.largeThumb.Name = "largeThumb";
			this.largeThumb.Size = new System.Drawing.Size(160, 160);
			this.largeThumb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.largeThumb.TabIndex = 6;
			this.largeThumb.TabStop = false;
			// 
			// allFileAppliesPanel
			// 
			this.allFileAppliesPanel.BackColor = System.Drawing.Color.FromArgb(145, 145, 145);
			this.allFileAppliesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.allFileAppliesPanel.Controls.Add(this.descTextBox);
			this.allFileAppliesPanel.Controls.Add(this.descTitleLbl);
			this.allFileAppliesPanel.Controls.Add(this.publicLevelCheckBox);
			this.allFileAppliesPanel.Controls.Add(this.categoryCombo);
			this.allFileAppliesPanel.Location = new System.Drawing.Point(5, 231);
			this.allFileAppliesPanel.Name = "allFileAppliesPanel";
			this.allFileAppliesPanel.Size = new System.Drawing.Size(448, 190);
			this.allFileAppliesPanel.TabIndex = 8;
			// 
			// descTextBox
			// 
			this.descTextBox.Location = new System.Drawing.Point(20, 40);
			this.descTextBox.Multiline = true;
			this.descTextBox.Name = "descTextBox";
			this.descTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.descTextBox.Size = new System.Drawing.Size(408, 103);
			this.descTextBox.TabIndex = 5;
			this.descTextBox.TextChanged += new System.EventHandler(this.descTextBox_TextChanged);
			// 
			// descTitleLbl
			// 
			this.descTitleLbl.AutoSize = true;
			this.descTitleLbl.CausesValidation = false;
			this.descTitleLbl.Location = new System.Drawing.Point(20, 22);
			this.descTitleLbl.MaximumSize = new System.Drawing.Size(100, 18);
			this.descTitleLbl.Name = "descTitleLbl";
			this.descTitleLbl.Size = new System.Drawing.Size(29, 12);
			this.descTitleLbl.TabIndex = 5;
			this.descTitleLbl.Text = "説明";
			// 
			// publicLevelCheckBox
			// 
			this.publicLevelCheckBox.AutoSize = true;
			this.publicLevelCheckBox.CausesValidation = false;
			this.publicLevelCheckBox.Location = new System.Drawing.Point(19, 153);
			this.publicLevelCheckBox.MaximumSize = new System.Drawing.Size(409, 18);
			this.publicLevelCheckBox.Name = "publicLevelCheckBox";
			this.publicLevelCheckBox.Size = new System.Drawing.Size(100, 16);
			this.publicLevelCheckBox.TabIndex = 6;
			this.publicLevelCheckBox.Text = "一般に公開する";
			this.publicLevelCheckBox.UseVisualStyleBackColor = true;
			this.publicLevelCheckBox.CheckedChanged += new System.EventHandler(this.publicLevelCheckBox_CheckedChanged);
			// 
			// categoryCombo
			// 
			this.categoryCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.categoryCombo.FormattingEnabled = true;
			this.categoryCombo.Location = new System.Drawing.Point(19, 137);
			this.categoryCombo.Name = "categoryCombo";
			this.categoryCombo.Size = new System.Drawing.Size(408, 20);
			this.categoryCombo.TabIndex = 7;
			this.categoryCombo.TabStop = false;
			this.categoryCombo.Visible = false;
			this.categoryCombo.SelectedIndexChanged += new System.EventHandler(this.categoryCombo_SelectedIndexChanged);
			// 
			// editThumbRightPanel
			// 
			this.editThumbRightPanel.BackColor = System.Drawing.Color.FromArgb(87, 88, 83);
			this.editThumbRightPanel.BackColor2 = System.Drawing.Color.FromArgb(87, 88, 83);
			this.editThumbRightPanel.BorderColor = System.Drawing.Color.FromArgb(87, 88, 83);
			this.editThumbRightPanel.BorderStyle = BorderStyle.Solid;
			this.editThumbRightPanel.Curvature = 10;
			this.editThumbRightPanel.Location = new System.Drawing.Point(447, 0);
			this.editThumbRightPanel.Name = "editThumbRightPanel";
			this.editThumbRightPanel.RectangleStyle = RectStyle.TopRightBottomRight;
			this.editThumbRightPanel.Size = new System.Drawing.Size(5, 172);
			this.editThumbRightPanel.TabIndex = 14;
			// 
			// editThumbLeftPanel
			// 
			this.editThumbLeftPanel.BackColor = System.Drawing.Color.FromArgb(56, 57, 58);
			this.editThumbLeftPanel.BackColor2 = System.Drawing.Color.FromArgb(56, 57, 58);
			this.editThumbLeftPanel.BorderColor = System.Drawing.Color.FromArgb(56, 57, 58);
			this.editThumbLeftPanel.BorderStyle = BorderStyle.Solid;
			this.editThumbLeftPanel.Curvature = 10;
			this.editThumbLeftPanel.Location = new System.Drawing.Point(5, 0);
			this.editThumbLeftPanel.Name = "editThumbLeftPanel";
			this.editThumbLeftPanel.RectangleStyle = RectStyle.TopLeftBottomLeft;
			this.editThumbLeftPanel.Size = new System.Drawing.Size(6, 172);
			this.editThumbLeftPanel.TabIndex = 13;
			// 
			// editBottomPanel
			// 
			this.editBottomPanel.BackColor = System.Drawing.Color.FromArgb(145, 145, 145);
			this.editBottomPanel.BackColor2 = System.Drawing.Color.FromArgb(145, 145, 145);
			this.editBottomPanel.BorderColor = System.Drawing.Color.FromArgb(145, 145, 145);
			this.editBottomPanel.BorderStyle = BorderStyle.Solid;
			this.editBottomPanel.Curvature = 10;
			this.editBottomPanel.Location = new System.Drawing.Point(0, 420);
			this.editBottomPanel.Name = "editBottomPanel";
			this.editBottomPanel.RectangleStyle = RectStyle.Bottom;
			this.editBottomPanel.Size = new System.Drawing.Size(458, 5);
			this.editBottomPanel.TabIndex = 13;
			// 
			// loginInfoLbl
			// 
			this.loginInfoLbl.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.loginInfoLbl.AutoEllipsis = true;
			this.loginInfoLbl.BackColor = System.Drawing.Color.Transparent;
			this.loginInfoLbl.CausesValidation = false;
			this.loginInfoLbl.ForeColor = System.Drawing.Color.White;
			this.loginInfoLbl.Location = new System.Drawing.Point(12, 6);
			this.loginInfoLbl.MaximumSize = new System.Drawing.Size(600, 18);
			this.loginInfoLbl.Name = "loginInfoLbl";
			this.loginInfoLbl.Size = new System.Drawing.Size(600, 18);
			this.loginInfoLbl.TabIndex = 0;
			this.loginInfoLbl.Text = "label1";
			this.loginInfoLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// loginPanel
			// 
			this.loginPanel.BackColor = System.Drawing.Color.FromArgb(57, 58, 90);
			this.loginPanel.CausesValidation = false;
			this.loginPanel.Controls.Add(this.loginInfoLbl);
			this.loginPanel.Location = new System.Drawing.Point(9, 5);
			this.loginPanel.Name = "loginPanel";
			this.loginPanel.Size = new System.Drawing.Size(705, 30);
			this.loginPanel.TabIndex = 14;
			// 
			// uploadBackPanel
			// 
			this.uploadBackPanel.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.uploadBackPanel.BackColor2 = System.Drawing.Color.FromArgb(120, 120, 120);
			this.uploadBackPanel.BorderColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.uploadBackPanel.BorderStyle = BorderStyle.Solid;
			this.uploadBackPanel.Controls.Add(this.uploadPanel);
			this.uploadBackPanel.Curvature = 20;
			this.uploadBackPanel.Location = new System.Drawing.Point(5, 489);
			this.uploadBackPanel.Name = "uploadBackPanel";
			this.uploadBackPanel.RectangleStyle = RectStyle.Bottom;
			this.uploadBackPanel.Size = new System.Drawing.Size(754, 76);
			this.uploadBackPanel.TabIndex = 15;
			// 
			// uploadPanel
			// 
			this.uploadPanel.BackColor = System.Drawing.Color.FromArgb(102, 102, 102);
			this.uploadPanel.BackColor2 = System.Drawing.Color.FromArgb(153, 153, 153);
			this.uploadPanel.BorderColor = System.Drawing.Color.FromArgb(153, 153, 153);
			this.uploadPanel.BorderStyle = BorderStyle.Solid;
			this.uploadPanel.Controls.Add(this.uploadBottomLine);
			this.uploadPanel.Controls.Add(this.uploadTopLine);
			this.uploadPanel.Controls.Add(this.uploadLbl);
			this.uploadPanel.Controls.Add(this.uploadBtn);
			this.uploadPanel.Controls.Add(this.youTubePict);
			this.uploadPanel.Curvature = 20;
			this.uploadPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.uploadPanel.Location = new System.Drawing.Point(1, 1);
			this.uploadPanel.Name = "uploadPanel";
			this.uploadPanel.RectangleStyle = RectStyle.Bottom;
			this.uploadPanel.Size = new System.Drawing.Size(752, 74);
			this.uploadPanel.TabIndex = 15;
			// 
			// uploadBottomLine
			// 
			this.uploadBottomLine.BackColor = System.Drawing.Color.White;
			this.uploadBottomLine.Location = new System.Drawing.Point(10, 73);
			this.uploadBottomLine.Name = "uploadBottomLine";
			this.uploadBottomLine.Size = new System.Drawing.Size(732, 1);
			this.uploadBottomLine.TabIndex = 12;
			// 
			// uploadTopLine
			// 
			this.uploadTopLine.BackColor = System.Drawing.Color.White;
			this.uploadTopLine.Location = new System.Drawing.Point(1, 0);
			this.uploadTopLine.Name = "uploadTopLine";
			this.uploadTopLine.Size = new System.Drawing.Size(750, 1);
			this.uploadTopLine.TabIndex = 11;
			// 
			// uploadLbl
			// 
			this.uploadLbl.CausesValidation = false;
			this.uploadLbl.ForeColor = System.Drawing.Color.White;
			this.uploadLbl.Location = new System.Drawing.Point(544, 53);
			this.uploadLbl.Name = "uploadLbl";
			this.uploadLbl.Size = new System.Drawing.Size(200, 18);
			this.uploadLbl.TabIndex = 10;
			this.uploadLbl.Text = "label4";
			this.uploadLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// uploadBtn
			// 
			this.uploadBtn.BackColor = System.Drawing.SystemColors.Control;
			this.uploadBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.uploadBtn.Location = new System.Drawing.Point(620, 6);
			this.uploadBtn.Name = "uploadBtn";
			this.uploadBtn.Size = new System.Drawing.Size(44, 43);
			this.uploadBtn.TabIndex = 7;
			this.uploadBtn.UseVisualStyleBackColor = true;
			this.uploadBtn.MouseLeave += new System.EventHandler(this.uploadBtn_MouseLeave);
			this.uploadBtn.Paint += new System.Windows.Forms.PaintEventHandler(this.uploadBtn_Paint);
			this.uploadBtn.Click += new System.EventHandler(this.uploadBtn_Click);
			this.uploadBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.uploadBtn_MouseDown);
			this.uploadBtn.MouseEnter += new System.EventHandler(this.uploadBtn_MouseEnter);
			// 
			// youTubePict
			// 
			this.youTubePict.Cursor = System.Windows.Forms.Cursors.Hand;
			this.youTubePict.Location = new System.Drawing.Point(6, 8);
			this.youTubePict.Name = "youTubePict";
			this.youTubePict.Size = new System.Drawing.Size(98, 60);
			this.youTubePict.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.youTubePict.TabIndex = 0;
			this.youTubePict.TabStop = false;
			this.youTubePict.MouseClick += new System.Windows.Forms.MouseEventHandler(this.youTubePict_MouseClick);
			this.youTubePict.Paint += new System.Windows.Forms.PaintEventHandler(this.youTubePict_Paint);
			// 
			// loginrightPanel
			// 
			this.loginrightPanel.BackColor = System.Drawing.Color.FromArgb(57, 58, 90);
			this.loginrightPanel.BackColor2 = System.Drawing.Color.FromArgb(57, 58, 90);
			this.loginrightPanel.BorderColor = System.Drawing.Color.FromArgb(57, 58, 90);
			this.loginrightPanel.BorderStyle = BorderStyle.Solid;
			this.loginrightPanel.Curvature = 10;
			this.loginrightPanel.Location = new System.Drawing.Point(714, 5);
			this.loginrightPanel.Name = "loginrightPanel";
			this.loginrightPanel.RectangleStyle = RectStyle.TopRightBottomRight;
			this.loginrightPanel.Size = new System.Drawing.Size(7, 30);
			this.loginrightPanel.TabIndex = 13;
			// 
			// loginLeftPanel
			// 
			this.loginLeftPanel.BackColor = System.Drawing.Color.FromArgb(57, 58, 90);
			this.loginLeftPanel.BackColor2 = System.Drawing.Color.FromArgb(57, 58, 90);
			this.loginLeftPanel.BorderColor = System.Drawing.Color.FromArgb(57, 58, 90);
			this.loginLeftPanel.BorderStyle = BorderStyle.Solid;
			this.loginLeftPanel.Curvature = 10;
			this.loginLeftPanel.Location = new System.Drawing.Point(5, 5);
			this.loginLeftPanel.Name = "loginLeftPanel";
			this.loginLeftPanel.RectangleStyle = RectStyle.TopLeftBottomLeft;
			this.loginLeftPanel.Size = new System.Drawing.Size(5, 30);
			this.loginLeftPanel.TabIndex = 0;
			// 
			// editTopBackPanel
			// 
			this.editTopBackPanel.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.editTopBackPanel.BackColor2 = System.Drawing.Color.FromArgb(120, 120, 120);
			this.editTopBackPanel.BorderColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.editTopBackPanel.BorderStyle = BorderStyle.Solid;
			this.editTopBackPanel.Controls.Add(this.editTopPanel);
			this.editTopBackPanel.Curvature = 10;
			this.editTopBackPanel.Location = new System.Drawing.Point(299, 40);
			this.editTopBackPanel.Name = "editTopBackPanel";
			this.editTopBackPanel.RectangleStyle = RectStyle.TopRight;
			this.editTopBackPanel.Size = new System.Drawing.Size(460, 24);
			this.editTopBackPanel.TabIndex = 11;
			// 
			// editTopPanel
			// 
			this.editTopPanel.BackColor = System.Drawing.Color.FromArgb(145, 145, 145);
			this.editTopPanel.BackColor2 = System.Drawing.Color.FromArgb(145, 145, 145);
			this.editTopPanel.BorderColor = System.Drawing.Color.FromArgb(145, 145, 145);
			this.editTopPanel.BorderStyle = BorderStyle.Solid;
			this.editTopPanel.Controls.Add(this.fileNameLbl);
			this.editTopPanel.Curvature = 20;
			this.editTopPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.editTopPanel.Location = new System.Drawing.Point(0, 2);
			this.editTopPanel.Name = "editTopPanel";
			this.editTopPanel.RectangleStyle = RectStyle.Top;
			this.editTopPanel.Size = new System.Drawing.Size(458, 22);
			this.editTopPanel.TabIndex = 12;
			// 
			// fileNameLbl
			// 
			this.fileNameLbl.AutoEllipsis = true;
			this.fileNameLbl.AutoSize = true;
			this.fileNameLbl.BackColor = System.Drawing.Color.Transparent;
			this.fileNameLbl.CausesValidation = false;
			this.fileNameLbl.ForeColor = System.Drawing.Color.Black;
			this.fileNameLbl.Location = new System.Drawing.Point(5, 4);
			this.fileNameLbl.MaximumSize = new System.Drawing.Size(431, 18);
			this.fileNameLbl.Name = "fileNameLbl";
			this.fileNameLbl.Size = new System.Drawing.Size(51, 12);
			this.fileNameLbl.TabIndex = 10;
			this.fileNameLbl.Text = "ファイル名";
			this.fileNameLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// listTopBackPanel
			// 
			this.listTopBackPanel.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.listTopBackPanel.BackColor2 = System.Drawing.Color.FromArgb(120, 120, 120);
			this.listTopBackPanel.BorderColor = System.Drawing.Color.FromArgb(120, 120, 120);
			this.listTopBackPanel.BorderStyle = BorderStyle.Solid;
			this.listTopBackPanel.Controls.Add(this.listTopPanel);
			this.listTopBackPanel.Curvature = 10;
			this.listTopBackPanel.Location = new System.Drawing.Point(5, 40);
			this.listTopBackPanel.Name = "listTopBackPanel";
			this.listTopBackPanel.RectangleStyle = RectStyle.TopLeft;
			this.listTopBackPanel.Size = new System.Drawing.Size(295, 56);
			this.listTopBackPanel.TabIndex = 7;
			// 
			// listTopPanel
			// 
			this.listTopPanel.BackColor = System.Drawing.Color.FromArgb(153, 153, 153);
			this.listTopPanel.BackColor2 = System.Drawing.Color.FromArgb(102, 102, 102);
			this.listTopPanel.BorderColor = System.Drawing.Color.FromArgb(203, 203, 203);
			this.listTopPanel.BorderStyle = BorderStyle.Solid;
			this.listTopPanel.BorderWidth = 2;
			this.listTopPanel.Controls.Add(this.listTopLine);
			this.listTopPanel.Controls.Add(this.dellBtn);
			this.listTopPanel.Controls.Add(this.addBtn);
			this.listTopPanel.Controls.Add(this.listTitleLbl);
			this.listTopPanel.Curvature = 10;
			this.listTopPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.listTopPanel.Location = new System.Drawing.Point(2, 2);
			this.listTopPanel.Name = "listTopPanel";
			this.listTopPanel.RectangleStyle = RectStyle.Top;
			this.listTopPanel.Size = new System.Drawing.Size(290, 54);
			this.listTopPanel.TabIndex = 0;
			// 
			// listTopLine
			// 
			this.listTopLine.BackColor = System.Drawing.Color.White;
			this.listTopLine.Location = new System.Drawing.Point(0, 53);
			this.listTopLine.Name = "listTopLine";
			this.listTopLine.Size = new System.Drawing.Size(290, 1);
			this.listTopLine.TabIndex = 0;
			// 
			// dellBtn
			// 
			this.dellBtn.BackColor = System.Drawing.SystemColors.Control;
			this.dellBtn.Location = new System.Drawing.Point(149, 26);
			this.dellBtn.Name = "dellBtn";
			this.dellBtn.Size = new System.Drawing.Size(136, 23);
			this.dellBtn.TabIndex = 2;
			this.dellBtn.Text = "button4";
			this.dellBtn.UseVisualStyleBackColor = true;
			this.dellBtn.Click += new System.EventHandler(this.dellBtn_Click);
			// 
			// addBtn
			// 
			this.addBtn.BackColor = System.Drawing.SystemColors.Control;
			this.addBtn.Location = new System.Drawing.Point(6, 26);
			this.addBtn.Name = "addBtn";
			this.addBtn.Size = new System.Drawing.Size(136, 23);
			this.addBtn.TabIndex = 1;
			this.addBtn.Text = "button1";
			this.addBtn.UseVisualStyleBackColor = true;
			this.addBtn.Click += new System.EventHandler(this.addBtn_Click);
			// 
			// listTitleLbl
			// 
			this.listTitleLbl.AutoSize = true;
			this.listTitleLbl.ForeColor = System.Drawing.Color.White;
			this.listTitleLbl.Location = new System.Drawing.Point(6, 6);
			this.listTitleLbl.MaximumSize = new System.Drawing.Size(279, 20);
			this.listTitleLbl.Name = "listTitleLbl";
			this.listTitleLbl.Size = new System.Drawing.Size(35, 12);
			this.listTitleLbl.TabIndex = 0;
			this.listTitleLbl.Text = "label3";
			// 
			// MainWindow
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(209, 209, 209);
			this.ClientSize = new System.Drawing.Size(764, 570);
			this.Controls.Add(this.uploadBackPanel);
			this.Controls.Add(this.loginPanel);
			this.Controls.Add(this.loginrightPanel);
			this.Controls.Add(this.editBackPanel);
			this.Controls.Add(this.listBackPanel);
			this.Controls.Add(this.loginLeftPanel);
			this.Controls.Add(this.helpBtn);
			this.Controls.Add(this.editTopBackPanel);
			this.Controls.Add(this.listTopBackPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainWindow";
			this.Text = "Form1";
			this.Load += new System.EventHandler(this.MainWindow_Load);
			this.Shown += new System.EventHandler(this.MainWindow_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
			this.listBackPanel.ResumeLayout(false);
			this.listBottomPanel.ResumeLayout(false);
			this.editBackPanel.ResumeLayout(false);
			this.editPanel.ResumeLayout(false);
			this.editPanel.PerformLayout();
			this.editTitlePanel.ResumeLayout(false);
			this.editTitlePanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusIcon)).EndInit();
			this.editThumbPanel.ResumeLayout(false);
			this.thumbBackPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.largeThumb)).EndInit();
			this.allFileAppliesPanel.ResumeLayout(false);
			this.allFileAppliesPanel.PerformLayout();
			this.loginPanel.ResumeLayout(false);
			this.uploadBackPanel.ResumeLayout(false);
			this.uploadPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.youTubePict)).EndInit();
			this.editTopBackPanel.ResumeLayout(false);
			this.editTopPanel.ResumeLayout(false);
			this.editTopPanel.PerformLayout();
			this.listTopBackPanel.ResumeLayout(false);
			this.listTopPanel.ResumeLayout(false);
			this.listTopPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		
		#endregion
		
		// ---------------------------------------------------------------------
		/// <summary>
		/// Set the string of color contrast to language.
		/// </summary>
		// ---------------------------------------------------------------------
		private void SetString()
		{
			// To get a Resource from the resources which includes this code.
			Assembly a = Assembly.GetEntryAssembly();
			
			// Load a resource if an assembly is set.
			// (Assume this resource uses the data of the header name with Resource).
			m_rm = new ResourceManager(ESTABLISHED_NAMESPACE + ".Resource.Localization", a);
			
			// Set the language.
			m_ResourceDic.Add("APP_LANGUAGE", GetString((string)m_rm.GetObject("APP_LANGUAGE")));
			
			// Set the character string set to from resource.
			m_ResourceDic.Add("MAIN_LIST_TITLE", GetString((string)m_rm.GetObject("MAIN_LIST_TITLE")));
			// Each text passes through GetString so long-string debug mode can lengthen it;
			// Dictionary.Add throws on a repeated key, so SetString can run only once per window.
			m_ResourceDic.Add("MAIN_TEXTBOX_DESC", GetString((string)m_rm.GetObject("MAIN_TEXTBOX_DESC")));
			m_ResourceDic.Add("MAIN_LABEL_NOT_UPLOADABLE", GetString((string)m_rm.GetObject("MAIN_LABEL_NOT_UPLOADABLE")));
			
			m_ResourceDic.Add("COMMON_LOGIN", GetString((string)m_rm.GetObject("COMMON_LOGIN")));
			
			m_ResourceDic.Add("MAIN_LABEL_TITLE_TOP", GetString((string)m_rm.GetObject("MAIN_LABEL_TITLE_TOP")));
			
			// Set up using the open file dialog.
			m_ResourceDic.Add("OPENFILEDLG_FILETER_MOVIE_W", GetString((string)m_rm.GetObject("OPENFILEDLG_FILETER_MOVIE_W")));
			// Used by addBtn_Click to fill FILEOPENDLG_APPEND_FORMAT, giving three filters: all
			// movies (*.avi;*.mov), MOV only and AVI only.
			m_ResourceDic.Add("OPENFILEDLG_FILTER_MOV_W", GetString((string)m_rm.GetObject("OPENFILEDLG_FILTER_MOV_W")));
			m_ResourceDic.Add("OPENFILEDLG_FILTER_AVI_W", GetString((string)m_rm.GetObject("OPENFILEDLG_FILTER_AVI_W")));
			
			// Set up for a help context menu.
			m_ResourceDic.Add("COMMON_VERSION", GetString((string)m_rm.GetObject("COMMON_VERSION")));
			m_ResourceDic.Add("MAIN_CONTEXTMENU_HELP", GetString((string)m_rm.GetObject("MAIN_CONTEXTMENU_HELP")));
			
			// Unit suffixes appended after ConvertByte and NiceTruncationString in
			// AddListFromPath, UpdateListLayer and UpdateEditLayer.
			m_ResourceDic.Add("MAIN_LABEL_BYTES_MEGA", GetString((string)m_rm.GetObject("MAIN_LABEL_BYTES_MEGA")));
			m_ResourceDic.Add("MAIN_LABEL_BYTES_KILO", GetString((string)m_rm.GetObject("MAIN_LABEL_BYTES_KILO")));
			m_ResourceDic.Add("MAIN_LABEL_BYTES_GIGA", GetString((string)m_rm.GetObject("MAIN_LABEL_BYTES_GIGA")));
			
			m_ResourceDic.Add("MAIN_LABEL_FAIL_UPLOADED", GetString((string)m_rm.GetObject("MAIN_LABEL_FAIL_UPLOADED")));
			m_ResourceDic.Add("MAIN_LABEL_CAPTUREDATE", GetString((string)m_rm.GetObject("MAIN_LABEL_CAPTUREDATE")));
			m_ResourceDic.Add("MAIN_LABEL_TOTAL", GetString((string)m_rm.GetObject("MAIN_LABEL_TOTAL")));

			// Read by InitializeControl to set the button tooltips.
			m_ResourceDic.Add("TOOLTIP_MAIN_ADD", GetString((string)m_rm.GetObject("TOOLTIP_MAIN_ADD")));
			m_ResourceDic.Add("TOOLTIP_MAIN_HELP", GetString((string)m_rm.GetObject("TOOLTIP_MAIN_HELP")));
			m_ResourceDic.Add("TOOLTIP_MAIN_LOGO", GetString((string)m_rm.GetObject("TOOLTIP_MAIN_LOGO")));
			m_ResourceDic.Add("TOOLTIP_MAIN_REMOVE", GetString((string)m_rm.GetObject("TOOLTIP_MAIN_REMOVE")));
			m_ResourceDic.Add("TOOLTIP_MAIN_UPLOAD", GetString((string)m_rm.GetObject("TOOLTIP_MAIN_UPLOAD")));
			
			// Set up in the label.
			this.Text = GetString((string)m_rm.GetObject("APPLICATION_LONG_NAME"));
			addBtn.Text = GetString((string)m_rm.GetObject("MAIN_BUTTON_ADD"));
			dellBtn.Text = GetString((string)m_rm.GetObject("MAIN_BUTTON_REMOVE"));
			titleLbl.Text = GetString((string)m_rm.GetObject("MAIN_LABEL_TITLE"));
			// Reuses the text already stored under MAIN_LIST_TITLE instead of reading the resource
			// again.
			listTitleLbl.Text = (string)m_ResourceDic["MAIN_LIST_TITLE"];
			capdateTitleLbl.Text = GetString((string)m_rm.GetObject("MAIN_LABEL_CAPTUREDATE"));
			fileSizeTitleLbl.Text = GetString((string)m_rm.GetObject("MAIN_LABEL_FILESIZE"));
			playBackTimeTitleLbl.Text = GetString((string)m_rm.GetObject("MAIN_LABEL_PLAYTIME_TITLE"));
			descTitleLbl.Text = GetString((string)m_rm.GetObject("MAIN_LABEL_DESC"));
			// The default description also seeds every new item and the shared description in
			// AddListFromPath, and is restored when sharing is turned off or the list empties.
			descTextBox.Text = GetString((string)m_rm.GetObject("MAIN_TEXTBOX_DESC"));
			
			shareCheckBox.Text = GetString((string)m_rm.GetObject("MAIN_CHECKBOX_SHARE"));
			publicLevelCheckBox.Text = GetString((string)m_rm.GetObject("MAIN_CHECKBOX_PUBLIC_LEVEL"));
			
			uploadLbl.Text = GetString((string)m_rm.GetObject("MAIN_LABEL_UPLOAD"));
			capdateTitleLbl.Text = GetString((string)m_rm.GetObject("MAIN_LABEL_CAPTUREDATE"));
			
			// Set the image.
			youTubePict.Image = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.YouTubeLogo.png"));
			
			// Images are read from manifest resources embedded in the entry assembly, so these
			// names must match the embedded resource names exactly.
			Bitmap brokenImage = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.BrokenImage_160x120.png"));
			Bitmap statusCompIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.Icon_UploadCompletion.png"));
			Bitmap statusNotUploadIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.Icon_UploadImpossibility.png"));
			Bitmap statusStopIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.Icon_UploadFailure.png"));
			Bitmap statusEmptyIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.ICON_EMPTY.bmp"));
			Bitmap actionUploadIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.Action_Upload.png"));
			Bitmap buttonActSIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.ActionMenuButtonPane_S.png"));
			Bitmap buttonActDIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.ActionMenuButtonPane_D.png"));
			Bitmap buttonActCIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.ActionMenuButtonPane_C.png"));
			Bitmap buttonActHIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.ActionMenuButtonPane_H.png"));
			Bitmap buttonActNIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.ActionMenuButtonPane_N.png"));
			Bitmap actionUploadMonoIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.Action_Upload_Mono.png"));
			Bitmap helpDIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.HelpButton_D.png"));
			Bitmap helpNIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.HelpButton_N.png"));
			Bitmap helpBtnCIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.CommonButton_Small_C.png"));
			Bitmap helpBtnDIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.CommonButton_Small_D.png"));
			Bitmap helpBtnNIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.CommonButton_Small_N.png"));
			Bitmap helpBtnSIcon = new Bitmap(a.GetManifestResourceStream("MovieUploaderForYouTube.Resources.Image.CommonButton_Small_S.png"));
			
			// Only the status and action icons get transparency; the button backgrounds and help
			// glyphs are drawn as loaded.
			statusCompIcon.MakeTransparent();
			statusNotUploadIcon.MakeTransparent();
			statusStopIcon.MakeTransparent();
			statusEmptyIcon.MakeTransparent();
			
			actionUploadIcon.MakeTransparent();
			actionUploadMonoIcon.MakeTransparent();
			
			// ERROR_THUMB_PNG is the fallback thumbnail ParseFile assigns before parsing, so any
			// file that fails to parse still shows an image.
			m_ResourceDic.Add("ERROR_THUMB_PNG", brokenImage);
			m_ResourceDic.Add("ICON_COMP_PNG", statusCompIcon);
			m_ResourceDic.Add("ICON_NOUP_PNG", statusNotUploadIcon);
			m_ResourceDic.Add("ICON_STOP_PNG", statusStopIcon);
			m_ResourceDic.Add("ICON_EMPTY_BMP", statusEmptyIcon);
			m_ResourceDic.Add("ICON_UPLOAD_ACTION_PNG", actionUploadIcon);
			m_ResourceDic.Add("ICON_UPLOAD_MONO_PNG", actionUploadMonoIcon);
			// uploadBtn_Paint and helpBtn_Paint choose among these background variants by the
			// button's PushButtonState.
			m_ResourceDic.Add("ICON_UPLOAD_BACK_S_PNG", buttonActSIcon);
			m_ResourceDic.Add("ICON_UPLOAD_BACK_D_PNG", buttonActDIcon);
			m_ResourceDic.Add("ICON_UPLOAD_BACK_C_PNG", buttonActCIcon);
			m_ResourceDic.Add("ICON_UPLOAD_BACK_H_PNG", buttonActHIcon);
			m_ResourceDic.Add("ICON_UPLOAD_BACK_N_PNG", buttonActNIcon);
			m_ResourceDic.Add("ICON_HELP_CHAR_D_PNG", helpDIcon);
			m_ResourceDic.Add("ICON_HELP_CHAR_N_PNG", helpNIcon);
			m_ResourceDic.Add("ICON_HELP_BACK_C_PNG", helpBtnCIcon);
			m_ResourceDic.Add("ICON_HELP_BACK_D_PNG", helpBtnDIcon);
			m_ResourceDic.Add("ICON_HELP_BACK_N_PNG", helpBtnNIcon);
			m_ResourceDic.Add("ICON_HELP_BACK_S_PNG", helpBtnSIcon);
			
			// Create an application id.
			FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			// The application id is APPID_COMPANYNAME_APPNAME, a hyphen and the full file version
			// string; SetAsfParam hands it to the service.
			m_ResourceDic.Add("ASF_APPICATION_ID", string.Format("{0}-{1}", APPID_COMPANYNAME_APPNAME, info.FileVersion) );
		}

		// ---------------------------------------------------------------------
		// Get the string.
		// ---------------------------------------------------------------------
		private string GetString(string tmp)
		{
			// m_dmc is null only when this is called before the constructor creates it; the text
			// then passes through unchanged.
			if (m_dmc == null)
			{
				return tmp;
			}
			
			if (m_dmc.isLONG_STRING_MODE)
			{
				// In long-string debug mode the text is replaced by DebugModeClass's lengthened
				// form, used to test layouts with long labels.
				return DebugModeClass.SetDebugMode4LongString(tmp);
			}
			else
			{
				return tmp;
			}
		}

		// ---------------------------------------------------------------------
		// Initializes the control state.
		// ---------------------------------------------------------------------
		private UIError InitializeControl(BootManager.BootTypes type)
		{
			UIError uie = new UIError();
			
			// Initializes the control for item-field.
			StartPosition = FormStartPosition.CenterParent;
			// Hooks the list box's click and selection callbacks; selection changes drive
			// UpdateControl(UISTATE_SELECT).
			uploadListBox.ListBoxClick = this.UploadItemListBox_ClickEvent;
			uploadListBox.ListBoxSelectItemChange = this.UploadItemListBox_SelectItemChangeEvent;
			uploadListBox.TabStop = false;
			categoryCombo.Visible = false;

			// Alpha 153 of 255 makes the upload bar's edge lines about 60 percent opaque white.
			uploadTopLine.BackColor = Color.FromArgb(153, 255, 255, 255);
			uploadBottomLine.BackColor = Color.FromArgb(153, 255, 255, 255);
			editTitlePanel.BackColor = Color.FromArgb(87, 88, 83);

			// Set the tool tip.
			toolTip.SetToolTip(this.addBtn, (string)m_ResourceDic["TOOLTIP_MAIN_ADD"]);
			toolTip.SetToolTip(this.youTubePict, (string)m_ResourceDic["TOOLTIP_MAIN_LOGO"]);
			toolTip.SetToolTip(this.dellBtn, (string)m_ResourceDic["TOOLTIP_MAIN_REMOVE"]);
			toolTip.SetToolTip(this.uploadBtn, (string)m_ResourceDic["TOOLTIP_MAIN_UPLOAD"]);
			toolTip.SetToolTip(this.helpBtn, (string)m_ResourceDic["TOOLTIP_MAIN_HELP"]);
			
			// Is a setting information sent from CW?
			if (type == BootManager.BootTypes.OTHER)
			{
				// CW started.
				// Reads the boot information.
				uie = m_setting.LoadSettingFile(m_bm.InfoPath, ref m_bootInfo);
				// When started by the other application, boot info is read from the BootManager's
				// InfoPath; failing to read it, or failing to add any file, aborts start-up
				// through the constructor.
				if (uie.IsError)
				{
					return uie;
				}
				
				// Reading information, initializes a list box.
				uie = InitializeListBoxFromBootInfo();
				if (uie.IsError)
				{
					return uie;
				}
				
				// Center calculation.
				Point pt = new Point((m_bootInfo.CoordinateElement.X + (m_bootInfo.CoordinateElement.Width / 2)), 
				                     (m_bootInfo.CoordinateElement.Y + (m_bootInfo.CoordinateElement.Height / 2)));
				// Centres the window on the rectangle given in the boot info: a rectangle at
				// (100,100) sized 400x300 has centre (300,250), so a window Size of 780x600 would
				// start at (-90,-50).
				Point newPt = new Point((pt.X - (this.Size.Width / 2)), (pt.Y - (this.Size.Height / 2)));
				Rectangle newRect = new Rectangle(newPt, this.Size);

				// The computed position is used only when the whole window fits inside one screen;
				// the example above lies partly off screen and falls back to CenterScreen.
				if (IsContainsInScreen(newRect))
				{
					// Change the position of the window to center.
					this.Location = newPt;
					StartPosition = FormStartPosition.Manual;
				}
				else
				{
					StartPosition = FormStartPosition.CenterScreen;
				}
				
				// Library is not selected.
				uploadListBox.LeaveSelectionItem();
				
				// Update the control.
				UpdateControl(UIState.UISTATE_BOOT_CW);
			}
			else
			{
				// Directly start from exe.
				StartPosition = FormStartPosition.CenterScreen;
				// A stand-alone start opens with an empty list, the add button enabled and the
				// upload button disabled.
				UpdateControl(UIState.UISTATE_BOOT_ALONE);
			}
			
			return uie;
		}
		
		// ---------------------------------------------------------------------
		// Reads a boot information and starts initialization of control.
		// ---------------------------------------------------------------------
		private UIError InitializeListBoxFromBootInfo()
		{
			UIError uie = new UIError();
			UIError workUie = new UIError();
			List<string> pathList = new List<string>();
			
			// Initializes the control for item-field.
			// Use the path from boot information and 
			// create the path list.
			foreach (GroupListElement l in m_bootInfo.GroupListElement)
			{
				// Only the first file of each group in the boot info is taken, giving one list
				// entry per group.
				pathList.Add(l.FileListElement[0].FilePath);
			}
			
			// If the number of files exceeds the maximum value.
			if (LIST_MAX < pathList.Count)
			{
				// Too many files only warns; AddListFromPath still adds them in order and stops at
				// LIST_MAX, so with 13 groups the first 10 are kept.
				workUie.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ADD_OVER_MAX_FILE_NUM);
				m_eDialog.StartPosition = FormStartPosition.CenterScreen;
				m_eDialog.SetDialog(workUie);
				m_eDialog.ShowDialog_custom();
				// Cleared so that workUie can take the result of AddListFromPath.
				workUie.SetNoError();
			}
			
			// Create a item.
			workUie = AddListFromPath(pathList);
			if (workUie.IsError)
			{
				// Show the error dialog.
				// If its file is not a target of the error again, shows it.
				m_eDialog.StartPosition = FormStartPosition.CenterScreen;
				m_eDialog.SetDialog(workUie);
				m_eDialog.ShowDialog_custom();
			}
			
			// If no file could be added at all, start-up through the other application fails with
			// ERROR_STARTING_VIA_CW and the constructor exits.
			if (uploadListBox.Controls.Count == 0)
			{
				uie.SetError(ErrorComponentID.UI, UIErrorID.ERROR_STARTING_VIA_CW);
			}
			
			if (0 <= uploadListBox.SelectedIndex)
			{
				UpdateControl(UIState.UISTATE_ADD);
			}
			
			return uie;
		}
		
		// ---------------------------------------------------------------------
		// We investigate whether the rectangle is contained in a screen.
		// ---------------------------------------------------------------------
		private bool IsContainsInScreen(Rectangle rect)
		{
			bool ret = false;
			
			foreach (Screen s in Screen.AllScreens)
			{
				// The whole rectangle must lie inside a single screen's bounds; a window spanning
				// two monitors counts as not contained.
				ret = s.Bounds.Contains(rect);
				if (ret)
					return ret;
			}
			
			return ret;
		}
	
		// ---------------------------------------------------------------------
		// Preparation to communicate with a plug-in DLL.
		// ---------------------------------------------------------------------
		private void PrepareSendMessage()
		{
			Process ps = Process.GetCurrentProcess();
			
			// The process id is the wParam of every broadcast of m_startYTUMsg, so receivers can
			// tell which uploader instance sent it.
			m_processID = ps.Id;

			m_startCWDCMsg = RegisterWindowMessage(WM_START_CWDC);
			m_startYTUMsg = RegisterWindowMessage(WM_START_YTU);
		}
		
		// ---------------------------------------------------------------------
		// Destroy the necessary objects.
		// ---------------------------------------------------------------------
		private void Destroy()
		{
			// Release a memory to take a data instance the thing.
			if (m_uploadData != null)
			{ 
				// Called either from the constructor after a start-up error or from
				// MainWindow_FormClosing; it releases data and images before the dialogs and
				// libraries.
				m_uploadData.Dispose();
				m_uploadData = null;
			}
			// Collections are cleared and dropped only when non-empty; an empty one is left in
			// place.
			if (m_ResourceDic != null && 0 < m_ResourceDic.Count)
			{
				m_ResourceDic.Clear();
				m_ResourceDic = null;
			}
			if (m_uploadFailList != null && 0 < m_uploadFailList.Count)
			{
				m_uploadFailList.Clear();
				m_uploadFailList = null;
			}
			if (m_categoryAry != null && 0 < m_categoryAry.Count)
			{
				m_categoryAry.Clear();
				m_categoryAry = null;
			}
			if (m_bootInfo != null)
			{
				m_bootInfo.Dispose();
				m_bootInfo = null;
			}
			
			// Uninitialize for this object.
			if (m_descTextBoxNW != null)
			{
				// Releases the native windows that wrap the two text boxes.
				m_descTextBoxNW.DestroyHandle();
			}
			
			// Uninitialize for this object.
			if (m_titleTextBoxNW != null)
			{
				m_titleTextBoxNW.DestroyHandle();
			}

			// Release instance for setting.
			m_setting.Dispose();

			// Release instance for dialog control.
			m_eDialog.Close();
			m_eDialog.Dispose();
			m_progressDlg.Close();
			m_progressDlg.Dispose();
			
			m_eDialog = null;
			m_progressDlg = null;
			
			// Release instance for a help control.
			m_contextMenu.Dispose();
			
			// End a process of ASF,IPL.
			ASF.Uninitialize();
			// Both libraries are shut down here, matching ASF.Initialize in InitializeASF and
			// LIPL.Initialize in the constructor; the parser reference taken from LIPL.GetIParse
			// is dropped with them.
			LIPL.Uninitialize();
			m_itfExifParser = null;
		}
		
		// ---------------------------------------------------------------------
		// Deleting a directory.
		// ---------------------------------------------------------------------
		private void DeleteDirectory(string folderPath)
		{
			try
			{
				// A missing folder is ignored and any failure while deleting is swallowed, so the
				// caller gets no result either way.
				if (!Directory.Exists(folderPath))
				{
					return;
				}
				
				_DeleteDirectory(new DirectoryInfo(folderPath));
			}
			catch
			{
			}
		}
		
		// ---------------------------------------------------------------------
		// Deleting a directory(Sub).
		// 
		// A method which deletes all files and subdirectories.
		// Read only attributes are cleared before deleting.
		// ---------------------------------------------------------------------
		private void _DeleteDirectory(DirectoryInfo DirInfo)
		{
			FileInfo[] FileInfos = DirInfo.GetFiles();
			for (int j = 0; j < FileInfos.Length; j++)
			{
				// Read-only files are set to Normal first because DirectoryInfo.Delete(true) fails
				// on read-only entries.
				if ((FileInfos[j].Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					FileInfos[j].Attributes = FileAttributes.Normal;
				}
			}
			
			DirectoryInfo[] childInfomations = DirInfo.GetDirectories();
			for (int i = 0; i < childInfomations.Length; i++)
			{
				// Recurses before deleting so every nested folder and file has its read-only flag
				// cleared before the recursive delete below.
				_DeleteDirectory(childInfomations[i]);
			}
			
			if ((DirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				// Setting Directory as the only attribute clears the folder's read-only flag.
				DirInfo.Attributes = FileAttributes.Directory;
			}
			
			DirInfo.Delete(true);
		}

		// ---------------------------------------------------------------------
		// Convert the byte size.
		// ---------------------------------------------------------------------
		private double ConvertByte(long value, out Unit unit)
		{
			double ret = double.MinValue;
			unit = Unit.KBYTE;
			
			// The value is always divided by 1024 at least once; it moves to the next unit only
			// when it reaches 1000 of the current one.
			ret = value / 1024.0;
			
			// For 1,500,000 bytes the first division gives 1464.84 KB, which is at least 1000, so
			// it becomes 1.4305 MB.
			if (1000 <= ret)
			{
				ret = ret / 1024;
				unit = Unit.MBYTE;
			}
			else
			{
				return ret;
			}
			
			// Values from 1000 to 1023 of a unit become fractions of the next one: 1,040,000 bytes
			// is 1015.6 KB and is returned as 0.99 MB.
			if (1000 <= ret)
			{
				ret = ret / 1024;
				unit = Unit.GBYTE;
			}
			
			// GBYTE is the largest unit, so 2^41 bytes is returned as 2048 GB.
			return ret;
		}
		
		// ---------------------------------------------------------------------
		// Digit cut off.
		//  ex) In the case of value = 10.125, digits = 2 :output is 10.12
		//                                             3 :output is 10.125
		//                                             4 :output is 10.125
		// ---------------------------------------------------------------------
		private double Truncation(double value, int digits)
		{
			double num = 1.0;
			if (digits != 0)
			{
				// With digits 0, num stays 1 and the value is floored to a whole number.
				num = Math.Pow(10.0, (double)digits);
			}
			
			// Math.Floor rounds toward negative infinity, so negative values move away from zero:
			// -1.234 with 2 digits gives -1.24.
			double temp = Math.Floor(value * num);
			temp /= num;
			return temp;
		}
		
		// ---------------------------------------------------------------------
		// Format and set string.
		// ---------------------------------------------------------------------
		private string NiceTruncationString(double value)
		{
			int num;
			// Keeps about three significant digits: 123.456 shows 123, 12.345 shows 12.3 and
			// 1.4305 shows 1.43.
			if(value >= 100.0){
				num = 0;
			}
			else if(value >= 10.0){
				num = 1;
			}
			else{
				num = 2;
			}
			string ret;
			double bbb = Truncation(value, num);
			// The current culture is cloned so only the number of decimals changes; decimal and
			// group separators still follow the user's culture, so 1.43 may show as 1,43.
			NumberFormatInfo numberFormatInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
			numberFormatInfo.NumberDecimalDigits = num;
			ret = bbb.ToString("N", numberFormatInfo);
			return ret;
		}
		
		// ---------------------------------------------------------------------
		// Check the text-box of Description or Title.
		// ---------------------------------------------------------------------
		private UIError CheckText()
		{
			UIError uie = new UIError();
			string descriptText = "";
			string titleText = "";
			string checkText = "";
			// The shared description is checked only when sharing is on and the list is non-empty;
			// blank means empty after Trim, and short means fewer than two characters before
			// trimming.
			descriptText = m_uploadData.ShareData.Description.Trim();
			
			// If there are any data.
			if (0 < m_uploadData.DataAry.Count)
			{
				if (m_uploadData.IsShare)
				{
					// Description is blank.
					if (descriptText.Length == 0)
					{
						uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_ONLY_SPACE_TAB_TEXT_INPUT);
					}
					else if(m_uploadData.ShareData.Description.Length < 2)
					{
						// The length test uses the untrimmed text, so " a" passes: trimmed it is
						// not empty, and untrimmed it has two characters.
						uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_SHORT_TEXT_INPUT);
					}
				}
			}
			
			// There are numbers in a list.
			for (int i = 0; i < m_uploadData.DataAry.Count; i++)
			{
				// Whether there is a upload file and it is share.
				if (m_uploadData.DataAry[i].IsUpload)
				{
					// Only items marked IsUpload are checked; when sharing, only each title is
					// tested, otherwise both the item's own title and description.
					if (m_uploadData.IsShare)
					{
						// Title is blank.
						checkText = m_uploadData.DataAry[i].Title.Trim();
						if (checkText.Length == 0)
						{
							// Title is blank.
							uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_ONLY_SPACE_TAB_TEXT_INPUT);
						}
						else if(m_uploadData.DataAry[i].Title.Length < 2)
						{
							uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_SHORT_TEXT_INPUT);
						}
					}
					else
					{
						// Description and Title is blank.
						checkText = m_uploadData.DataAry[i].Description.Trim();
						titleText = m_uploadData.DataAry[i].Title.Trim();
						
						// SetError overwrites, so the last failing item decides which message is
						// shown; a later valid item does not clear an earlier error.
						if (checkText.Length == 0 || titleText.Length == 0)
						{
							// Description and Title are blank.
							uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_ONLY_SPACE_TAB_TEXT_INPUT);
						}
						else if (m_uploadData.DataAry[i].Description.Length < 2 || m_uploadData.DataAry[i].Title.Length < 2)
						{
							uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_SHORT_TEXT_INPUT);
						}
					}
				}
			}
			
			return uie;
		}
		
		// ---------------------------------------------------------------------
		// Check the text contains an invalid character.
		// ---------------------------------------------------------------------
		private UIError CheckInvalidChar()
		{
			UIError uie = new UIError();
			
			// If there are any data.
			if (0 == m_uploadData.DataAry.Count)
			{
				// Error is not occurring.
				uie.SetNoError();
				// With no items nothing is checked, not even the shared description.
				return uie;
			}
			
			// Description.
			if (m_uploadData.ShareData.Description.Contains("<") || m_uploadData.ShareData.Description.Contains(">"))
			{
				// The shared description is checked whether or not sharing is on.
				uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_PROHIBIT_TEXT_INPUT);
			}
			
			// The input to verify for character strings.
			for (int i=0; i<m_uploadData.DataAry.Count; i++)
			{
				// Any '<' or '>' in any item's description or title, uploadable or not, blocks the
				// upload; the first match ends the scan.
				if ( (m_uploadData.DataAry[i].Description.Contains("<") || m_uploadData.DataAry[i].Description.Contains(">")) || 
				     (m_uploadData.DataAry[i].Title.Contains("<") || m_uploadData.DataAry[i].Title.Contains(">")) )
				{
					// A character string.
					uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_PROHIBIT_TEXT_INPUT);
					break;
				}
			}
			
			return uie;
		}

		// ---------------------------------------------------------------------
		// When Ctrl+A is pressed in a text-box, select all of the character 
		// strings of the text-box.
		// ---------------------------------------------------------------------
		protected override bool ProcessDialogKey(Keys keyData)
		{
			TextBox atc;
			
			switch (keyData)
			{
				// Ctrl+A selects all text in whichever TextBox is active and reports the key as
				// handled; other keys, and Ctrl+A elsewhere, fall through to the default handling.
				case (Keys.A | Keys.Control):   // All-selection key.
					
					if (this.ActiveControl is TextBox)  // active control is TextBox?
					{
						atc = (TextBox)this.ActiveControl;
						atc.SelectionStart = 0;	//Start all-selection of the character string.
						atc.SelectionLength = atc.Text.Length;
						return true;    
					}
					break;
			}

			return base.ProcessDialogKey(keyData);
		}

		// ---------------------------------------------------------------------
		// Handling for the window loaded.
		// ---------------------------------------------------------------------
		private void MainWindow_Load(object sender, EventArgs e)
		{
			// Notify the other applications that this application started.
			SendNotifyMessage(HWND_BROADCAST, (int)m_startYTUMsg, new IntPtr(m_processID), IntPtr.Zero);
			
			// Receive the session change notifications.
			try
			{
				// The broadcast above announces this instance by process id without waiting for
				// receivers. Flag 0 asks for notifications of this session only, which WndProc
				// receives as WM_WTSSESSION_CHANGE; a failure here is ignored and only disables
				// cancel-on-lock.
				WTSRegisterSessionNotification(this.Handle, 0);
			}
			catch
			{
			}
			
			// Create the help context menu.
			MenuItem[] menuItems = new MenuItem[] { new MenuItem(), new MenuItem() };
			// The first item opens VersionDialog and the second the help file; helpBtn_MouseDown
			// attaches this menu to the help button on a left press.
			m_contextMenu.MenuItems.AddRange(menuItems);
			
			menuItems[0].Index = 0;
			menuItems[0].Text = (string)m_ResourceDic["COMMON_VERSION"];
			menuItems[0].Click += new EventHandler(menuItem1_Click);
			
			menuItems[1].Index = 0;
			menuItems[1].Text = (string)m_ResourceDic["MAIN_CONTEXTMENU_HELP"];
			menuItems[1].Click += new EventHandler(menuItem2_Click);
		}

		// ---------------------------------------------------------------------
		// Handling for the window displayed.
		// ---------------------------------------------------------------------
		private void MainWindow_Shown(object sender, EventArgs e)
		{
			// Focus to delete button.
			dellBtn.Focus();
		}

		// ---------------------------------------------------------------------
		// Handling in the case of form being closed.
		// ---------------------------------------------------------------------
		private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Encrypt each character strings for an area in ID & PW of Login.
			m_loginInfo.UserID = m_setting.GetEncryptorString(m_loginInfo.UserID);
			// The ID and password pass through GetEncryptorString before SaveConfigrationXML
			// writes them, the reverse of the decoding in the constructor; the fields keep the
			// encoded values because Destroy follows.
			m_loginInfo.Pass = m_setting.GetEncryptorString(m_loginInfo.Pass);

			// Overwrite and save a setting information to XML.
			m_setting.SaveConfigrationXML(m_loginInfo, m_sendComplete);
			
			Destroy();
		}
		
		// ---------------------------------------------------------------------
		// Pressing the AddButton.
		// ---------------------------------------------------------------------
		private void addBtn_Click(object sender, System.EventArgs e)
		{
			UIError uie = new UIError();
			
			List<string> pathList = new List<string>() ;
			
			// Affix the movie file with OpenFileDialog.
			OpenFileDialog ofd = new OpenFileDialog();
			StringBuilder filterSB = new StringBuilder();
			// The formatted filter has three entries, all movies, MOV and AVI, with the first as
			// the default choice.
			filterSB.AppendFormat(FILEOPENDLG_APPEND_FORMAT,
			                      (string)m_ResourceDic["OPENFILEDLG_FILETER_MOVIE_W"],
			                      (string)m_ResourceDic["OPENFILEDLG_FILTER_MOV_W"],
			                      (string)m_ResourceDic["OPENFILEDLG_FILTER_AVI_W"]);
			ofd.Filter = filterSB.ToString();
			ofd.Multiselect = true;
			
			// Default as My Pictures.
			ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			ofd.RestoreDirectory = true;
			
			// m_openFileDlgInitPath starts empty, so the first dialog opens in My Pictures; later
			// dialogs open in the folder of the last chosen file.
			if (Directory.Exists(m_openFileDlgInitPath))
			{
				// Adopt the folder used last time.
				ofd.InitialDirectory = m_openFileDlgInitPath;
			}
			else
			{
				// If you don't have it, My Pictures.
				m_openFileDlgInitPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			}
			
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				// If there are any data remember the path.
				if (Path.IsPathRooted(ofd.FileName))
				{
					m_openFileDlgInitPath = Path.GetDirectoryName(ofd.FileName);
				}
				
				// Not overlap the same thing.
				foreach (string pa in ofd.FileNames)
				{
					// A file already in the list is skipped by a case-insensitive path match;
					// repeats within the same selection are skipped by an exact, case-sensitive
					// match.
					if (IsExistFile(pa, m_uploadData) == false)
					{
						// Not overlap.
						if (pathList.Contains(pa) == false)
						{
							pathList.Add(pa);
						}
					}
				}
				
				// If the number of files exceeds the maximum value.
				if (LIST_MAX < (pathList.Count + uploadListBox.Controls.Count))
				{
					// Too many files only warns; adding continues and AddListFromPath stops at
					// LIST_MAX. With 8 listed and 5 chosen, the message shows and then the first 2
					// in sorted order are added.
					uie.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ADD_OVER_MAX_FILE_NUM);
					m_eDialog.SetDialog(uie);
					m_eDialog.ShowDialog_custom();
				}

				// Sorting.
				pathList.Sort();
					
				// Create a item.
				uie = AddListFromPath(pathList);
			}
			
			// Reached with the limit error returned by AddListFromPath; a cancelled file dialog
			// leaves uie clear.
			if (uie.IsError)
			{
				// Show the error dialog.
				// If its file is not a target of the error again, shows it.
				m_eDialog.SetDialog(uie);
				m_eDialog.ShowDialog_custom();
			}
			
			// The layers are refreshed only when an item is selected after adding.
			if (0 <= uploadListBox.SelectedIndex)
			{
				UpdateControl(UIState.UISTATE_ADD);
			}
		}
		
		// ---------------------------------------------------------------------
		// Pressing the DeleteButton.
		// ---------------------------------------------------------------------
		private void dellBtn_Click(object sender, System.EventArgs e)
		{
			// The data entry and the list entry are removed at the same index so DataAry and the
			// list box stay aligned.
			int index = uploadListBox.SelectedIndex;
			
			// Delete the selected item from the data and the list.
			m_uploadData.DataAry.RemoveAt(index);
			uploadListBox.RemoveAt(index);
			
			UpdateControl(UIState.UISTATE_DEL);
		}
		
		// ---------------------------------------------------------------------
		// Clicking the YouTube logo opens the web site.
		// ---------------------------------------------------------------------
		private void youTubePict_MouseClick(object sender, MouseEventArgs e)
		{
			UIError uie = new UIError();
			UIErrorDialog eDialog = new UIErrorDialog(m_dmc.isLONG_STRING_MODE);
			
			// Right clicks are ignored; a left click opens the home page in the default browser,
			// and a failure to start it shows ERR_WRONG_BROWSER_SETTING.
			if (e.Button == MouseButtons.Right)
			{
				return;
			}
			
			try
			{
				Process.Start(URL_YOUTUBE_HOME);
			}
			catch
			{
				// The browser could not be started.
				uie.SetError(ErrorComponentID.UI, UIErrorID.ERR_WRONG_BROWSER_SETTING);
				eDialog.SetDialog(uie);
				eDialog.ShowDialog_custom();
				eDialog.Dispose();
			}
		}
		
		// ---------------------------------------------------------------------
		// Create and addition in list.
		// ---------------------------------------------------------------------
		private UIError AddListFromPath(List<string> pathList)
		{
			UIError uie = new UIError();
			
			// Make a copy in the data field.
			BaseMovieUploaderData[] bakdata = new BaseMovieUploaderData[m_uploadData.DataAry.Count];
			m_uploadData.DataAry.CopyTo(bakdata);

			// Suspend Layout for deleting the flicker of a control redistribution.
			this.SuspendLayout();
			
			// Generation and addition with a list.
			foreach (string pa in pathList)
			{
				BaseMovieUploaderData mud = new BaseMovieUploaderData();
				
				// Paths that no longer exist are skipped without an error.
				if (File.Exists(pa))
				{
					// Set the initial value.
					mud.Description = (string)m_ResourceDic["MAIN_TEXTBOX_DESC"];
					mud.FilePath = pa;
					mud.IsPublic = false;
					mud.DeveloperTag = DEVELOPER_TAG;
					mud.CaptureDate = "";
					// The category is set only when categories were fetched after login; otherwise
					// it stays null until UpdateUploadData4category fills it. Index
					// DEFAULT_CATEGORY needs at least nine categories.
					if(m_categoryAry != null && m_categoryAry.Count != 0)
					{
						mud.Category = m_categoryAry[DEFAULT_CATEGORY];	// Other is default.
					}
					
					// Get the information of the thumbnail of the file,
					// the information of the file, etc.
					ParseFile(pa, ref mud);
					
					// Control creation.
					UploadItemCtrl uic = new UploadItemCtrl();
					Unit unit = Unit.BYTE;
					
					uic.Thumb.Image = mud.Thumnail;
					uic.FileName.Text = mud.FileName;
					uic.Tiltle.Text = mud.Title;
					
					// Size text follows the ConvertByte example: 1,500,000 bytes gives "1.43" plus
					// a space and the megabyte suffix.
					string fileSize = NiceTruncationString(ConvertByte((long)mud.FileSize, out unit));
					switch (unit)
					{
						case Unit.KBYTE: 
							fileSize += (SPACE + (string)m_ResourceDic["MAIN_LABEL_BYTES_KILO"]); 
							break;
						case Unit.MBYTE: 
							fileSize += (SPACE + (string)m_ResourceDic["MAIN_LABEL_BYTES_MEGA"]); 
							break;
						case Unit.GBYTE: 
							fileSize += (SPACE + (string)m_ResourceDic["MAIN_LABEL_BYTES_GIGA"]); 
							break;
						default: break;
					}
					
					uic.FileSize.Text = fileSize;
					uic.PlayBackTime.Text = mud.PlayBackTime;
					uic.TabStop = false;
					uic.CaptureDate.Text = mud.CaptureDate;

					// Icon Set and enable/disable changeover.
					if (mud.IsUpload)
					{
						// Uploadable items get no status icon; the others get the not-uploadable
						// icon and are shown disabled in the list.
						mud.ItemState = UploadItemState.UPLOADABLE;
						uic.IsEnable = true;
					}
					else
					{
						uic.StatusIcon.Image = (Bitmap)m_ResourceDic["ICON_NOUP_PNG"];
						uic.IsEnable = false;
						// Exceeding 1 GiB or 600 seconds marks the item NOT_UPLOADABLE_LIMIT and
						// sets the only error this method returns; other rejects, such as files
						// that cannot be parsed, become NOT_UPLOADABLE silently.
						if (FILESIZE_MAX < mud.FileSize || PLAYBACKTIME_MAX < mud.PlayBackTimeValue)
						{
							mud.ItemState = UploadItemState.NOT_UPLOADABLE_LIMIT;
							uie.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ADD_NOT_UPLOADABLE_LIMIT);
						}
						else
						{
							mud.ItemState = UploadItemState.NOT_UPLOADABLE;
						}
					}

					// Preservation a data.
					m_uploadData.DataAry.Add(mud);
					// While sharing is off, the shared description is reset to the default text
					// with every added file.
					if (m_uploadData.IsShare == false)
					{
						m_uploadData.ShareData.Description = (string)m_ResourceDic["MAIN_TEXTBOX_DESC"];
					}
					
					// Add to the item list.
					uploadListBox.Add(uic);
					
					// Check for the maximum value of the file list.
					if (uploadListBox.Controls.Count == LIST_MAX)
					{
						// Stops as soon as the list holds LIST_MAX entries; the rest of pathList
						// is dropped.
						break;
					}
				}
			}
			
			// Focus to the current selected item.
			if (0 <= uploadListBox.SelectedIndex)
			{
				// Focuses the selected entry, if the list box has one.
				uploadListBox.Controls[uploadListBox.SelectedIndex].Focus();
			}

			// Resumption the layout adjustment.
			this.ResumeLayout();

			return uie;
		}
		
		// ---------------------------------------------------------------------
		// Create data by parsing the Path of the file.
		// ---------------------------------------------------------------------
		private void ParseFile(string path, ref BaseMovieUploaderData data)
		{
			// The load thumbnail.
			ILIPLExifData exifData = null;
			
			// To include an error image as a initialization value in the thumbnail.
			BaseMovieUploaderData work = new BaseMovieUploaderData();
			// work starts with the unknown-length text, the broken-image thumbnail and IsUpload
			// false; ParseFileData overwrites only what it can read before returning early, so a
			// broken file keeps these defaults.
			work.PlayBackTime = string.Format(PLAYBACKTIME_UNKOWN_FORMAT);
			work.PlayBackTimeValue = 0.0;
			work.Thumnail = (Bitmap)m_ResourceDic["ERROR_THUMB_PNG"];
			work.IsUpload = false;
			work.CaptureDate = "";
			
			if (File.Exists(path))
			{
				ParseFileData(path, work, ref exifData);
			}
			
			// The insertion of work data.
			data.FileName = work.FileName;
			// Copies the parsed fields into the caller's entry; Description, FilePath and the
			// other values set by AddListFromPath are left alone.
			data.FileSize = work.FileSize;
			data.Title = work.Title;
			data.PlayBackTime = work.PlayBackTime;
			data.PlayBackTimeValue = work.PlayBackTimeValue;
			data.IsUpload = work.IsUpload;
			data.Thumnail = work.Thumnail;
			data.CaptureDate = work.CaptureDate;
			
			// Destroy a data a liplExifObject.
			if (exifData != null)
			{
				// The EXIF data is released through the same parser once the fields are copied.
				m_itfExifParser.DestroyIExifData(ref exifData);
			}
		}
		
		// ---------------------------------------------------------------------
		// Read the information of the file into the work data.
		//  When the file data is broken, processing ends there.
		// ---------------------------------------------------------------------
		private void ParseFileData(string path, BaseMovieUploaderData work, ref ILIPLExifData exifData)
		{
			FileInfo fi;
			liplError ret;
			string extention = null;
			
			// File name acquisition.
			work.FileName = Path.GetFileName(path);
			
			// Byte count acquisition.
			try
			{
				fi = new FileInfo(path);
				work.FileSize = fi.Length;
				// The title is the file name without its extension: "clip.MOV" gives "clip".
				work.Title = work.FileName.Substring(0, work.FileName.Length - fi.Extension.Length);
			}
			catch
			{
				// If the file cannot be examined, size and title are blanked and parsing stops, so
				// the item stays not uploadable.
				work.FileSize = 0;
				work.Title = "";
				// File data is broken.
				return;
			}
			
			// Get the extension for selecting a file interface.
			extention = Path.GetExtension(path);
			
			// Select the file interface by the extension.
			IMovieUploaderSupportFile workFile;
			IParseInfoFlag info;
			// The extension is compared in lower case, so ".MOV" and ".mov" take the same branch;
			// unknown extensions get OtherFile.
			switch (extention.ToLower())
			{
				case ".avi":
					workFile = new AviFile(path);  // Create a AVI interface.
					break;
				case ".mov":
					// In the confidential MOV debug mode, MOV files use
					// MovFile_ConfidentialMovieTest instead of MovFile.
					if (m_dmc.isCONFIDENTIAL_MOV_MODE)
					{
						workFile = new MovFile_ConfidentialMovieTest(path);  // Create a MOV interface for the confidential movie test.
					}
					else
					{
						workFile = new MovFile(path);  // Create a MOV interface.
					}
					break;
				case ".crw":
					workFile = new CrwFile(path);  // Create a CRW interface.
					break;
				default:
					workFile = new OtherFile(path);
					break;
			}
			
			// Acquisition of the information of parsing exif by IMovieUploaderSupportFile.
			info = workFile.GetLiplParseInfo();
			// When no parse is needed nothing more is read and IsUpload stays false, apart from
			// the debug override at the end.
			if (info.IsNeedIplParse)
			{
				// Acquisition of data by exifParser.
				try
				{
					// An exception from either parser call ends parsing with the defaults; an
					// error returned by them is checked next.
					ret = LIPL.GetIParse(ref m_itfExifParser);
					ret = m_itfExifParser.ParseByLCIOSFromFullPath(info.ParseFilePath, ref exifData);
				}
				catch
				{
					return;
				}
				// Exchange of the error image.
				if (exifData == null || exifData.IsValidData == false || ret.IsError)
				{
					// File data is broken.
					return;
				}
				
				// The capture date is formatted with "G", the general short date and long time
				// pattern, in the culture RegionTable maps from the APP_LANGUAGE resource.
				if (exifData.IsCaptureDate)
				{
					string language = (string)m_ResourceDic["APP_LANGUAGE"];
					CultureInfo culture = new CultureInfo(RegionTable.GetRegionCode(language));
					work.CaptureDate = exifData.CaptureDate.ToString(STANDARD_DATETIME_FORMAT, culture);
				}
				else
				{
					work.CaptureDate = "";
				}

				// Assign a thumbnail.
				MemoryStream inStream = null;
				// The thumbnail bytes are read into a stream disposed by the using block; a null
				// stream or a decode failure stops parsing and leaves the broken-image thumbnail.
				using (inStream = GetThumbnailData(info.ParseFilePath, exifData))
				{
					// Set the thumbnail.
					if (inStream != null)
					{
						try
						{
							Image bmp = null;
							// Wide thumbnails are cut to exifData.ThmViewArea by GetCropStream;
							// others are decoded as they are.
							if (exifData.IsThmWide)
							{
								bmp = GetCropStream(inStream, exifData.ThmViewArea);
							}
							else
							{
								using (Image src = Image.FromStream(inStream))
								{
									bmp = new Bitmap(src);
								}
							}
							work.Thumnail = bmp;
						}
						catch
						{
							work.IsUpload = false;
							// File data is broken.
							return;
						}
					} 
					else 
					{
						work.IsUpload = false;
						// File data is broken.
						return;
					}
				}
				
				// Use EXIF data to set and it process desired rotation when the thumbnail is too rotated.
				switch (exifData.RotationAngle)
				{
					// RotateFlip changes the bitmap in place, so the thumbnail kept in work is the
					// turned one; the mirrored cases also flip it horizontally.
					case (int)liplRotationAngle.R0: 
						work.Thumnail.RotateFlip(RotateFlipType.RotateNoneFlipNone);
						break; // Rotation0 degrees.
					case (int)liplRotationAngle.R180:
						work.Thumnail.RotateFlip(RotateFlipType.Rotate180FlipNone);
						break; // Rotation180 degrees.
					case (int)liplRotationAngle.R270:
						work.Thumnail.RotateFlip(RotateFlipType.Rotate270FlipNone);
						break; // Rotation270 degrees.
					case (int)liplRotationAngle.R90:
						work.Thumnail.RotateFlip(RotateFlipType.Rotate90FlipNone);
						break; // Rotation90 degrees.
					case (int)liplRotationAngle.R0Enantiomorphism:
						work.Thumnail.RotateFlip(RotateFlipType.RotateNoneFlipX);
						break; // RotationNon FlipX.
					case (int)liplRotationAngle.R180Enantiomorphism:
						work.Thumnail.RotateFlip(RotateFlipType.Rotate180FlipX);
						break; // Rotation180 degrees FlipX.
					case (int)liplRotationAngle.R270Enantiomorphism:
						work.Thumnail.RotateFlip(RotateFlipType.Rotate270FlipX);
						break; // Rotation270 degrees Flip X.
					case (int)liplRotationAngle.R90Enantiomorphism:
						work.Thumnail.RotateFlip(RotateFlipType.Rotate90FlipX);
						break; // Rotation90 degrees Flip X.
					default:
						work.Thumnail.RotateFlip(RotateFlipType.RotateNoneFlipNone);
						break;
				}
				
				// Get a playing time using MovieTime.
				double reply = 0.0;
				int minute = 0;
				int second = 0;
				// PlayBackTimeValue keeps the exact seconds for the limit test, while the text is
				// rounded up to whole seconds: 125.3 s becomes 126, shown as (02'06").
				work.PlayBackTimeValue = exifData.MovieTime;
				
				// Time for expression with 1-second units.
				reply = Math.Ceiling(exifData.MovieTime);
				minute = (int)(reply / 60);
				second = (int)(reply % 60);
				// Format the string.
				work.PlayBackTime = string.Format(PLAYBACKTIME_FORMAT, minute, second);
				
				// It judges whether it is a file which should be uploaded this.
				if ((info.IsSupportFormat && exifData.IsValidData))
				{
					// Both limits are inclusive: a file of exactly 1 GiB or 600.0 seconds is still
					// uploadable, while 600.1 seconds is not.
					if (work.FileSize <= FILESIZE_MAX && 
					    work.PlayBackTimeValue <= PLAYBACKTIME_MAX)
					{
						work.IsUpload = true;
					}
					else
					{
						work.IsUpload = false;
					}
				}
				else
				{
					work.IsUpload = false;
				}
				
			}
			
			// It is a thing for checking of the specific data attached to MFR.
			if (m_dmc.isCONFIDENTIAL_MOV_MODE)
			{
				// Debug override: a file the confidential test parser reports as private is marked
				// uploadable whatever the checks above decided.
				if ((workFile is MovFile_ConfidentialMovieTest) && ((MovFile_ConfidentialMovieTest)workFile).IsPrivate)
				{
					work.IsUpload = true;
				}
			}
		}
		
		// ---------------------------------------------------------------------
		// Acquisition of the thumbnail. Stream is made.
		// ---------------------------------------------------------------------
		private MemoryStream GetThumbnailData(string path, ILIPLExifData itfExifData)
		{
			MemoryStream memStream = null;
			FileStream fs = null;
			BinaryReader br = null;
			
			try
			{
				// Opens the file read-only, skips ThmOffset bytes by reading and discarding them,
				// then copies ThmSize bytes into a new MemoryStream that the caller owns.
				fs = new FileStream(path, FileMode.Open, FileAccess.Read);
				br = new BinaryReader(fs);
				
				// Read the date of a front thumbnail.
				br.ReadBytes((int)itfExifData.ThmOffset);
				
				// Write it in a buffer.
				memStream = new MemoryStream(br.ReadBytes((int)itfExifData.ThmSize));
				
			}
			catch
			{
				// File data is broken.
				if (memStream != null)
				{
					// Any read failure returns null, which ParseFileData treats as a broken file.
					memStream.Dispose();
					memStream = null;
				}
				
			}
			finally
			{
				if (br != null)
				{
					// Closing the reader also closes fs; closing fs a second time has no further
					// effect.
					br.Close();
				}
				
				if (fs != null)
				{
					fs.Close();
				}
			}
			
			return memStream;
		}
		
		// ---------------------------------------------------------------------
		// Cut out the view area of the thumbnail.
		// ---------------------------------------------------------------------
		private Image GetCropStream(MemoryStream memStream, Rectangle cropRect)
		{
			Bitmap tempBmp = null;
			Bitmap bmp = null;
			Graphics graph = null;
			
			try 
			{
				// Decodes the full thumbnail, then draws it into a new bitmap of cropRect's size
				// with the same pixel format.
				tempBmp = new Bitmap(memStream);
				
				// Create a field to copy it.
				bmp = new Bitmap(cropRect.Width, cropRect.Height, tempBmp.PixelFormat);
				
				// Copy a Data region of the image by (ViewAreaY).
				graph = Graphics.FromImage(bmp);
				graph.DrawImage(tempBmp, new Rectangle(0, 0, tempBmp.Width, tempBmp.Height),
								new Rectangle(cropRect.X, cropRect.Y, tempBmp.Width, tempBmp.Height), 
								GraphicsUnit.Pixel);
				
			} 
			catch 
			{
				// File data is broken.
				if (bmp != null) 
				{
					bmp.Dispose();
					bmp = null;
				}
				// The partial bitmap is disposed and the exception rethrown, so ParseFileData's
				// catch treats the file as broken.
				throw;
			} 
			finally 
			{
				// The decoded source and the Graphics are always disposed; only the cropped bitmap
				// is returned, and the caller then owns it.
				if (tempBmp != null) 
				{
					tempBmp.Dispose();
					tempBmp = null;
				}
				if (graph != null) 
				{
					graph.Dispose();
					graph = null;
				}
			}
			
			return bmp;
		}
		
		// ---------------------------------------------------------------------
		// Make a frame image for thumbnail.
		//  If successful, return value is not null.
		// ---------------------------------------------------------------------
		private MemoryStream AddThumbnailFrame(MemoryStream memStream)
		{
			Bitmap tempBmp = null;
			Bitmap bmp = null;
			Graphics graph = null;
			MemoryStream ms = null;

			tempBmp = new Bitmap(memStream);
			bmp = new Bitmap(tempBmp.Width + 2, 
			                 tempBmp.Height + 2, 
			                 tempBmp.PixelFormat);
			
			bmp.SetResolution(tempBmp.HorizontalResolution, 
			                  tempBmp.VerticalResolution);
			
			graph = Graphics.FromImage(bmp);
			
			// Let it be filling it up with white.
			graph.Clear(Color.White);
			
			//Arrangement.
			try
			{
				graph.DrawImage(tempBmp, new Point(1, 1));
				ms = new MemoryStream();
				
				// Save it as a memory 
				bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
			}
			catch
			{
				ms = null;
			}
			
			if (tempBmp != null)
			{
				tempBmp.Dispose();
				tempBmp = null;
			}
			if (bmp != null)
			{
				bmp.Dispose();
				bmp = null;
			}
			if (graph != null) 
			{
				graph.Dispose();
				graph = null;
			}
			
			return ms;
		}

		// ---------------------------------------------------------------------
		// Make lightness and shadow be inconspicuous with an image of the 
		// reception and let it return it.
		// ---------------------------------------------------------------------
		private Bitmap GrayOutImage(Bitmap sourceImage)
		{
			float[][] elemets = 
			{
				new float[]{0.298912f, 0.298912f, 0.298912f, 0f, 0f}, 
				new float[]{0.586611f, 0.586611f, 0.586611f, 0f, 0f}, 
				new float[]{0.114478f, 0.114478f, 0.114478f, 0f, 0f}, 
				new float[]{		0f,		   0f,	     0f, 1f, 0f}, 
				new float[]{		0f,		   0f,	     0f, 0f, 1f}
			};
			
			ColorMatrix cm = new ColorMatrix(elemets);
			ImageAttributes ia = new ImageAttributes();
			ia.SetColorMatrix(cm);

			int width = sourceImage.Width;
			int height = sourceImage.Height;
			Bitmap bmp = new Bitmap(width, height);

			Graphics graph = Graphics.FromImage(bmp);
			
			try
			{
				graph.DrawImage(sourceImage, new Rectangle(0, 0, width, height),
							0, 0, width, height, GraphicsUnit.Pixel, ia);
			}
			catch
			{
				bmp = null;
			}

			graph.Dispose();
	
			return bmp;
		}

		// ---------------------------------------------------------------------
		// Return true if there is already a file.
		// ---------------------------------------------------------------------
		private bool IsExistFile(string path, MovieUploaderData data)
		{
			bool flag = true;
			
			foreach (BaseMovieUploaderData d in data.DataAry)
			{
				// Paths are compared ignoring case, as Windows file names are: "A.mov" and "a.MOV"
				// in the same folder count as the same file.
				if (string.Compare(d.FilePath, path, true) == 0)
				{
					flag = true;
					return flag;
				}
			}
			flag = false;
			return flag;
		}
		
		// ---------------------------------------------------------------------
		// Get the index of label for category.
		// ---------------------------------------------------------------------
		private int GetCategoryIndex(string label)
		{
			for (int i = 0; i < m_categoryAry.Count; i++)
			{
				// Labels compare ignoring case; -1 is returned when nothing matches, which clears
				// the combo selection when assigned to SelectedIndex.
				if(string.Compare(m_categoryAry[i].Label, label, true) == 0)
				{
					return i;
				}
			}
			return -1;
		}
		
		// ---------------------------------------------------------------------
		// Make the category in each data if there is no category.
		// ---------------------------------------------------------------------
		private void UpdateUploadData4category()
		{
			// Acquisitions of a category.
			for(int i=0; i<m_uploadData.DataAry.Count; i++)
			{
				// Make the category in each data if there is no category.
				if (m_uploadData.DataAry[i].Category == null)
				{
					// Only entries still without a category get the default; a category chosen
					// earlier is kept.
					m_uploadData.DataAry[i].Category = m_categoryAry[DEFAULT_CATEGORY];	// Other is default.
				}
			}
		}
		
		// ---------------------------------------------------------------------
		// Called back from the Login dialog.
		// ---------------------------------------------------------------------
		private bool LoginCallBack(object sender, string loginID, string pass)
		{
			bool flag = false;
			asfError asfErr;
			UIError uiErr = new UIError();
			
			// Cursor change.
			Cursor.Current = Cursors.WaitCursor;

			// Dummy upload mode skips the network and uses TEST_Login, which returns a newly
			// constructed asfError.
			if (m_dmc.isDUMMY_UPLOAD_MODE)
			{
				asfErr = TEST_Login(loginID, pass);
			}
			else
			{
				// Get the instance from IActionService class for the login.
				asfErr = m_iYouTubeService.Login(loginID, pass);
			}
			
			// Convert the login error into the error to display.
			if (asfErr.IsError)
			{
				// Network and timeout failures get their own messages; every other login error
				// shows ERROR_LOGIN_IS_FAULT.
				switch (asfErr.ErrorID)
				{
					case BaseYouTubeErrorID.LOGIN_NETWORK_ERROR:
						uiErr.SetError(ErrorComponentID.ASF, UIErrorID.ERROR_NOT_CONNECT_NETWORK);
						break;
					
					case BaseYouTubeErrorID.LOGIN_TIMEOUT_ERROR:
						uiErr.SetError(ErrorComponentID.ASF, UIErrorID.ERROR_TIMEOUT);
						break;
					
					default:
						uiErr.SetError(ErrorComponentID.ASF, UIErrorID.ERROR_LOGIN_IS_FAULT);
						break;
				}
				flag = false;
			}
			else
			{
				flag = true;
				
				// Acquisition of a category if it does not get it still.
				if (m_categoryAry == null || m_categoryAry.Count == 0)
				{
					// Categories are fetched once, in the region of the APP_LANGUAGE resource, and
					// reused by later logins; in dummy mode none are fetched, so the combo stays
					// empty.
					string language = (string)m_ResourceDic["APP_LANGUAGE"];
					
					// A category is acquired.
					if (m_dmc.isDUMMY_UPLOAD_MODE == false)
					{
						try
						{
							asfErr = m_iYouTubeService.GetYouTubeVideoCategories(RegionTable.GetRegionCode(language), ref m_categoryAry);
						}
						catch
						{
							// An exception during the fetch becomes
							// THIRDPARTY_RETRIEVE_VIDEO_ERROR and so shows the same
							// ERROR_LOGIN_CANNOT_GET_INFO message as a returned error.
							asfErr.SetError(ServiceComponentID.COMP_YOUTUBE, BaseYouTubeErrorID.THIRDPARTY_RETRIEVE_VIDEO_ERROR);
						}
						if (asfErr.IsError)
						{
							uiErr.SetError(ErrorComponentID.ASF, UIErrorID.ERROR_LOGIN_CANNOT_GET_INFO);
						}
						else
						{
							// Update the control.
							foreach(IBaseYouTubeVideoCategory b in m_categoryAry)
							{
								// Labels are added in m_categoryAry order, so a combo index is
								// also an index into m_categoryAry.
								categoryCombo.Items.Add(b.Label);
							}
							
							UpdateUploadData4category();
						}
					}
				}
			}

			// Cursor change.
			Cursor.Current = Cursors.Default;
			
			// In case the error is found.
			if (uiErr.IsError)
			{
				// Display the error message.
				((Form)sender).Visible = false;	// In the login form,Show it to the error dialog.
				
				// Show error dialog box.
				UIErrorDialog eDialog = new UIErrorDialog(m_dmc.isLONG_STRING_MODE, true);
				// The login form is hidden while the error dialog shows and restored afterwards;
				// any error, including a failed category fetch after a good login, makes the
				// callback return false.
				eDialog.StartPosition = FormStartPosition.CenterScreen;

				eDialog.SetDialog(uiErr);
				eDialog.ShowDialog_custom();
				eDialog.Dispose();
				((Form)sender).Visible = true;	// Return.
				
				flag = false;
				
			}
            return flag;
		}
		
		// ---------------------------------------------------------------------
		// Upload button pressing.
		// ---------------------------------------------------------------------
		private void uploadBtn_Click(object sender, System.EventArgs e)
		{			
			// Text inspecting.
			UIError uiErr = new UIError();
			
			// Text checks run before login, so blank, short or '<'/'>' input is reported without
			// contacting the service.
			uiErr = CheckText();
			if (uiErr.IsError)
			{
				// Show the error message.
				m_eDialog.SetDialog(uiErr);
				m_eDialog.ShowDialog_custom();
				return;
			}
			
			uiErr = CheckInvalidChar();
			if (uiErr.IsError)
			{
				// Show the error message.
				m_eDialog.SetDialog(uiErr);
				m_eDialog.ShowDialog_custom();
				return;
			}
			
			// Already whether to have logged in.
			if (m_loginInfo.IsLogin == false)
			{
				bool ret = false;
				// Login returns false when the dialog is cancelled, which ends the click without
				// uploading.
				ret = Login();
				if (ret == false)
				{
					// In the time of failure, end.
					return;
				}
			}
			
			// It is here that authorization is done.
			string category;
			// The consent dialog gets the default category's label, or an empty string when
			// categories are not loaded.
			if(m_categoryAry != null && m_categoryAry.Count != 0)
			{
				category = m_categoryAry[DEFAULT_CATEGORY].Label;
			}
			else
			{
				category = "";
			}
			
			ConsentDialog cDialog = new ConsentDialog(m_dmc.isLONG_STRING_MODE, category);
			DialogResult ret1 = cDialog.ShowDialog();
			cDialog.Dispose();
			
			if (ret1 == DialogResult.OK)
			{
				// The consent is done.
				UpdateControl(UIState.UISTATE_UPLOAD);
				
				// Adjust the information for progress.
				int progressNum;
				
				// Reset ProgressBar.
				m_progressDlg.Reset();
				// Progress info gets the total uploadable size and DEF_PROGRESS_MAXIMUM;
				// thredUpload and the progress callbacks scale each file's bytes against
				// UploadSize and Progress.Maximum.
				m_progressDlg.SetProgressInfo(m_uploadData.UploadableFileSize, DEF_PROGRESS_MAXIMUM);
				
				// Reset the status of the files to upload.
				for (progressNum = 0; progressNum < m_uploadData.DataAry.Count; progressNum++)
				{
					// Icons of the items about to upload are cleared and their state reset to
					// UPLOADABLE, so failures from an earlier run do not carry over.
					if (m_uploadData.DataAry[progressNum].IsUpload)
					{
						// At the time of uploading.
						((UploadItemCtrl)uploadListBox.Controls[progressNum]).StatusIcon.Image = (Bitmap)m_ResourceDic["ICON_EMPTY_BMP"];
						m_uploadData.DataAry[progressNum].ItemState = UploadItemState.UPLOADABLE;
					}
				}
				
				// Call the thread.
				m_thredUploadDelegate = new ThredMethodDelegate(thredUpload);
				// The dialog's handle is made first, so that the thread's calls to it wait for its
				// ShowDialog below even when the upload ends at once.
				IntPtr progressHandle = m_progressDlg.Handle;
				// thredUpload runs on a thread-pool thread; when it ends, UploadResultCallBack
				// runs there and ends the progress dialog, whose modal ShowDialog below is
				// waiting.
				m_thredUploadDelegate.BeginInvoke(new AsyncCallback(UploadResultCallBack), null);

				// It is displayed by progress dialog.
				DialogResult ret3 = m_progressDlg.ShowDialog();
	
				// End window display.
				CompletionDialog cmpDialog = new CompletionDialog(m_dmc.isLONG_STRING_MODE);
				// WebOpenFlag is a string setting compared to "true" ignoring case; it is written
				// back from the completion dialog's check box below.
				bool webflag = false;
				
				// Web pages transitions.
				if (string.Compare(m_sendComplete.WebOpenFlag, "true", true) == 0)
				{
					webflag = true;
				}
				else
				{
					webflag = false;
				}
				
				// Set up of a ending dialog if there are failures.
				if (m_uploadFailList.Count == 0)
				{
					// The completion type follows the failure count: none is SUCCESS, all
					// uploadable files is FAIL, anything between is WARNING. When started by the
					// other application, a full success forces ret3 to OK so the window closes
					// below.
					if (m_bm.BootType == BootManager.BootTypes.OTHER)
					{
						// Do not Close a CW application.
						ret3 = DialogResult.OK;
					}
					cmpDialog.SetCompletionDialog(CompletionDialog.CompletionType.SUCCESS, m_bm.BootType, webflag, m_uploadFailList, ret3);
				} 
				else if (m_uploadFailList.Count == m_uploadData.UploadableFileNum)
				{
					cmpDialog.SetCompletionDialog(CompletionDialog.CompletionType.FAIL, m_bm.BootType, webflag, m_uploadFailList, ret3);
				}
				else
				{
					cmpDialog.SetCompletionDialog(CompletionDialog.CompletionType.WARNING, m_bm.BootType, webflag, m_uploadFailList, ret3);
				}
				cmpDialog.ShowDialog();
				
				// To save whether to show a web browser.
				if (cmpDialog.CheckBox)
				{
					m_sendComplete.WebOpenFlag = "true";
				} 
				else
				{
					m_sendComplete.WebOpenFlag = "false";
				}
				cmpDialog.Dispose();
				
				// When starting it from CW. Application end.
				if (m_bm.BootType == BootManager.BootTypes.OTHER && 
				    ret3 == DialogResult.OK)
				{
					// It ends after departing from a control.
					this.Close();
					// Started by the other application and ended with OK, the window closes and
					// disposes itself; Close raises FormClosing, which saves settings and calls
					// Destroy.
					this.Dispose();
					return;
				}
				
				// UI update of terminated.
				UpdateControl(UIState.UISTATE_UPLOAD_END);
			}
		}
		
		// ---------------------------------------------------------------------
		// Modify the status icon.
		// ---------------------------------------------------------------------
		private void UpdateStatusIcon(bool result, int index)
		{
			// When called from another thread, invoke on the thread of the control.
			if (((UploadItemCtrl)uploadListBox.Controls[index]).StatusIcon.InvokeRequired)
			{
				// Called from thredUpload on the worker thread, so it re-enters itself on the UI
				// thread through Invoke, which blocks the worker until the icon is set.
				UpdateItemStatusIcon UpdateIcon = new UpdateItemStatusIcon(UpdateStatusIcon);
				Invoke(UpdateIcon, new object[]{result, index});
				return;
			}
			// Only failures change the icon; succeeded items are removed from the list by
			// UpdateContentsLayer afterwards.
			if (result == false)
			{
				// Change to the error icon in the case of the failure.
				((UploadItemCtrl)uploadListBox.Controls[index]).StatusIcon.Image = (Bitmap)m_ResourceDic["ICON_STOP_PNG"];
			}
		}
		
		// ---------------------------------------------------------------------
		// Paint of the YouTube picture.
		// ---------------------------------------------------------------------
		private void youTubePict_Paint(object sender, PaintEventArgs e)
		{
			PictureBox pb = (PictureBox)sender;
			// Redraws the logo stretched over the whole client area on top of the PictureBox's own
			// painting.
			e.Graphics.DrawImage((Image)pb.Image, pb.ClientRectangle);
		}
		
		// ---------------------------------------------------------------------
		// Paint of the upload-button.
		// ---------------------------------------------------------------------
		private void uploadBtn_Paint(object sender, PaintEventArgs e)
		{
			Button b = (Button)sender;
			
			Image iconImage = (Bitmap)m_ResourceDic["ICON_UPLOAD_ACTION_PNG"];
			Image backImage = (Bitmap)m_ResourceDic["ICON_UPLOAD_BACK_S_PNG"];
			
			// Before any mouse event the state is Default, which keeps the S background chosen
			// above; the mouse handlers and UpdateUploadLayer change the state.
			switch (m_UploadBtnState)
			{
				case PushButtonState.Normal:
					iconImage = (Bitmap)m_ResourceDic["ICON_UPLOAD_ACTION_PNG"];
					backImage = (Bitmap)m_ResourceDic["ICON_UPLOAD_BACK_N_PNG"];
					break;
				case PushButtonState.Disabled:
					iconImage = (Image)m_ResourceDic["ICON_UPLOAD_MONO_PNG"];
					backImage = (Image)m_ResourceDic["ICON_UPLOAD_BACK_D_PNG"];
					break;
				case PushButtonState.Pressed:
					iconImage = (Image)m_ResourceDic["ICON_UPLOAD_ACTION_PNG"];
					backImage = (Image)m_ResourceDic["ICON_UPLOAD_BACK_C_PNG"];
					break;
				case PushButtonState.Hot:
					iconImage = (Image)m_ResourceDic["ICON_UPLOAD_ACTION_PNG"];
					backImage = (Image)m_ResourceDic["ICON_UPLOAD_BACK_S_PNG"];
					break;
				default:
					break;
			}
			
			Point point;
			Rectangle rect = b.ClientRectangle;
			// Centres the icon over the stretched background: a 32x32 icon on the 44x43 button
			// would be drawn at (6,5).
			point = new Point((int)((rect.Width - iconImage.Width) * 0.5), (int)((b.ClientRectangle.Height - iconImage.Height) * 0.5));
			e.Graphics.DrawImage(backImage, b.ClientRectangle);
			e.Graphics.DrawImage(iconImage, point);
		}
		
		// ---------------------------------------------------------------------
		// Mouse down of the upload-button.
		// ---------------------------------------------------------------------
		private void uploadBtn_MouseDown(object sender, MouseEventArgs e)
		{
			Button b = (Button)sender;
			
			m_UploadBtnState = PushButtonState.Pressed;
			// Invalidate makes uploadBtn_Paint redraw with the new state.
			b.Invalidate();
		}
		
		// ---------------------------------------------------------------------
		// MouseHover of the upload-button.
		// ---------------------------------------------------------------------
		private void uploadBtn_MouseEnter(object sender, EventArgs e)
		{
			Button b = (Button)sender;
			
			m_UploadBtnState = PushButtonState.Hot;
			b.Invalidate();
		}
		
		// ---------------------------------------------------------------------
		// MouseLeave of the upload-button.
		// ---------------------------------------------------------------------
		private void uploadBtn_MouseLeave(object sender, EventArgs e)
		{
			Button b = (Button)sender;
			
			// The state goes back to Normal only if the cursor is really outside the button's
			// client area.
			if (b.ClientRectangle.Contains(b.PointToClient(Cursor.Position)) == false)
			{
				m_UploadBtnState = PushButtonState.Normal;
				b.Invalidate();
			}
		}
		
		// ---------------------------------------------------------------------
		// Controls events when the item being added in list is clicked.
		// ---------------------------------------------------------------------
		public void UploadItemListBox_ClickEvent()
		{
		}
		
		// ---------------------------------------------------------------------
		// Controls events when the list of them is changed.
		// ---------------------------------------------------------------------
		public void UploadItemListBox_SelectItemChangeEvent()
		{
			// Called by uploadListBox on a selection change; when no item is selected the edit
			// pane is left as it is.
			if (0 <= uploadListBox.SelectedIndex)
			{
				UpdateControl(UIState.UISTATE_SELECT);
			}
		}
		
		// ---------------------------------------------------------------------
		// Input the Title.
		// ---------------------------------------------------------------------
		private void titleTextBox_TextChanged(object sender, EventArgs e)
		{
			string title = this.titleTextBox.Text;
			// Code page 0 is the system's default ANSI code page, so the 60-byte limit allows 60
			// single-byte characters or 30 characters of two bytes each.
			int titleBytes = Encoding.GetEncoding(0).GetByteCount(title);  // Total of a number of bytes in the default code page.
			
			//　Remove 1 character at a time until there is no over (60 byte or less).
			if (titleBytes > DEF_TITLE_TEXTBOX_MAX)
			{
				do 
				{
					// Removes one character at a time from the end until the byte count fits; a
					// 61-byte ASCII title loses its last character.
					title = title.Remove(title.Length - 1);  
				}while(Encoding.GetEncoding(0).GetByteCount(title) > DEF_TITLE_TEXTBOX_MAX);
				
				// Setting Text raises TextChanged again; that nested call finds the text within
				// the limit and stores it, and this call then stores the same value.
				titleTextBox.Text = title;
				titleTextBox.SelectionStart = title.Length;
			}
			
			// Apply a list of selected number.
			if (0 <= uploadListBox.SelectedIndex)
			{
				((UploadItemCtrl)uploadListBox.Controls[uploadListBox.SelectedIndex]).Tiltle.Text = this.titleTextBox.Text;
				// The list entry's title and the DataAry title are both updated at the selected
				// index.
				m_uploadData.DataAry[uploadListBox.SelectedIndex].Title = this.titleTextBox.Text;
			}
		}
		
		// ---------------------------------------------------------------------
		// Click of the share check box.
		// ---------------------------------------------------------------------
		private void shareCheckBox_Click(object sender, EventArgs e)
		{
			CheckBox b = (CheckBox)sender;
			
			// Not selected nothing without an item.
			if (uploadListBox.SelectedIndex < 0)
			{
				// With no selection the click changes only the check mark; IsShare is not updated.
				return;
			}
			
			// A setup.
			m_uploadData.IsShare = b.Checked;
			
			if (b.Checked)
			{
				// Put the current contents into the shared data.
				m_uploadData.ShareData.Description = descTextBox.Text;
				// Turning sharing on makes the current description and public flag the shared
				// values for all files; setting the text box raises descTextBox_TextChanged,
				// which, with the check box focused, updates only the shared description.
				m_uploadData.ShareData.IsPublic = publicLevelCheckBox.Checked;
				
				// Show the shared data.
				descTextBox.Text = m_uploadData.ShareData.Description;
				publicLevelCheckBox.Checked = m_uploadData.ShareData.IsPublic;
			} 
			else
			{
				// Reset the shared data.
				m_uploadData.ShareData.Description = (string)m_ResourceDic["MAIN_TEXTBOX_DESC"];
				// Turning sharing off resets the shared values to their defaults and shows the
				// selected item's own description and public flag.
				m_uploadData.ShareData.IsPublic = false;
				
				// Show the data of the selected item.
				descTextBox.Text = m_uploadData.DataAry[uploadListBox.SelectedIndex].Description;
				publicLevelCheckBox.Checked = m_uploadData.DataAry[uploadListBox.SelectedIndex].IsPublic;
			}
		}
		
		// ---------------------------------------------------------------------
		// Input of characters in the Description.
		// ---------------------------------------------------------------------
		private void descTextBox_TextChanged(object sender, EventArgs e)
		{
			string descript = this.descTextBox.Text;
			// Same byte rule as the title but with 1000 bytes; after trimming, the caret goes to
			// the end and the box scrolls to it.
			int descriptBytes = Encoding.GetEncoding(0).GetByteCount(descript); // Total of a number of bytes in the default code page.
			
			//　Remove 1 character at a time until there is no over (1000 byte or less).
			if (descriptBytes > DEF_DESCRIPT_TEXTBOX_MAX)
			{
				do 
				{
					descript = descript.Remove(descript.Length - 1);  
				}while (Encoding.GetEncoding(0).GetByteCount(descript) > DEF_DESCRIPT_TEXTBOX_MAX);
				
				descTextBox.Text = descript;
				descTextBox.SelectionStart = descript.Length;
				descTextBox.ScrollToCaret();
			}
			
			// Apply a list of selected number.
			if (0 <= uploadListBox.SelectedIndex)
			{
				// Typing into the box updates both the shared and the selected item's description;
				// a change made by code while the box lacks focus, such as UpdateEditLayer loading
				// another item, updates only the shared one.
				if (this.ActiveControl == descTextBox)
				{
					m_uploadData.ShareData.Description = this.descTextBox.Text;
					m_uploadData.DataAry[uploadListBox.SelectedIndex].Description = this.descTextBox.Text;
				}
				else
				{
					// Changed without focus: update only the shared data.
					m_uploadData.ShareData.Description = this.descTextBox.Text;
				}
			}
		}
		
		// ---------------------------------------------------------------------
		// CheckBox changing.
		// ---------------------------------------------------------------------
		private void publicLevelCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = (CheckBox)sender;
			
			// Apply a list of selected number.
			if (0 <= uploadListBox.SelectedIndex)
			{
				// Both the shared value and the selected item's value follow the box, also when
				// the change comes from code in UpdateEditLayer or shareCheckBox_Click.
				m_uploadData.ShareData.IsPublic = checkBox.Checked;
				m_uploadData.DataAry[uploadListBox.SelectedIndex].IsPublic = checkBox.Checked;
			}
		}
		
		// ---------------------------------------------------------------------
		// Selection Category.
		// ---------------------------------------------------------------------
		private void categoryCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Apply a list of selected number.
			if (0 < categoryCombo.Items.Count)
			{
				// Apply a list of selected number.
				if (0 <= uploadListBox.SelectedIndex)
				{
					// The combo index is used directly on m_categoryAry, relying on LoginCallBack
					// having filled both in the same order.
					m_uploadData.DataAry[uploadListBox.SelectedIndex].Category = m_categoryAry[categoryCombo.SelectedIndex];
				}
			}
		}
		
		// ---------------------------------------------------------------------
		// Click of the Help-button.
		// ---------------------------------------------------------------------
		private void helpBtn_Click(object sender, EventArgs e)
		{
		}

		// ---------------------------------------------------------------------
		// If Help button is released, this handler is called.
		// Display help sub-menu.
		// ---------------------------------------------------------------------
		private void helpBtn_MouseClick(object sender, MouseEventArgs e)
		{
			Button b = (Button)sender;
			if (b.ContextMenu != null)
			{
				// Shows the menu at m_helpPopupPos, which helpBtn_Paint computes in form
				// coordinates just below the icon; the menu is attached only after a left press.
				b.ContextMenu.Show(this, new Point(m_helpPopupPos.X, m_helpPopupPos.Y));
			}
		}

		// ---------------------------------------------------------------------
		// Display version info dialog.
		// ---------------------------------------------------------------------
		private void menuItem1_Click(object sender, EventArgs e)
		{
			VersionDialog vDialog = new VersionDialog(m_dmc.isLONG_STRING_MODE);
			vDialog.ShowDialog();
			vDialog.Dispose();
		}
		
		// ---------------------------------------------------------------------
		// Displays the help manual.
		// ---------------------------------------------------------------------
		private void menuItem2_Click(object sender, EventArgs e)
		{
			// Opens the compiled help file named by HELP_FILE through Help.ShowHelp.
			Help.ShowHelp(this, HELP_FILE);
		}
		
		// ---------------------------------------------------------------------
		// Paint Help-button.
		// ---------------------------------------------------------------------
		private void helpBtn_Paint(object sender, PaintEventArgs e)
		{
			Button b = (Button)sender;
			
			Image iconImage = (Bitmap)m_ResourceDic["ICON_HELP_CHAR_N_PNG"];
			Image backImage = (Bitmap)m_ResourceDic["ICON_HELP_BACK_N_PNG"];
			
			switch (m_HelpBtnState)
			{
				case PushButtonState.Normal:
					iconImage = (Bitmap)m_ResourceDic["ICON_HELP_CHAR_N_PNG"];
					backImage = (Bitmap)m_ResourceDic["ICON_HELP_BACK_N_PNG"];
					break;
				case PushButtonState.Disabled:
					iconImage = (Bitmap)m_ResourceDic["ICON_HELP_CHAR_D_PNG"];
					backImage = (Bitmap)m_ResourceDic["ICON_HELP_BACK_D_PNG"];
					break;
				case PushButtonState.Pressed:
					iconImage = (Bitmap)m_ResourceDic["ICON_HELP_CHAR_N_PNG"];
					backImage = (Bitmap)m_ResourceDic["ICON_HELP_BACK_C_PNG"];
					break;
				case PushButtonState.Hot:
					iconImage = (Bitmap)m_ResourceDic["ICON_HELP_CHAR_N_PNG"];
					backImage = (Bitmap)m_ResourceDic["ICON_HELP_BACK_S_PNG"];
					break;
				default:
					break;
			}
			
			Point point;
			Rectangle rect = b.ClientRectangle;
			point = new Point((int)((rect.Width - iconImage.Width) * 0.5), (int)((b.ClientRectangle.Height - iconImage.Height) * 0.5));
			e.Graphics.DrawImage(backImage, b.ClientRectangle);
			e.Graphics.DrawImage(iconImage, point);
			
			// Stores the popup point at the button's left edge just below the icon: a 20-pixel
			// icon centred in the 30x30 button at (729,5) gives (729,30).
			m_helpPopupPos = new Point(helpBtn.Location.X, helpBtn.Location.Y + point.Y + iconImage.Size.Height);
		}
		
		// ---------------------------------------------------------------------
		// Mouse down of the Help-button.
		// ---------------------------------------------------------------------
		private void helpBtn_MouseDown(object sender, MouseEventArgs e)
		{
			Button b = (Button)sender;
			
			switch (e.Button)
			{
				case MouseButtons.Left:
					// A left press attaches m_contextMenu so helpBtn_MouseClick can show it; a
					// right press detaches it, so no menu appears for the right button.
					b.ContextMenu = m_contextMenu;
					m_HelpBtnState = PushButtonState.Pressed;
					b.Invalidate();
					break;
				case MouseButtons.Right:
					b.ContextMenu = null;
					break;
			}
		}
		
		// ---------------------------------------------------------------------
		// MouseHover of the Help-button.
		// ---------------------------------------------------------------------
		private void helpBtn_MouseEnter(object sender, EventArgs e)
		{
			Button b = (Button)sender;
			
			m_HelpBtnState = PushButtonState.Hot;
			b.Invalidate();
		}
		
		// ---------------------------------------------------------------------
		// MouseLeave of the Help-button.
		// ---------------------------------------------------------------------
		private void helpBtn_MouseLeave(object sender, EventArgs e)
		{
			Button b = (Button)sender;
			
			m_HelpBtnState = PushButtonState.Normal;
			b.Invalidate();
		}
		
		// ---------------------------------------------------------------------
		// asfProgressCallBack.
		// ---------------------------------------------------------------------
		private bool asfProgressCallBack(object executeObject, ulong offset, ulong length, asfError asfErr)
		{
			// Runs on the upload thread for each progress report; once the progress dialog reports
			// cancel, it returns true, and every later call returns true too because the flag
			// stays set.
			if (m_progressDlg.IsCancel)
			{
				m_isUploadCancel = true;
				return m_isUploadCancel;
			}
			double temp1 = (double)offset / (double)length;
			double temp2 = (double)length / (double)m_progressDlg.UploadSize;
			
			// Reduces to Maximum * offset / UploadSize, the current file's position as a share of
			// all uploadable bytes: with Maximum 1,000,000, a 200 MB total and 25 MB sent of a 50
			// MB file, 0.5 * 0.25 * 1,000,000 = 125,000.
			double temp3 = m_progressDlg.Progress.Maximum * temp2 * temp1;
			
			// Update a status of the progressbar.
			try
			{
				// Any exception from updating the dialog is treated as a cancel.
				m_progressDlg.UpdateProgress((int)temp3);
			}
			catch
			{
				// Exception. Upload is canceled.
				m_isUploadCancel = true;
			}
			
			return m_isUploadCancel;
		}
		
		// ---------------------------------------------------------------------
		// UploadResultCallBack.
		// ---------------------------------------------------------------------
		private void UploadResultCallBack(IAsyncResult ar)
		{
			// completing.
			m_thredUploadDelegate.EndInvoke(ar);
			
			// Runs on the worker thread after thredUpload returns; EndInvoke first rethrows any
			// exception thredUpload left unhandled. The flag is reset so the next run starts
			// uncancelled, and the dialog is ended with Cancel or OK.
			if (m_isUploadCancel)
			{
				// canceling ProgressDialog.
				m_isUploadCancel = false;
				m_progressDlg.EndDialog(DialogResult.Cancel);
				
			}
			else
			{
				// finishing ProgressDialog.
				m_progressDlg.EndDialog(DialogResult.OK);
			}
		}
	
		// ---------------------------------------------------------------------
		// thredUpload method by multithread.
		// ---------------------------------------------------------------------
		private void thredUpload()
		{
			asfError asfErr = new asfError();
			int j = 0;
			
			// Clear uploadFailList.
			m_uploadFailList.Clear();
			
			// Set call back function to execute service.
			if (m_dmc.isDUMMY_UPLOAD_MODE == false)
			{
				// Progress reports from the real service go to asfProgressCallBack; dummy mode
				// calls TEST_asfProgressCallBack directly instead.
				m_iYouTubeService.RegistProgressCallBack(asfProgressCallBack);
			}
			
			// Started to upload the file by a list.
			for (int i = 0; i < m_uploadData.DataAry.Count; i++)
			{
				if (m_uploadData.DataAry[i].IsUpload == true)
				{
					// j counts the uploadable files reached so far, starting at 1, for the
					// progress dialog; i stays the list index.
					j++;
					// Creating objects for uploading.
					if (m_dmc.isDUMMY_UPLOAD_MODE == true)
					{
						m_progressDlg.UpdateInfo(i, j, m_uploadData);
						asfErr = TEST_ExecuteService(i);
					}
					else
					{
						// Please create IExecute class object.
						IYouTubeExecuteObject executeObject = null;
						executeObject = m_iYouTubeService.GetExecuteObject();
						
						// Set information reset in IExecute class object.
						if (executeObject != null)
						{
							// Keyword is adjusted, name of a movie is set in a head.
							string titleInKeyword = m_uploadData.DataAry[i].Title;
							m_uploadData.DataAry[i].Keywords.Clear();
							
							// Keywords are rebuilt on every run: the application keyword plus the
							// title cut to YOUTUBE_KEYWORD_MAX characters, so a 30-character title
							// contributes its first 25.
							if (YOUTUBE_KEYWORD_MAX < titleInKeyword.Length)
							{
								titleInKeyword = titleInKeyword.Remove(YOUTUBE_KEYWORD_MAX);
							}
							
							m_uploadData.DataAry[i].Keywords.Add(ASF_KEY_APPNAME);
							m_uploadData.DataAry[i].Keywords.Add(titleInKeyword);
							executeObject.Category = m_uploadData.DataAry[i].Category;
							executeObject.FilePath = m_uploadData.DataAry[i].FilePath;
							executeObject.Keywords = m_uploadData.DataAry[i].Keywords;
							executeObject.Title = m_uploadData.DataAry[i].Title;
							executeObject.DeveloperTag = m_uploadData.DataAry[i].DeveloperTag;
							
							// With sharing on, every file gets the shared description and public
							// flag; title, category, path and developer tag always come from the
							// item.
							if (m_uploadData.IsShare)
							{
								executeObject.Description = m_uploadData.ShareData.Description;
								executeObject.IsPublic = m_uploadData.ShareData.IsPublic;
							}
							else
							{
								executeObject.Description = m_uploadData.DataAry[i].Description;
								executeObject.IsPublic = m_uploadData.DataAry[i].IsPublic;
							}
						}
						
						// Update uploadProgressBar.
						m_progressDlg.UpdateInfo(i, j, m_uploadData);
						
						// Execute updating.
						if (executeObject == null)
						{
							asfErr.SetError(ServiceComponentID.COMP_APP, BaseAppErrorID.APP_INTERNAL_ERROR);
						}
						else if (!File.Exists(executeObject.FilePath))
						{
							// A file deleted since it was added fails with FILE_IS_UNUSABLE
							// without calling the service; an exception from the service becomes
							// APP_INTERNAL_ERROR.
							asfErr.SetError(ServiceComponentID.COMP_APP, BaseAppErrorID.FILE_IS_UNUSABLE);
						}
						else
						{
							try
							{
								asfErr = m_iYouTubeService.ExecuteService(executeObject);
							}
							catch
							{
								asfErr.SetError(ServiceComponentID.COMP_APP, BaseAppErrorID.APP_INTERNAL_ERROR);
							}
						}
						
						executeObject = null;
					}
					
					// Add the share of this file in the whole progress to the accumulated value.
					double par = (double)m_uploadData.DataAry[i].FileSize / (double)m_progressDlg.UploadSize;
					// Adds this file's share of the bar once it is done, success or not: a 50 MB
					// file of a 200 MB total with Maximum 1,000,000 adds 250,000.
					int uploadSize = (int)((long)m_progressDlg.Progress.Maximum * par);
					// Integer truncation of these shares can leave the total short, e.g. three
					// equal files add 333,333 each for 999,999, which is why the bar is set to
					// Maximum after the loop.
					m_progressDlg.AccumulationValue += uploadSize;

					// Success or Failure.
					if (!asfErr.IsError)
					{
						// If it is a thing of regular it adds it to success list.
						m_uploadData.DataAry[i].ItemState = UploadItemState.UPLOAD_SUCCESS;
					}
					else
					{
						// A cancel ends the run: every entry from this one on that is still
						// UPLOADABLE goes on the fail list and the loop stops, so the completion
						// dialog lists everything not sent.
						if (asfErr.ErrorID == BaseAppErrorID.SERVICE_CANCEL)
						{
							// When it cancels in the middle of, the uploadable thing after a related content is reclassified as failuring.
							for (int index = i; index < m_uploadData.DataAry.Count; index++)
							{
								if (m_uploadData.DataAry[index].ItemState == UploadItemState.UPLOADABLE)
								{
									// Cancel it.
									m_uploadData.DataAry[index].ItemState = UploadItemState.UPLOADABLE;
									m_uploadFailList.Add(m_uploadData.DataAry[index].FileName);
								}
							}
							break;	// The loop is canceled if it cancels it.
						}
						
						// It adds it in a fault list in the case of the failure.
						m_uploadFailList.Add(m_uploadData.DataAry[i].FileName);
						// Other errors fail only this file; its icon changes on the UI thread and
						// the loop moves on after asfErr is reset.
						m_uploadData.DataAry[i].ItemState = UploadItemState.UPLOAD_FAIL;
							
						// Change over of a icon.
						UpdateStatusIcon(false, i);
					}
					
					// Change to success-state.
					asfErr.SetError(ServiceComponentID.COMP_APP, BaseAppErrorID.APP_NO_ERROR);
				}
			}
			
			// The progress of progressbar may neglect the accumulation at last.
			m_progressDlg.UpdateProgress(m_progressDlg.Progress.Maximum);
		}
		
		// ---------------------------------------------------------------------
		// For DUMMY_UPLOAD_MODE.
		//   Divide the file size into 10 and wait 0.5s for each part.
		// ---------------------------------------------------------------------
		private asfError TEST_ExecuteService(int index)
		{
			asfError asfErr = new asfError();
			
			// Calculate the division.
			ulong uploadSum = 0;
			ulong provisionFileSize = (ulong)m_uploadData.DataAry[index].FileSize;
			// Simulates ten steps of a tenth each with 0.5 s pauses, about 5 s per file; for
			// 1,000,000 bytes the reported offsets are 0, 100,000 and so on up to 900,000.
			uploadSum = (provisionFileSize / 10);
			
			// Add the size file 10 divide and it became.
			for (int i=0; i < 10; i++)
			{
				if (TEST_asfProgressCallBack((uploadSum * (ulong)i), provisionFileSize) == false)
				{
					// 0.5s waits it continuation because it is work if there are not errors. 
					System.Threading.Thread.Sleep(500);
				}
				else
				{
					// At the time of the cancel, it carries out error notification.
					asfErr.ErrorID = BaseAppErrorID.SERVICE_CANCEL;
					// A cancel seen by the test callback returns SERVICE_CANCEL, which thredUpload
					// handles like a real cancel.
					return asfErr;
				}
			}
			
			return asfErr;
		}
		
		// ---------------------------------------------------------------------
		// TEST_asfProgressCallBack.
		// ---------------------------------------------------------------------
		private bool TEST_asfProgressCallBack(ulong offset, ulong length)
		{
			// Same calculation and cancel rules as asfProgressCallBack, without the service's
			// object and error arguments.
			if (m_progressDlg.IsCancel)
			{
				m_isUploadCancel = true;
				return m_isUploadCancel;
			}
			double temp1 = (double)offset / (double)length;
			double temp2 = (double)length / (double)m_progressDlg.UploadSize;
			double temp3 = m_progressDlg.Progress.Maximum * temp2 * temp1;
			
			// Update a status of the progressbar.
			try
			{
				m_progressDlg.UpdateProgress((int)temp3);
			}
			catch
			{
				// Exception. Upload is canceled.
				m_isUploadCancel = true;
			}
			return m_isUploadCancel;
		}
		
		// ---------------------------------------------------------------------
		// TEST_Login.
		// ---------------------------------------------------------------------
		private asfError TEST_Login(string userID, string pass)
		{
			asfError asfErr = new asfError();
			return asfErr;
		}

		// ---------------------------------------------------------------------
		// WndProc.
		// ---------------------------------------------------------------------
		protected override void WndProc(ref Message m)
		{
			// The other application's start message is answered by broadcasting m_startYTUMsg with
			// this process id from a new thread; the message still goes on to the base handling.
			if (m.Msg == m_startCWDCMsg)
			{
				// Answer the start message on another thread,
				// because SendNotifyMessage is used for the broadcast.
				System.Threading.Thread thread = new System.Threading.Thread(SendMessagetBroadcast);
				thread.Start();
			}
	
			switch(m.Msg)
			{
				// MouseWheel.
				case WM_MOUSEWHELL:
					// A wheel message is forwarded to the list box only while the pointer is over
					// it, keeping wParam, which carries the wheel delta; the form still handles it
					// afterwards.
					if(m.LParam != IntPtr.Zero)
					{
						// it handles it only a list when it is a List box.
						if (uploadListBox.IsMouseHover)
						{
							SendMessage(uploadListBox.Handle, WM_MOUSEWHELL, m.WParam, IntPtr.Zero);
						}
					}
					break;
					
				// Power supply management event.
				case WM_POWERBROADCAST:
					{
						IntPtr wparam = m.WParam;
						// A suspend during an upload sets the cancel flag, so the next progress
						// report returns true.
						if (wparam.ToInt32() == PBT_APMSUSPEND)
						{
							if (m_progressDlg.Visible)
							{
								m_isUploadCancel = true;
							}
						}
					}
					break;
					
				// SessionChange information by Terminal Services.
				case WM_WTSSESSION_CHANGE:
					{
						IntPtr wparam = m.WParam;
						// Locking, unlocking, logging off or disconnecting the console while the
						// progress dialog shows cancels the upload the same way.
						if ((wparam.ToInt32() == WTS_SESSION_LOCK) || 
						    (wparam.ToInt32() == WTS_SESSION_UNLOCK) || 
						    (wparam.ToInt32() == WTS_SESSION_LOGOFF) || 
						    (m.WParam.ToInt32() == WTS_CONSOLE_DISCONNECT))
						{
							if (m_progressDlg.Visible)
							{
								m_isUploadCancel = true;
							}
						}
					}
					break;
				default:
					break;
			}
			
			base.WndProc(ref m);
		}
		
		// ---------------------------------------------------------------------
		// Send this application message to other applications.
		// ---------------------------------------------------------------------
		private void SendMessagetBroadcast()
		{
			SendNotifyMessage(HWND_BROADCAST, (int)m_startYTUMsg, new IntPtr(m_processID), IntPtr.Zero);
		}
		
		// ---------------------------------------------------------------------
		// UpdateControl.
		// ---------------------------------------------------------------------
		private void UpdateControl(UIState state)
		{
			// Marshals to the UI thread so the upload thread can call it; Invoke waits until the
			// update is done.
			if (this.InvokeRequired)
			{
				UpdateControlDelegate uCtldg = new UpdateControlDelegate(UpdateControl);
				Invoke(uCtldg, new object[]{state});
				return;
			}
			
			switch (state)
			{	
				// Boot and upload states refresh all five layers; the others refresh only the
				// layers their change can affect.
				case UIState.UISTATE_BOOT_CW:
				case UIState.UISTATE_BOOT_ALONE:
				case UIState.UISTATE_UPLOAD:
				case UIState.UISTATE_UPLOAD_END:
					UpdateLoginLayer(state);
					UpdateContentsLayer(state);
					UpdateListLayer(state);
					UpdateEditLayer(state);
					UpdateUploadLayer(state);
					break;
				case UIState.UISTATE_SELECT:
					UpdateListLayer(state);
					UpdateEditLayer(state);
					break;
				case UIState.UISTATE_ADD:
					UpdateListLayer(state);
					UpdateEditLayer(state);
					UpdateUploadLayer(state);
					break;
				case UIState.UISTATE_DEL:
					UpdateListLayer(state);
					UpdateEditLayer(state);
					UpdateUploadLayer(state);
					break;
				case UIState.UISTATE_LOGINED:
					UpdateLoginLayer(state);
					UpdateUploadLayer(state);
					UpdateEditLayer(state);
					break;
				default:
					break;
			}
		}

		// ---------------------------------------------------------------------
		// UpdateContents.
		// ---------------------------------------------------------------------
		private void UpdateContentsLayer(UIState state)
		{
			switch (state)
			{
				case UIState.UISTATE_UPLOAD_END:
					uploadListBox.LeaveSelectionItem();
			
					// The uploaded files are deleted from the list-box after completion.
					for (int i = m_uploadData.DataAry.Count - 1; 0 <= i; i--)
					{
						// Walks from the end so removing an entry does not shift those still to
						// visit: with successes at 1 and 3 of four, 3 goes first, then 1, leaving
						// the old 0 and 2. Failed and unsent files stay for another try.
						if (m_uploadData.DataAry[i].ItemState == UploadItemState.UPLOAD_SUCCESS)
						{
							m_uploadData.DataAry.RemoveAt(i);
							uploadListBox.RemoveAt(i);
						}
					}
					break;
				default:
					break;
			}
		}

		// ---------------------------------------------------------------------
		// UpdateListLayer.
		// ---------------------------------------------------------------------
		private void UpdateListLayer(UIState state)
		{
			switch (state)
			{
				case UIState.UISTATE_BOOT_CW:
					dellBtn.Enabled = false;
					// Started by the other application, the add button is hidden and delete
					// disabled, so the list stays as given.
					addBtn.Visible = false;
					break;
				case UIState.UISTATE_BOOT_ALONE:
				case UIState.UISTATE_UPLOAD_END:
					// The add button is disabled once the list holds LIST_MAX entries.
					if (uploadListBox.Controls.Count >= LIST_MAX)
					{
						addBtn.Enabled = false;
					}
					else
					{
						addBtn.Enabled = true;
					}
					dellBtn.Enabled = false;
					break;
				case UIState.UISTATE_DEL:
					addBtn.Enabled = true;
					dellBtn.Enabled = false;
					break;
				case UIState.UISTATE_UPLOAD:
					addBtn.Enabled = false;
					dellBtn.Enabled = false;
					break;
				case UIState.UISTATE_ADD:
				case UIState.UISTATE_SELECT:
					dellBtn.Enabled = true;
					if (uploadListBox.Controls.Count >= LIST_MAX)
					{
						addBtn.Enabled = false;
					}
					else
					{
						addBtn.Enabled = true;
					}
					break;
				default:
					break;
			}
			
			string strBytes = "";
			Unit unit;
			
			// The display of the total size.
			strBytes = NiceTruncationString(ConvertByte((long)m_uploadData.UploadableFileSize, out unit));
			
			switch (unit)
			{
				case Unit.KBYTE: strBytes += " " + (string)m_ResourceDic["MAIN_LABEL_BYTES_KILO"]; break;
				case Unit.MBYTE: strBytes += " " + (string)m_ResourceDic["MAIN_LABEL_BYTES_MEGA"]; break;
				case Unit.GBYTE: strBytes += " " + (string)m_ResourceDic["MAIN_LABEL_BYTES_GIGA"]; break;
				default: break;
			}
			
			// The total label shows the sum of uploadable file sizes after the total text, e.g.
			// "1.43 MB", and is hidden when no file is uploadable.
			if (0 == m_uploadData.UploadableFileNum)
			{
				uploadSizeLbl.Visible = false;
			}
			else
			{
				uploadSizeLbl.Visible = true;
				uploadSizeLbl.Text = (string)m_ResourceDic["MAIN_LABEL_TOTAL"] + " " + strBytes;
			}
		}
		
		// ---------------------------------------------------------------------
		// UpdateEditLayer.
		// ---------------------------------------------------------------------
		private void UpdateEditLayer(UIState state)
		{
			switch (state)
			{
				case UIState.UISTATE_BOOT_CW:
				case UIState.UISTATE_BOOT_ALONE:
				case UIState.UISTATE_DEL:
				case UIState.UISTATE_UPLOAD_END:
					
					// With no selection the edit pane is cleared and disabled and the detail
					// captions hidden.
					SetEnableControls(false);
				
					// Clear the edit area.
					largeThumb.Image = null;
					fileNameLbl.Text = null;
					titleTextBox.Text = null;
					descTextBox.Text = null;
					shareCheckBox.Checked = false;
					fileSizeLbl.Text = null;
					playBackTimeLbl.Text = null;
					publicLevelCheckBox.Checked = false;
					thumbBackPanel.BackColor = Color.FromArgb(56, 57, 58); 
				
					status.Text = "";
					statusIcon.Image = statusIcon.Image = (Bitmap)m_ResourceDic["ICON_EMPTY_BMP"];
					capdateLbl.Text = null;

					fileSizeTitleLbl.Visible = false;
					playBackTimeTitleLbl.Visible = false;
					capdateTitleLbl.Visible = false;
					statusIcon.Visible = false;

					// The category is matched to Other.
					if(0 < categoryCombo.Items.Count)
					{
						// The combo returns to the default category when categories are loaded.
						categoryCombo.SelectedIndex = DEFAULT_CATEGORY;
					}

					// When there isn't a data when it erases.
					if (uploadListBox.Controls.Count == 0)
					{
						// Back to the first state.
						m_uploadData.ShareData.Description = (string)m_ResourceDic["MAIN_TEXTBOX_DESC"];
						// An empty list also resets sharing, so the next files start with the
						// default shared description and the private setting.
						m_uploadData.ShareData.IsPublic = false;
						m_uploadData.IsShare = false;
					}
					break;
				
				case UIState.UISTATE_ADD:
				case UIState.UISTATE_SELECT:
				case UIState.UISTATE_LOGINED:
				
					// Nothing is done if it is not selected.
					if (uploadListBox.SelectedIndex < 0)
					{
						// ADD, SELECT and LOGINED need a selected item; otherwise the pane is left
						// unchanged.
						return;
					}

					// Disable the controls when the file can not be uploaded.
					if (m_uploadData.DataAry[uploadListBox.SelectedIndex].ItemState == UploadItemState.NOT_UPLOADABLE || 
						m_uploadData.DataAry[uploadListBox.SelectedIndex].ItemState == UploadItemState.NOT_UPLOADABLE_LIMIT)
					{
						// Not-uploadable items are shown but cannot be edited.
						SetEnableControls(false);
					}
					else
					{
						SetEnableControls(true);
					}
					
					fileSizeTitleLbl.Visible = true;
					playBackTimeTitleLbl.Visible = true;
					capdateTitleLbl.Visible = true;
					statusIcon.Visible = true;
				
					// Set a check box at the time of sharing.
					shareCheckBox.Checked = m_uploadData.IsShare;

					// Set like a selected number.
					largeThumb.Image = m_uploadData.DataAry[uploadListBox.SelectedIndex].Thumnail;
					fileNameLbl.Text = m_uploadData.DataAry[uploadListBox.SelectedIndex].FileName;
					// Setting titleTextBox raises its TextChanged handler, which writes the same
					// title back; setting descTextBox below, while it lacks focus, updates only
					// the shared description.
					titleTextBox.Text = m_uploadData.DataAry[uploadListBox.SelectedIndex].Title;
					capdateLbl.Text = m_uploadData.DataAry[uploadListBox.SelectedIndex].CaptureDate;
					string strBytes = "";
					Unit unit;
					strBytes = NiceTruncationString(ConvertByte(
						(long)m_uploadData.DataAry[uploadListBox.SelectedIndex].FileSize, out unit));
					switch (unit)
					{
						case Unit.KBYTE: strBytes += " " + (string)m_ResourceDic["MAIN_LABEL_BYTES_KILO"]; break;
						case Unit.MBYTE: strBytes += " " + (string)m_ResourceDic["MAIN_LABEL_BYTES_MEGA"]; break;
						case Unit.GBYTE: strBytes += " " + (string)m_ResourceDic["MAIN_LABEL_BYTES_GIGA"]; break;
						default: break;
					}
					fileSizeLbl.Text = strBytes;

					playBackTimeLbl.Text = m_uploadData.DataAry[uploadListBox.SelectedIndex].PlayBackTime;
					// The stored text keeps parentheses for the list entry; here they are trimmed,
					// so (02'06") shows as 02'06".
					playBackTimeLbl.Text = playBackTimeLbl.Text.TrimStart('(');
					playBackTimeLbl.Text = playBackTimeLbl.Text.TrimEnd(')');
					
					thumbBackPanel.BackColor = Color.White;

					// Succeeded items keep the status already showing; states not listed, such as
					// UPLOADABLE, show no text and the empty icon.
					switch (m_uploadData.DataAry[uploadListBox.SelectedIndex].ItemState)
					{																
						case UploadItemState.NOT_UPLOADABLE: 
							status.Text = (string)m_ResourceDic["MAIN_LABEL_NOT_UPLOADABLE"];	
							statusIcon.Image = (Bitmap)m_ResourceDic["ICON_NOUP_PNG"];
							break;
							
						case UploadItemState.NOT_UPLOADABLE_LIMIT: 
							status.Text = (string)m_ResourceDic["MAIN_LABEL_NOT_UPLOADABLE"];	
							statusIcon.Image = (Bitmap)m_ResourceDic["ICON_NOUP_PNG"];
							break;
							
						case UploadItemState.UPLOAD_FAIL: 
							status.Text = (string)m_ResourceDic["MAIN_LABEL_FAIL_UPLOADED"];	
							statusIcon.Image = (Bitmap)m_ResourceDic["ICON_STOP_PNG"];
							break;

						case UploadItemState.UPLOAD_SUCCESS: break;
						default: 
							status.Text = ""; 
							statusIcon.Image = (Bitmap)m_ResourceDic["ICON_EMPTY_BMP"];
							break;
					}
					
					// SelectedIndex is performed by setup of Category.
					if(m_categoryAry != null && 0 < m_categoryAry.Count)
					{
						// The item's category label is looked up in m_categoryAry to select the
						// matching combo entry.
						categoryCombo.SelectedIndex = GetCategoryIndex(m_uploadData.DataAry[uploadListBox.SelectedIndex].Category.Label);
					}
					
					// If it is a check box at the time of sharing. Whether to put copied data to a text-box.
					if (m_uploadData.IsShare)
					{
						descTextBox.Text = m_uploadData.ShareData.Description;
						publicLevelCheckBox.Checked = m_uploadData.ShareData.IsPublic;
					}
					else
					{
						descTextBox.Text = m_uploadData.DataAry[uploadListBox.SelectedIndex].Description;
						publicLevelCheckBox.Checked = m_uploadData.DataAry[uploadListBox.SelectedIndex].IsPublic;
					}
					
					int x = 0;
					int y = 0;
					
					// Both are hidden while being resized and moved so the intermediate layout is
					// not drawn.
					largeThumb.Visible = false;
					thumbBackPanel.Visible = false;

					// Fits the thumbnail into 160x160 keeping its aspect ratio: a 160x120 image
					// becomes 160x120 in a 162x122 frame, a 120x160 image 120x160 in a 122x162
					// frame; square images take the second branch.
					if (largeThumb.Image.Height < largeThumb.Image.Width)
					{
						largeThumb.Size = new Size(LARGE_THUMB_SIZE.Width, (largeThumb.Image.Height * LARGE_THUMB_SIZE.Width / largeThumb.Image.Width));
						thumbBackPanel.Size = new Size(largeThumb.Size.Width + 2, largeThumb.Size.Height + 2);
					}
					else
					{
						largeThumb.Size = new Size(largeThumb.Image.Width * LARGE_THUMB_SIZE.Height / largeThumb.Image.Height, LARGE_THUMB_SIZE.Height);
						thumbBackPanel.Size = new Size(largeThumb.Size.Width + 2, largeThumb.Size.Height + 2);
					}

					// Handling of a thumbnail of 16:9.
					Rectangle rect = LARGE_THUMB_VIEWAREA;
					// Centres the frame in the 172x172 view area, then shifts it left by the left
					// border panel's width: for a 162x122 frame x is 5, less than 6, so 0, and y
					// is 25; for 122x162, x is 25 - 6 = 19 and y is 5.
					x = (rect.Width - thumbBackPanel.Width) / 2;
					y = (LARGE_THUMB_VIEWAREA.Height - thumbBackPanel.Height) / 2;
					if (x < editThumbLeftPanel.Size.Width)
					{
						x = 0;
					} else {
						x -= editThumbLeftPanel.Size.Width;
					}
					thumbBackPanel.Location = new Point(x, y);
					
					largeThumb.Visible = true;
					thumbBackPanel.Visible = true;

					break;
					
				case UIState.UISTATE_UPLOAD:
					SetEnableControls(false);
					break;
				default:
					break;
			}
		}
		
		// ---------------------------------------------------------------------
		// UpdateUploadLayer.
		// ---------------------------------------------------------------------
		private void UpdateUploadLayer(UIState state)
		{
			switch (state)
			{
				case UIState.UISTATE_BOOT_ALONE:
				case UIState.UISTATE_UPLOAD:
					uploadBtn.Enabled = false;
					m_UploadBtnState = PushButtonState.Disabled;
					break;
				
				case UIState.UISTATE_BOOT_CW:
				case UIState.UISTATE_ADD:
				case UIState.UISTATE_UPLOAD_END:
				case UIState.UISTATE_LOGINED:
				
					// The upload button is usable only while at least one file passes the size and
					// length limits.
					if (0 < m_uploadData.UploadableFileNum)
					{
						uploadBtn.Enabled = true;
						m_UploadBtnState = PushButtonState.Normal;
					}
					else
					{
						uploadBtn.Enabled = false;
						m_UploadBtnState = PushButtonState.Disabled;
					}
					break;
					
				case UIState.UISTATE_DEL:
					// Deleting can only disable the button; otherwise it keeps the state it had.
					if (uploadListBox.Controls.Count == 0 || m_uploadData.UploadableFileNum == 0)
					{
						uploadBtn.Enabled = false;
						m_UploadBtnState = PushButtonState.Disabled;
					}
					break;
				
				default:
					break;
			}
			
			// Invalidate makes uploadBtn_Paint redraw with the new m_UploadBtnState.
			uploadBtn.Invalidate();
		}
		
		// ---------------------------------------------------------------------
		// UpdateLoginLayer.
		// ---------------------------------------------------------------------
		private void UpdateLoginLayer(UIState state)
		{
			switch (state)
			{
				case UIState.UISTATE_BOOT_CW:
				case UIState.UISTATE_BOOT_ALONE:
				case UIState.UISTATE_UPLOAD_END:
				case UIState.UISTATE_LOGINED:
					loginInfoLbl.Enabled = true;
					// The title text is set only while not logged in; after login the label keeps
					// the text it has.
					if (m_loginInfo.IsLogin == false)
					{
						loginInfoLbl.Text = (string)m_ResourceDic["MAIN_LABEL_TITLE_TOP"];
					}
					break;
				
				case UIState.UISTATE_UPLOAD:
				  loginInfoLbl.Enabled = true;
				  break;
				
				default:
					break;
			}
		}
		
		// ---------------------------------------------------------------------
		// SetEnableControls.
		// ---------------------------------------------------------------------
		private void SetEnableControls(bool isEnabled)
		{
			// Item Panel status.
			largeThumb.Enabled = isEnabled;
			titleTextBox.Enabled = isEnabled;
			titleLbl.Enabled = isEnabled;
			descTextBox.Enabled = isEnabled;
			descTitleLbl.Enabled = isEnabled;
			shareCheckBox.Enabled = isEnabled;
			publicLevelCheckBox.Enabled = isEnabled;
			categoryCombo.Enabled = isEnabled;
		}

		// ---------------------------------------------------------------------
		// Init YouTubeService.
		// ---------------------------------------------------------------------
		private void SetAsfParam()
		{
			m_iYouTubeService.DeveloperKey = YOUTUBE_DEVELOPERKEY;
			m_iYouTubeService.ClientID = YOUTUBE_CLIENTID;
			m_iYouTubeService.Timeout = HTTP_TIMEOUT;
			// The application id comes from m_ResourceDic, so SetString must have run first.
			m_iYouTubeService.ApplicationID = (string)m_ResourceDic["ASF_APPICATION_ID"];
		}
		
		// ---------------------------------------------------------------------
		// Get YouTubeService from asf.
		// ---------------------------------------------------------------------
		private UIError InitializeASF()
		{
			UIError uie = new UIError();
			
			// Create the option settings instance.
			IActionService actService = null;
			try
			{
				ASF.Initialize();
				// The YouTube action service is requested by the enum's name; an exception while
				// initialising or requesting it is treated like a missing service.
				actService = ASF.GetActionService(KindOfService.YOUTUBE.ToString());
			}
			// Failure when the service can not be acquired.
			catch
			{
				actService = null;
			}
			
			if (actService != null)
			{
				// Get YouTubeService.
				// Set the YouTubeService.
				m_iYouTubeService = (IBaseYouTubeService)actService;
				// The service is cast to IBaseYouTubeService and configured before any login can
				// use it.
				SetAsfParam();
				
			}
			else
			{
				uie.SetError(ErrorComponentID.ASF, UIErrorID.INTERNAL_ERROR);
			}
			
			// In the case of the failure, the display of an error and the termination of the application.
			if (uie.IsError)
			{
				// Show error dialog box.
				m_eDialog.StartPosition = FormStartPosition.CenterScreen;
				m_eDialog.SetDialog(uie);
				m_eDialog.ShowDialog_custom();

				// On failure the error is shown here and ASF is shut down again before the error
				// returns to the constructor.
				ASF.Uninitialize();
			}
			
			return uie;
		}
				
		// ---------------------------------------------------------
		//  Login.
		// ---------------------------------------------------------
		private bool Login()
		{
			bool ret;
			// ret starts as the current login flag, so a cancelled dialog returns it unchanged.
			ret = m_loginInfo.IsLogin;

			// LoginDel is the delegate the dialog calls with the entered ID and password;
			// LoginCallBack performs the sign-in and category fetch.
			LoginDialog log = new LoginDialog(m_dmc.isLONG_STRING_MODE);

			// Registration of the delegate of callbackmethod.
			log.LoginDel = LoginCallBack;

			// Display the login dialog.
			DialogResult lret;
			
			// If ID & password have been saved, the values used last time are displayed.
			if (string.Compare(m_loginInfo.SaveFlag, "true", true) == 0)
			{
				// Saved credentials prefill the dialog only when SaveFlag is "true" in any letter
				// case.
				log.ID = m_loginInfo.UserID;
				log.Pass = m_loginInfo.Pass;
				log.CheckBox = true;
			}
			else
			// Otherwise empty, and CheckBox is off.
			{
				log.ID = "";
				log.Pass = "";
				log.CheckBox = false;
			}

			lret = log.ShowDialog();

			if (lret == DialogResult.OK)
			{
				// The login is confirmed.
				m_loginInfo.IsLogin = true;
				// On OK the entered ID and password stay in m_loginInfo, are written in encoded
				// form on close, and SaveFlag records the check box as "true" or "false".
				m_loginInfo.UserID = log.ID;
				m_loginInfo.Pass = log.Pass;
				if (log.CheckBox)
				{
					m_loginInfo.SaveFlag = "true";
				}
				else
				{
					m_loginInfo.SaveFlag = "false";
				}
				ret = true;
			}
			log.Dispose();
			// Runs even when the dialog is cancelled, refreshing the login label, the upload
			// button and the edit pane.
			UpdateControl(UIState.UISTATE_LOGINED);
			return ret;
		}
		
	}
}
