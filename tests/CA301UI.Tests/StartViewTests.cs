using System.IO;
using CA301UI;
using Xunit;

namespace CA301UI.Tests
{
    public class StartViewTests
    {
        /// <summary>
        /// App.OnStartup hands BootManager's start view to AppSettings.SetStartTransView, and
        /// _MainWindow_Loaded asks GetStartTransView: the command line wins over the auto-import
        /// setting, which wins over the saved start-up screen (both set by the settings window).
        /// </summary>
        [Fact]
        public void CommandLineBeatsAutoImportWhichBeatsSavedStartScreen()
        {
            AppSettings settings = new AppSettings();
            UserSetting user;
            settings.GetDefaultUserSetting(out user);
            user.startView = StartView.Print;
            settings.SetUserSetting(user);
            Assert.Equal(StartView.Print, settings.GetStartTransView());

            user.isAutoCameraToPC = true;
            user.cameraToPCObject = AppSettings.CameraToPCObject.AllImage;
            settings.SetUserSetting(user);
            Assert.Equal(StartView.AutoTransfer_All, settings.GetStartTransView());

            settings.SetStartTransView(StartView.MyCamera_Sound);
            Assert.Equal(StartView.MyCamera_Sound, settings.GetStartTransView());
        }

        /// <summary>
        /// The settings window's OK removes the programs taken off its list by name; a program
        /// sharing its path with an earlier entry must not take that entry's path with it.
        /// </summary>
        [Fact]
        public void RemovingAProgramKeepsTheOtherNamesOnTheirPaths()
        {
            AppSettings settings = new AppSettings();
            settings.AddExecutionApplication(new AppInfo("Viewer", "/opt/viewer.exe", AppSettings.ExecAppType.Others));
            settings.AddExecutionApplication(new AppInfo("Editor", "/opt/editor.exe", AppSettings.ExecAppType.Others));
            settings.AddExecutionApplication(new AppInfo("Viewer 2", "/opt/viewer.exe", AppSettings.ExecAppType.Others));
            settings.RemoveExecutionApplication("Viewer 2");
            Assert.Equal(new[] { "Viewer=/opt/viewer.exe", "Editor=/opt/editor.exe" },
                         System.Array.ConvertAll(settings.execAppList, app => app.Name + "=" + app.Path));
        }

        /// <summary>
        /// The settings window's OK (V5100_SettingWindow._ApplySetting) writes AppSettings.xml at
        /// once; the next start loads it and starts the auto import, runs the added program after
        /// import and keeps the chosen destination instead of the default one.
        /// </summary>
        [Fact]
        public void SettingsOkIsSavedAndReadAtTheNextStart()
        {
            string xmlPath = Path.Combine(MainWindow_Controller.M_APP_FILEPATH, "AppSettings.xml");
            byte[] saved = File.Exists(xmlPath) ? File.ReadAllBytes(xmlPath) : null;
            try
            {
                AppSettings settings = new AppSettings();
                settings.LoadAppSettings();
                UserSetting user;
                settings.GetUserSetting(out user);
                user.startView = StartView.OrganizeImage;
                user.isAutoCameraToPC = true;
                user.cameraToPCObject = AppSettings.CameraToPCObject.UntransferImage;
                user.isExecApp = true;
                user.execAppType = AppSettings.ExecAppType.Others;
                user.execAppName = "Viewer";
                settings.SetUserSetting(user);
                settings.RemoveExecutionApplication("Viewer");
                settings.AddExecutionApplication(new AppInfo("Viewer", "/opt/viewer.exe", AppSettings.ExecAppType.Others));
                settings.isDefaultTransPath = false;
                settings.SaveAppSettings();

                AppSettings next = new AppSettings();
                next.LoadAppSettings();
                Assert.Equal(StartView.AutoTransfer_Untrans, next.GetStartTransView());
                Assert.Equal("Viewer", next.execAppName);
                Assert.Equal(new[] { "/opt/viewer.exe" }, System.Array.ConvertAll(next.execAppList, app => app.Path));
                Assert.False(next.isDefaultTransPath);
            }
            finally
            {
                if (saved != null)
                {
                    File.WriteAllBytes(xmlPath, saved);
                }
                else
                {
                    File.Delete(xmlPath);
                }
            }
        }
    }
}
