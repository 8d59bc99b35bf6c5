/*
 * Routes navigation on a settings window. The constructor shows the initial V5110 view, then
 * subscribes one handler per button event on V5100_SettingWindow. Each handler passes a fixed view
 * identifier to TransView, which forwards it to the window's own TransView. The identifiers cover
 * the overall, organize-image and camera-to-PC pages and their sub-pages, the save-location and
 * add-application dialogs with their OK actions, and closing the window. The controller keeps no
 * state besides the window reference, so what each identifier displays is decided entirely by the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonServiceFramework;
using C3SUtilNameSpace;
using CA301UI.Setting.View;
namespace CA301UI.Setting.Controller
{
    class SettingController : IController
    {
        #region メンバ変数
        // 設定ウインドウインスタンス
        private V5100_SettingWindow m_settingWindow;
        #endregion

        public SettingController(V5100_SettingWindow setting)
        {
            // The window must be stored before TransView runs, because TransView dereferences it;
            // a null window throws at that call.
            this.m_settingWindow = setting;

            // 「全体」の初期画面
            TransView("V5110");

            // The initial view is shown before any handler is attached, so the window is already
            // on V5110 when the first button event can arrive. Each subscription is made once and
            // none is removed here, so the handlers stay live for as long as the window's events
            // hold this controller.
            this.m_settingWindow.SelectedOverallButton += new EventHandler(this.TransOverallEventHandler);
            this.m_settingWindow.SelectedOrganizeImageButton += new EventHandler(this.TransOrganizeImageEventHandler);
            this.m_settingWindow.SelectedCameraToPCButton += new EventHandler(this.TransCameraToPCEventHandler);

            this.m_settingWindow.SelectedOverallGeneralButton += new EventHandler(this.TransOverallGeneralEventHandler);
            this.m_settingWindow.SelectedOverallDisplayButton += new EventHandler(this.TransOverallDisplayEventHandler);
            this.m_settingWindow.SelectedOverallConnectingCameraButton += new EventHandler(this.TransOverallConnectingCameraEventHandler);
            
            this.m_settingWindow.SelectedCameraToPCAutoButton += new EventHandler(this.TransCameraToPCAutoEventHandler);
            this.m_settingWindow.SelectedCameraToPCLocationButton += new EventHandler(this.TransCameraToPCLocationEventHandler);
            this.m_settingWindow.SelectedCameraToPCProcessButton += new EventHandler(this.TransCameraToPCProcessEventHandler);
            
            // OK and Cancel both route to CloseWindow, so the controller passes the same
            // identifier for either button.
            this.m_settingWindow.SelectedOKButton += new EventHandler(this.TransOKEventHandler);
            this.m_settingWindow.SelectedCancelButton += new EventHandler(this.TransCancelEventHandler);

            // The dialog-open and dialog-OK subscriptions use identifiers that name actions rather
            // than pages; the window decides what opening or confirming each dialog does.
            this.m_settingWindow.SelectedCameraToPCLocationDialogButton += new EventHandler(this.TransCameraToPCLocationDialogEventHandler);
            this.m_settingWindow.SelectedCameraToPCLoacationDialogOKButton += new EventHandler(this.TransCameraToPCLoacationDialogOKEventHandler);

            this.m_settingWindow.SelectedAddOtherAppDialogButton += new EventHandler(this.TransAddOtherAppDialogEventHandler);
            this.m_settingWindow.SelectedAddOtherAppDialogOKButton += new EventHandler(this.TransAddOtherAppOKEventHandler);
        }

        /// <summary>
        /// TransView acts only on the listed identifiers. V5100 is redirected to V5110, every other
        /// listed identifier is passed through unchanged, and an unknown or null string falls to
        /// default and does nothing.
        /// </summary>
        public void TransView(string nextViewId)
        {
            switch (nextViewId)
            {
                // Example: a request for V5100 reaches the window as V5110, the same page the
                // constructor shows first.
                case "V5100":
                    m_settingWindow.TransView("V5110");
                    break;
                case "V5110":
                    m_settingWindow.TransView("V5110");
                    break;
                case "V5111":
                    m_settingWindow.TransView("V5111");
                    break;
                case "V5112":
                    m_settingWindow.TransView("V5112");
                    break;
                case "V5113":
                    m_settingWindow.TransView("V5113");
                    break;
                case "V5120":
                    m_settingWindow.TransView("V5120");
                    break;
                case "V5130":
                    m_settingWindow.TransView("V5130");
                    break;
                case "V5131":
                    m_settingWindow.TransView("V5131");
                    break;
                case "V5132":
                    m_settingWindow.TransView("V5132");
                    break;
                case "V5134":
                    m_settingWindow.TransView("V5134");
                    break;
                case "CameraToPCLocationDialogOpen":
                    m_settingWindow.TransView("CameraToPCLocationDialogOpen");
                    break;
                case "CameraToPCLocationDialogOK":
                    m_settingWindow.TransView("CameraToPCLocationDialogOK");
                    break;
                case "AddOtherAppDialogOpen":
                    m_settingWindow.TransView("AddOtherAppDialogOpen");
                    break;
                case "AddOtherAppDialogOK":
                    m_settingWindow.TransView("AddOtherAppDialogOK");
                    break;
                case "CloseWindow":
                    m_settingWindow.TransView("CloseWindow");
                    break;
                default:
                    break;
            }
        }
        private void TransCloseWindowEventHandler(object sender, EventArgs e)
        {
            TransView("CloseWindow");
        }
        private void TransOverallEventHandler(object sender, EventArgs e)
        {
            TransView("V5110");
        }
        private void TransOrganizeImageEventHandler(object sender, EventArgs e)
        {
            TransView("V5120");
        }
        private void TransCameraToPCEventHandler(object sender, EventArgs e)
        {
            TransView("V5130");
        }
        private void TransOverallGeneralEventHandler(object sender, EventArgs e)
        {
            TransView("V5111");
        }
        private void TransOverallDisplayEventHandler(object sender, EventArgs e)
        {
            TransView("V5112");
        }
        private void TransOverallConnectingCameraEventHandler(object sender, EventArgs e)
        {
            TransView("V5113");
        }
        private void TransCameraToPCAutoEventHandler(object sender, EventArgs e)
        {
            TransView("V5131");
        }
        private void TransCameraToPCLocationEventHandler(object sender, EventArgs e)
        {
            TransView("V5132");
        }
        private void TransCameraToPCProcessEventHandler(object sender, EventArgs e)
        {
            TransView("V5134");
        }
        private void TransCameraToPCLocationDialogEventHandler(object sender, EventArgs e)
        {
            TransView("CameraToPCLocationDialogOpen");
        }
        private void TransCameraToPCLoacationDialogOKEventHandler(object sender, EventArgs e)
        {
            TransView("CameraToPCLocationDialogOK");
        }
        /// <summary>
        /// OK and Cancel end in the same CloseWindow request, so no save-or-discard choice is made
        /// at this level.
        /// </summary>
        private void TransOKEventHandler(object sender, EventArgs e)
        {
            TransView("CloseWindow");
        }
        private void TransCancelEventHandler(object sender, EventArgs e)
        {
            TransView("CloseWindow");
        }
        private void TransAddOtherAppDialogEventHandler(object sender, EventArgs e)
        {
            TransView("AddOtherAppDialogOpen");
        }
        /// <summary>
        /// The add-application OK action reaches the window as AddOtherAppDialogOK, matching the
        /// identifier the window receives for this event.
        /// </summary>
        private void TransAddOtherAppOKEventHandler(object sender, EventArgs e)
        {
            TransView("AddOtherAppDialogOK");
        }
    }
}
