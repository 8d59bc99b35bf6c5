using CA301UI;
using CA301UI.Base;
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

            settings.SetStartTransView(new BootManager(new string[0], "unused").StartTransView);
            Assert.Equal(StartView.AutoTransfer_All, settings.GetStartTransView());

            settings.SetStartTransView(new BootManager(new string[] { "/view:MyCamera_Sound" }, "unused").StartTransView);
            Assert.Equal(StartView.MyCamera_Sound, settings.GetStartTransView());
        }
    }
}
