/*
 * Drives the uploader's main window through its own handlers and dialogs and checks what ends up
 * in its upload list, its dialogs and the upload folder. Each test builds media files in a Sandbox
 * and starts the program with Start. It adds files with Add, the way the Add button would. The
 * upload tests then go through SignIn, which stops at the consent dialog, so the caller must
 * accept or cancel it. The nested App reads the form's members back as strings by member path.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Uploader.Tests
{
	/// <summary>Adding, editing, signing in and uploading, through the main window's own handlers.</summary>
	public class UploadJobTests
	{
		/// <summary>
		/// Type name that Driver matches against the open forms to find the main window.
		/// </summary>
		private const string MAIN = "MainWindow";

		internal static UploaderHost Start()
		{
			UploaderHost host = new UploaderHost();
			// If Main threw, Driver.Error holds the exception text, so a failed wait reports why.
			Assert.True(host.App.WaitForm(MAIN), host.App.Error);
			return host;
		}

		/// <summary>What the Add button does once files are chosen.</summary>
		internal static void Add(UploaderHost host, params string[] paths)
		{
			// The cast makes the array one argument; without it, the params array would be the
			// string[] itself and each path would become a separate argument.
			host.App.Call(MAIN, "AddListFromPath", (object)paths);
			// The string is passed as is, and Driver turns it into an enum value by Enum.Parse
			// when the parameter is an enum.
			host.App.Call(MAIN, "UpdateControl", "UISTATE_ADD");
		}

		/// <summary>A movie with its own thumbnail and one AVI with a THM beside it.</summary>
		internal static string[] TwoMovies(Sandbox box)
		{
			MediaFiles.Mov(box.File("clip1.mov"), 12.5, MediaFiles.Jpeg(160, 120, 6));
			MediaFiles.Avi(box.File("clip2.avi"), 65);
			File.WriteAllBytes(box.File("clip2.thm"), MediaFiles.Jpeg(160, 120));
			return new[] { box.File("clip1.mov"), box.File("clip2.avi") };
		}

		/// <summary>
		/// Opens the login dialog with the upload button, fills it in, and returns once the consent
		/// dialog shows, leaving it open.
		/// </summary>
		internal static void SignIn(UploaderHost host, string id, bool save)
		{
			host.App.Click(MAIN, "uploadBtn");
			Assert.True(host.App.WaitForm("LoginDialog"), "login " + host.App.Forms());
			// An empty id can't sign in.
			Assert.Equal("False", host.App.Get("LoginDialog", "button_Login.Enabled"));
			host.App.Set("LoginDialog", "textBox_ID.Text", id);
			host.App.Set("LoginDialog", "textBox_Pass.Text", "secret");
			// The bool passes through Driver's conversion unchanged to the Checked property.
			host.App.Set("LoginDialog", "checkBox_Save.Checked", save);
			host.App.Click("LoginDialog", "button_Login");
			Assert.True(host.App.WaitForm("ConsentDialog"), "consent " + host.App.Forms());
		}

		[Fact]
		public void AddTwoMoviesAndAnUnsupportedFileThenDeleteOne()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = Start())
			{
				File.WriteAllText(box.File("notes.txt"), "not a movie");
				// notes.txt goes in last, so it is the third item and the one selected afterwards
				// (SelectedIndex 2).
				Add(host, TwoMovies(box).Concat(new[] { box.File("notes.txt") }).ToArray());
				App app = new App(host);
				Assert.Equal("3", app["m_uploadData.DataAry.Count"]);
				// The text file is kept in the list but is not marked for upload.
				Assert.Equal(new[] { "True", "True", "False" }, app.Items("IsUpload"));
				Assert.Equal(new[] { "(00'13\")", "(01'05\")" }, app.Items("PlayBackTime").Take(2));
				Assert.DoesNotContain("", app.Items("CaptureDate").Take(2));
				// clip1's 160x120 thumbnail is turned by its EXIF orientation 6.
				Assert.Equal("120", app["m_uploadData.DataAry[0].Thumnail.Width"]);
				Assert.Equal("2", app["uploadListBox.SelectedIndex"]);
				// The delete handler works on the selected item, so notes.txt at index 2 is
				// removed and the two movies stay.
				host.App.Call(MAIN, "dellBtn_Click", null, EventArgs.Empty);
				Assert.Equal(new[] { "clip1.mov", "clip2.avi" }, app.Items("FileName"));
			}
		}

		[Fact]
		public void EditTitleDescriptionPublicAndApplyToAllThenEmptyTitleIsRefused()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = Start())
			{
				Add(host, TwoMovies(box));
				App app = new App(host);
				host.App.Set(MAIN, "titleTextBox.Text", "At the sea");
				// The "@" prefix makes Driver pass the form's descTextBox object rather than the
				// string.
				host.App.Set(MAIN, "ActiveControl", "@descTextBox");
				host.App.Set(MAIN, "descTextBox.Text", "Waves and wind");
				host.App.Set(MAIN, "publicLevelCheckBox.Checked", true);
				// Edits go to whichever item is selected, so its index is read rather than
				// assumed.
				int i = int.Parse(app["uploadListBox.SelectedIndex"]);
				Assert.Equal("At the sea", app["m_uploadData.DataAry[" + i + "].Title"]);
				Assert.Equal("Waves and wind", app["m_uploadData.DataAry[" + i + "].Description"]);
				Assert.Equal("True", app["m_uploadData.DataAry[" + i + "].IsPublic"]);
				host.App.Set(MAIN, "shareCheckBox.Checked", true);
				// Setting Checked does not raise Click, so the handler is called by hand with the
				// checkbox as sender.
				host.App.Call(MAIN, "shareCheckBox_Click", "@shareCheckBox", EventArgs.Empty);
				Assert.Equal("True", app["m_uploadData.IsShare"]);
				Assert.Equal("Waves and wind", app["m_uploadData.ShareData.Description"]);
				Assert.Equal("True", app["m_uploadData.ShareData.IsPublic"]);
				// With an empty title the upload button shows an error, and the short 500 ms wait
				// confirms that no login dialog follows.
				host.App.Set(MAIN, "titleTextBox.Text", "");
				host.App.Click(MAIN, "uploadBtn");
				Assert.True(host.App.WaitForm("UIErrorDialog"));
				Assert.Equal("The title cannot be only spaces or tabs.", host.App.Get("UIErrorDialog", "label_Message.Text"));
				Assert.False(host.App.WaitForm("LoginDialog", 500));
			}
		}

		[Fact]
		public void UploadSignsInAndSendsTheMoviesWithTheirInformation()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = Start())
			{
				Add(host, TwoMovies(box));
				SignIn(host, "alice", false);
				host.App.Set("ConsentDialog", "checkBox_Consent.Checked", true);
				host.App.Click("ConsentDialog", "button_OK");
				Assert.True(host.App.WaitForm("CompletionDialog"));
				Assert.Equal("All movies were uploaded.", host.App.Get("CompletionDialog", "label_Result.Text"));
				host.App.Click("CompletionDialog", "button_OK");
				Assert.Equal(new FileInfo(box.File("clip1.mov")).Length, new FileInfo(Path.Combine(box.UploadFolder, "clip1.mov")).Length);
				string info = File.ReadAllText(Path.Combine(box.UploadFolder, "clip2.avi.txt"));
				Assert.Contains("Title: clip2", info);
				Assert.Contains("Keywords: Movie Uploader,clip2", info);
				Assert.Contains("Category: Other", info);
				Assert.Contains("Public: False", info);
			}
		}

		[Fact]
		public void CancelDuringProgressStopsTheUpload()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = Start())
			{
				// 200L << 20 is 209,715,200 bytes, large enough that the progress dialog is still
				// open when cancel is clicked.
				MediaFiles.Mov(box.File("big.mov"), 30, MediaFiles.Jpeg(160, 120), mdatSize: 200L << 20);
				Add(host, box.File("big.mov"));
				SignIn(host, "alice", false);
				host.App.Set("ConsentDialog", "checkBox_Consent.Checked", true);
				host.App.Click("ConsentDialog", "button_OK");
				Assert.True(host.App.WaitForm("ProgressDialog"));
				host.App.Click("ProgressDialog", "cancelBtn");
				Assert.True(host.App.WaitForm("CompletionDialog"));
				Assert.Equal("No movie was uploaded.", host.App.Get("CompletionDialog", "label_Result.Text"));
				Assert.False(File.Exists(Path.Combine(box.UploadFolder, "big.mov")));
				// After the cancel, the item is left as UPLOADABLE.
				Assert.Equal("UPLOADABLE", new App(host)["m_uploadData.DataAry[0].ItemState"]);
			}
		}

		[Fact]
		public void SavedSignInIsReadBackOnTheNextStart()
		{
			using (Sandbox box = new Sandbox())
			{
				string[] movies = TwoMovies(box);
				using (UploaderHost host = Start())
				{
					Add(host, movies);
					SignIn(host, "alice", true);
					// Cancelling consent means nothing is uploaded, but the sign-in with save
					// ticked has been made.
					host.App.Click("ConsentDialog", "button_Cancel");
					Assert.True(host.App.WaitClosed("ConsentDialog"), "closed " + host.App.Forms());
					host.App.CloseAll();
					// Closing the window saves the sign-in.
					string config = Path.Combine(box.Root, "config");
					// Polls up to 200 times at 100 ms, about 20 seconds, for the config file to
					// appear anywhere under the sandbox config folder.
					for (int i = 0; i < 200 && Directory.GetFiles(config, "configration.xml", SearchOption.AllDirectories).Length == 0; i++)
					{
						System.Threading.Thread.Sleep(100);
					}
					Assert.Contains("saveFlag=\"true\"", File.ReadAllText(Directory.GetFiles(config, "configration.xml", SearchOption.AllDirectories)[0]));
				}
				// A second host starts a fresh AppDomain, so the login values can only come from
				// what was saved.
				using (UploaderHost host = Start())
				{
					Add(host, movies);
					host.App.Click(MAIN, "uploadBtn");
					Assert.True(host.App.WaitForm("LoginDialog"), "login again " + host.App.Forms());
					Assert.Equal("alice", host.App.Get("LoginDialog", "textBox_ID.Text"));
					Assert.Equal("secret", host.App.Get("LoginDialog", "textBox_Pass.Text"));
					Assert.Equal("True", host.App.Get("LoginDialog", "checkBox_Save.Checked"));
				}
			}
		}

		/// <summary>Reads the main window's members.</summary>
		internal class App
		{
			private readonly UploaderHost m_host;

			public App(UploaderHost host) { m_host = host; }

			public string this[string path] { get { return m_host.App.Get(MAIN, path); } }

			/// <summary>
			/// Reads the item count first, then one member per index. Values come back as ToString
			/// results, so bools read "True" or "False".
			/// </summary>
			public string[] Items(string member)
			{
				int count = int.Parse(this["m_uploadData.DataAry.Count"]);
				return Enumerable.Range(0, count).Select(i => this["m_uploadData.DataAry[" + i + "]." + member]).ToArray();
			}
		}
	}
}
