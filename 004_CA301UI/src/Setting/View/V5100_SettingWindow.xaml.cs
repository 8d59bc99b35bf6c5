/*
 * Settings window whose buttons mostly just raise events. An outside listener answers by calling
 * TransView with a page or dialog ID, which switches the visible panes, opens a dialog or closes
 * the window. The constructor fills every control from the current user setting, transfer path and
 * owner name, and keeps those starting values. Edits stay local until OK. Then _ApplySetting
 * writes the user setting, applies pending app removals and additions, sends a changed path or
 * owner name to CarpManager, and saves. Folder and file choices take two steps: a dialog, then a
 * confirming TransView call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CommonServiceFramework;

namespace CA301UI.Setting.View
{
    /// <summary>
    /// 環境設定画面(V5100)
    /// OK で設定を反映して保存し、キャンセルでは何も反映しない
    /// </summary>
    public partial class V5100_SettingWindow : Window
    {
        #region 定数
        /// <summary>起動時画面として選べる画面</summary>
        private static readonly StartView[] START_VIEWS = new StartView[]
        {
            StartView.ToolMenu,
            StartView.OrganizeImage,
            StartView.CameraToPC,
            StartView.Print,
            StartView.Muy
        };
        #endregion

        #region イベント
        public event EventHandler SelectedOverallButton;
        public event EventHandler SelectedOrganizeImageButton;
        public event EventHandler SelectedCameraToPCButton;
        public event EventHandler SelectedOverallGeneralButton;
        public event EventHandler SelectedOverallDisplayButton;
        public event EventHandler SelectedOverallConnectingCameraButton;
        public event EventHandler SelectedCameraToPCAutoButton;
        public event EventHandler SelectedCameraToPCLocationButton;
        public event EventHandler SelectedCameraToPCProcessButton;
        public event EventHandler SelectedOKButton;
        public event EventHandler SelectedCancelButton;
        public event EventHandler SelectedCameraToPCLocationDialogButton;
        public event EventHandler SelectedCameraToPCLoacationDialogOKButton;
        public event EventHandler SelectedAddOtherAppDialogButton;
        public event EventHandler SelectedAddOtherAppDialogOKButton;
        #endregion

        #region メンバ変数
        /// <summary>画面を開いたときの設定(OK で画面の値を反映して保存する)</summary>
        private UserSetting m_userSetting;
        /// <summary>画面を開いたときの転送先</summary>
        private string m_transPath;
        /// <summary>画面を開いたときの所有者名</summary>
        private string m_ownerName;
        /// <summary>フォルダ選択ダイアログで選んだ転送先</summary>
        private string m_selectedTransPath;
        /// <summary>ファイル選択ダイアログで選んだアプリケーション</summary>
        private AppInfo m_selectedApp;
        /// <summary>OK で追加/削除するアプリケーション</summary>
        private List<AppInfo> m_addAppList = new List<AppInfo>();
        /// <summary>
        /// Names of already registered applications removed in this session. A name that was only
        /// pending in m_addAppList is dropped from that list instead of being added here.
        /// </summary>
        private List<string> m_removeAppList = new List<string>();
        #endregion

        #region コンストラクタ
        public V5100_SettingWindow()
        {
            InitializeComponent();

            // These buttons only raise events; page switching and dialogs happen when a listener
            // calls TransView back.
            v_OverallButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedOverallButton, e); };
            v_OrganizeImageButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedOrganizeImageButton, e); };
            v_CameraToPCButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedCameraToPCButton, e); };
            v_OverallGeneralButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedOverallGeneralButton, e); };
            v_OverallDisplayButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedOverallDisplayButton, e); };
            v_OverallConnectingCameraButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedOverallConnectingCameraButton, e); };
            v_CameraToPCAutoButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedCameraToPCAutoButton, e); };
            v_CameraToPCLocationButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedCameraToPCLocationButton, e); };
            v_CameraToPCProcessButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedCameraToPCProcessButton, e); };
            v_CameraToPCLocationDialogButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedCameraToPCLocationDialogButton, e); };
            v_AddOtherAppDialogButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedAddOtherAppDialogButton, e); };
            // Remove and OK are handled here because they change local state before anyone is
            // notified.
            v_RemoveOtherAppButton.Click += new RoutedEventHandler(v_RemoveOtherAppButton_Click);
            v_OKButton.Click += new RoutedEventHandler(v_OKButton_Click);
            v_CancelButton.Click += delegate(object sender, RoutedEventArgs e) { _Raise(SelectedCancelButton, e); };

            // Runs after InitializeComponent because it fills the named controls. The values it
            // loads become the baseline that OK compares against.
            _LoadSetting();
        }
        #endregion

        #region 画面遷移
        /// <summary>
        /// 設定ページの切り替えとダイアログの表示
        /// </summary>
        /// <param name="nextViewId">ページID</param>
        public void TransView(string nextViewId)
        {
            switch (nextViewId)
            {
                // Each page is shown with its group pane, and a group ID alone opens that group's
                // first page; V5120 has no group pane.
                case "V5110":
                case "V5111":
                    _ShowPage(v_V5110Pane, v_V5111Pane);
                    break;
                case "V5112":
                    _ShowPage(v_V5110Pane, v_V5112Pane);
                    break;
                case "V5113":
                    _ShowPage(v_V5110Pane, v_V5113Pane);
                    break;
                case "V5120":
                    _ShowPage(null, v_V5120Pane);
                    break;
                case "V5130":
                case "V5131":
                    _ShowPage(v_V5130Pane, v_V5131Pane);
                    break;
                case "V5132":
                    _ShowPage(v_V5130Pane, v_V5132Pane);
                    break;
                case "V5134":
                    _ShowPage(v_V5130Pane, v_V5134Pane);
                    break;
                case "CameraToPCLocationDialogOpen":
                    {
                        System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                        // The dialog opens at the path in the text box, which may not be saved
                        // yet. The choice is only stored here; it reaches the text box when a
                        // listener answers the raised event with CameraToPCLocationDialogOK.
                        dialog.SelectedPath = v_TransPathTextBox.Text;
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            m_selectedTransPath = dialog.SelectedPath;
                            _Raise(SelectedCameraToPCLoacationDialogOKButton, EventArgs.Empty);
                        }
                        break;
                    }
                case "CameraToPCLocationDialogOK":
                    v_TransPathTextBox.Text = m_selectedTransPath;
                    break;
                case "AddOtherAppDialogOpen":
                    {
                        Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                        // Only .exe files are offered. The app is named after the file name
                        // without its extension, so viewer.exe becomes viewer, and it is typed as
                        // Others.
                        dialog.Filter = "*.exe|*.exe";
                        if (dialog.ShowDialog(this) == true)
                        {
                            m_selectedApp = new AppInfo(Path.GetFileNameWithoutExtension(dialog.FileName),
                                                        dialog.FileName,
                                                        AppSettings.ExecAppType.Others);
                            _Raise(SelectedAddOtherAppDialogOKButton, EventArgs.Empty);
                        }
                        break;
                    }
                case "AddOtherAppDialogOK":
                    // The name is the key in the list: picking a program whose name is already
                    // listed just selects that entry and queues nothing, even if its path differs.
                    if (!v_OtherAppListBox.Items.Contains(m_selectedApp.Name))
                    {
                        m_addAppList.Add(m_selectedApp);
                        v_OtherAppListBox.Items.Add(m_selectedApp.Name);
                    }
                    v_OtherAppListBox.SelectedItem = m_selectedApp.Name;
                    break;
                case "CloseWindow":
                    Close();
                    break;
                // Unknown IDs are ignored.
                default:
                    break;
            }
        }

        private void _ShowPage(StackPanel group, StackPanel page)
        {
            // Every pane except the requested group and page is collapsed; with a null group, only
            // the page stays visible.
            foreach (StackPanel pane in new StackPanel[] { v_V5110Pane, v_V5130Pane, v_V5111Pane, v_V5112Pane,
                                                           v_V5113Pane, v_V5120Pane, v_V5131Pane, v_V5132Pane, v_V5134Pane })
            {
                pane.Visibility = (pane == group || pane == page) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void _Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region 設定の読込と反映
        /// <summary>
        /// 現在の設定を画面に表示する
        /// </summary>
        private void _LoadSetting()
        {
            AppSettings appSettings = MainWindow_Controller.m_appSettings;
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            // The user setting read here is kept and edited field by field in _ApplySetting before
            // being written back.
            appSettings.GetUserSetting(out m_userSetting);

            // Only the five START_VIEWS are offered. A stored start view outside them leaves the
            // combo box without a selection, and _ApplySetting then keeps the stored value.
            foreach (StartView startView in START_VIEWS)
            {
                v_StartViewComboBox.Items.Add(startView);
            }
            v_StartViewComboBox.SelectedItem = m_userSetting.startView;

            // The other combo boxes list every value of their enum, ordered by numeric value.
            foreach (object size in Enum.GetValues(typeof(AppSettings.ThumbnailSize)))
            {
                v_ThumbnailSizeComboBox.Items.Add(size);
            }
            v_ThumbnailSizeComboBox.SelectedItem = m_userSetting.startThumbnailSize;

            m_ownerName = carpManager.OwnerName;
            v_OwnerNameTextBox.Text = m_ownerName;

            v_AutoCameraToPCCheckBox.IsChecked = m_userSetting.isAutoCameraToPC;
            foreach (object obj in Enum.GetValues(typeof(AppSettings.CameraToPCObject)))
            {
                v_CameraToPCObjectComboBox.Items.Add(obj);
            }
            v_CameraToPCObjectComboBox.SelectedItem = m_userSetting.cameraToPCObject;

            // Same fallback as the menu header. The value shown becomes the baseline, so leaving
            // it untouched sends no path on OK.
            UIError err = carpManager.GetTransPath(out m_transPath);
            if (err.IsError || m_transPath == null)
            {
                MainWindow_Controller.GetDefaultTransPath(out m_transPath, false);
            }
            v_TransPathTextBox.Text = m_transPath;
            foreach (object rule in Enum.GetValues(typeof(nsFolderNamingRuleID)))
            {
                v_SubFolderNameTypeComboBox.Items.Add(rule);
            }
            v_SubFolderNameTypeComboBox.SelectedItem = m_userSetting.subFolderNameType;

            v_ExecAppCheckBox.IsChecked = m_userSetting.isExecApp;
            foreach (object type in Enum.GetValues(typeof(AppSettings.ExecAppType)))
            {
                v_ExecAppTypeComboBox.Items.Add(type);
            }
            v_ExecAppTypeComboBox.SelectedItem = m_userSetting.execAppType;
            // The list shows registered application names only. The stored execAppName is
            // selected, and matches nothing if that name is not registered.
            foreach (AppInfo app in appSettings.execAppList)
            {
                v_OtherAppListBox.Items.Add(app.Name);
            }
            v_OtherAppListBox.SelectedItem = m_userSetting.execAppName;
        }

        /// <summary>
        /// 画面の値を設定に反映して保存する
        /// </summary>
        private void _ApplySetting()
        {
            AppSettings appSettings = MainWindow_Controller.m_appSettings;
            CarpManager carpManager = MainWindow_Controller.m_carpManager;

            // A combo box with no selection keeps the value that was loaded.
            if (v_StartViewComboBox.SelectedItem != null)
            {
                m_userSetting.startView = (StartView)v_StartViewComboBox.SelectedItem;
            }
            if (v_ThumbnailSizeComboBox.SelectedItem != null)
            {
                m_userSetting.startThumbnailSize = (AppSettings.ThumbnailSize)v_ThumbnailSizeComboBox.SelectedItem;
            }
            m_userSetting.isAutoCameraToPC = (v_AutoCameraToPCCheckBox.IsChecked == true);
            if (v_CameraToPCObjectComboBox.SelectedItem != null)
            {
                m_userSetting.cameraToPCObject = (AppSettings.CameraToPCObject)v_CameraToPCObjectComboBox.SelectedItem;
            }
            if (v_SubFolderNameTypeComboBox.SelectedItem != null)
            {
                m_userSetting.subFolderNameType = (nsFolderNamingRuleID)v_SubFolderNameTypeComboBox.SelectedItem;
            }
            m_userSetting.isExecApp = (v_ExecAppCheckBox.IsChecked == true);
            if (v_ExecAppTypeComboBox.SelectedItem != null)
            {
                m_userSetting.execAppType = (AppSettings.ExecAppType)v_ExecAppTypeComboBox.SelectedItem;
            }
            // With no application selected, for example after removing the selected entry, the
            // previous execAppName is kept.
            if (v_OtherAppListBox.SelectedItem != null)
            {
                m_userSetting.execAppName = (string)v_OtherAppListBox.SelectedItem;
            }
            // The user setting is stored first. Removals then run before additions, so a name
            // removed and re-added in one session is removed before it is added again.
            appSettings.SetUserSetting(m_userSetting);

            foreach (string name in m_removeAppList)
            {
                appSettings.RemoveExecutionApplication(name);
            }
            foreach (AppInfo app in m_addAppList)
            {
                appSettings.AddExecutionApplication(app);
            }

            // The subfolder naming rule is sent to CarpManager on every OK, whether or not it
            // changed.
            carpManager.SetSubFolderType(m_userSetting.subFolderNameType);

            // The path is sent only when the text differs from the baseline. On failure an alert
            // is shown and isDefaultTransPath is left as it was; the steps below and the save
            // still run.
            if (v_TransPathTextBox.Text != m_transPath)
            {
                UIError err = carpManager.SetTransPath(v_TransPathTextBox.Text);
                if (err.IsError)
                {
                    MainWindow_Controller.ShowAlertDlg4UIError(err);
                }
                else
                {
                    appSettings.isDefaultTransPath = false;
                }
            }

            // The owner name is likewise sent only when it changed.
            if (v_OwnerNameTextBox.Text != m_ownerName)
            {
                carpManager.SetOwnerName(v_OwnerNameTextBox.Text);
            }

            // Saving runs after every change above has been made to appSettings.
            appSettings.SaveAppSettings();
        }
        #endregion

        #region イベントハンドラ
        private void v_OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Settings are applied and saved before SelectedOKButton is raised, so a listener that
            // closes the window or reads the settings sees the new values.
            _ApplySetting();
            _Raise(SelectedOKButton, e);
        }

        private void v_RemoveOtherAppButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens if no entry is selected.
            string name = v_OtherAppListBox.SelectedItem as string;
            if (name == null)
            {
                return;
            }

            v_OtherAppListBox.Items.Remove(name);
            // An app added in this session and not yet saved is simply dropped from the pending
            // additions; otherwise its name is queued for removal on OK. Example: adding viewer
            // and then removing it leaves both lists empty.
            if (m_addAppList.RemoveAll(delegate(AppInfo app) { return app.Name == name; }) == 0)
            {
                m_removeAppList.Add(name);
            }
        }
        #endregion
    }
}
