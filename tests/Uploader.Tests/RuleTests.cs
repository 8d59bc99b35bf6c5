/*
 * Checks the uploader's rules on files, lengths, sizes, counts, titles and sign-in by starting the
 * app and reading its main window's state. Each test makes a Sandbox, starts the host and adds
 * files. It then reads members by path as strings through UploadJobTests.App or host.App. List
 * values come back in the order the files were added.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Uploader.Tests
{
	/// <summary>The rules the jobs rest on, through the main window's own checks.</summary>
	public class RuleTests
	{
		private const string MAIN = "MainWindow";

		[Fact]
		public void FileChecksDecideWhatCanBeUploaded()
		{
			// The sandbox is made before the host so the redirected data, config and service
			// folders are set when it starts.
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = UploadJobTests.Start())
			{
				byte[] thm = MediaFiles.Jpeg(160, 120);
				MediaFiles.Avi(box.File("a.avi"), 10);
				File.WriteAllBytes(box.File("a.thm"), thm);
				MediaFiles.Avi(box.File("b.avi"), 10);
				File.WriteAllBytes(box.File("c.crw"), new byte[64]);
				File.WriteAllBytes(box.File("c.thm"), thm);
				MediaFiles.Mov(box.File("d.mov"), 10, null, width: 1280, height: 720);
				// d.mov is 1280x720 and its THM 160x120; a 16:9 band 160 wide is 160 × 9 / 16 = 90
				// high, the height checked below.
				File.WriteAllBytes(box.File("d.thm"), thm);
				MediaFiles.Mov(box.File("e.mov"), 10, thm, edits: 2);
				MediaFiles.Mov(box.File("f.mov"), 10);
				File.WriteAllText(box.File("g.mp4"), "not a movie");
				// The names' order is the order of the IsUpload values. a.avi has a THM and b.avi
				// none. c.crw is raw. d.mov has only its THM and e.mov an embedded thumbnail but
				// two edits. f.mov has neither, and g.mp4 is text.
				string[] names = { "a.avi", "b.avi", "c.crw", "d.mov", "e.mov", "f.mov", "g.mp4" };
				UploadJobTests.Add(host, names.Select(box.File).ToArray());
				UploadJobTests.App app = new UploadJobTests.App(host);
				// AVI only with its THM; CRW never; MOV by its own thumbnail or its THM, not when edited.
				Assert.Equal(new[] { "True", "False", "False", "True", "False", "False", "False" }, app.Items("IsUpload"));
				// d.mov is 16:9, so its 4:3 THM is cut to the picture's band.
				Assert.Equal("90", app["m_uploadData.DataAry[3].Thumnail.Height"]);
			}
		}

		[Fact]
		public void LengthSizeAndCountLimits()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = UploadJobTests.Start())
			{
				byte[] thm = MediaFiles.Jpeg(160, 120);
				MediaFiles.Mov(box.File("600s.mov"), 600, thm);
				MediaFiles.Mov(box.File("601s.mov"), 600.5, thm);
				// 1L << 30 bytes of media data, made by lengthening the file rather than writing
				// it.
				MediaFiles.Mov(box.File("big.mov"), 10, thm, mdatSize: 1L << 30);
				UploadJobTests.Add(host, box.File("600s.mov"), box.File("601s.mov"), box.File("big.mov"));
				UploadJobTests.App app = new UploadJobTests.App(host);
				// 600 s passes and 600.5 s fails; the large file fails despite lasting 10 s.
				Assert.Equal(new[] { "True", "False", "False" }, app.Items("IsUpload"));
				string[] more = Enumerable.Range(0, 8).Select(i => box.File("m" + i + ".mov")).ToArray();
				foreach (string path in more)
				{
					MediaFiles.Mov(path, 5, thm);
				}
				UploadJobTests.Add(host, more);
				// Three files plus eight is eleven offered, and the list keeps ten, refused files
				// included.
				Assert.Equal("10", app["m_uploadData.DataAry.Count"]);
			}
		}

		[Fact]
		public void TextChecksRefuseShortBlankAndMarkupTitles()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = UploadJobTests.Start())
			{
				UploadJobTests.Add(host, UploadJobTests.TwoMovies(box));
				UploadJobTests.App app = new UploadJobTests.App(host);
				Assert.Equal("OK", host.App.Call(MAIN, "CheckText"));
				host.App.Set(MAIN, "titleTextBox.Text", "x");
				Assert.Equal("ERR_SHORT_TEXT_INPUT", host.App.Call(MAIN, "CheckText"));
				host.App.Set(MAIN, "titleTextBox.Text", " \t ");
				Assert.Equal("ERR_ONLY_SPACE_TAB_TEXT_INPUT", host.App.Call(MAIN, "CheckText"));
				host.App.Set(MAIN, "titleTextBox.Text", "a <b> c");
				Assert.Equal("OK", host.App.Call(MAIN, "CheckText"));
				// Markup passes the length and blank checks but is refused by the separate
				// invalid-character check.
				Assert.Equal("ERR_PROHIBIT_TEXT_INPUT", host.App.Call(MAIN, "CheckInvalidChar"));
				host.App.Set(MAIN, "titleTextBox.Text", new string('t', 70));
				// A 70-character title is stored cut to 60 in the selected item, whose index the
				// inner lookup reads.
				Assert.Equal(60, app["m_uploadData.DataAry[" + app["uploadListBox.SelectedIndex"] + "].Title"].Length);
			}
		}

		[Fact]
		public void SignInErrorIsShownAndNothingIsUploaded()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = UploadJobTests.Start())
			{
				// The service's folder can't be made under a file: the service is out of reach.
				File.WriteAllText(box.File("service"), "");
				// A plain file named service sits where the folder's parent should be, so the
				// folder cannot be created.
				System.Environment.SetEnvironmentVariable("ASF_UPLOAD_FOLDER", Path.Combine(box.File("service"), "x"));
				UploadJobTests.Add(host, UploadJobTests.TwoMovies(box));
				host.App.Click(MAIN, "uploadBtn");
				Assert.True(host.App.WaitForm("LoginDialog"));
				host.App.Set("LoginDialog", "textBox_ID.Text", "alice");
				host.App.Set("LoginDialog", "textBox_Pass.Text", "secret");
				host.App.Click("LoginDialog", "button_Login");
				Assert.True(host.App.WaitForm("UIErrorDialog"));
				Assert.Equal("Cannot connect to the network.", host.App.Get("UIErrorDialog", "label_Message.Text"));
				host.App.Click("UIErrorDialog", "button_OK");
				Assert.True(host.App.WaitClosed("UIErrorDialog"));
				// After the error, no consent dialog opens within 500 ms and the login flag stays
				// false.
				Assert.False(host.App.WaitForm("ConsentDialog", 500));
				Assert.Equal("False", host.App.Get(MAIN, "m_loginInfo.IsLogin"));
			}
		}
	}
}
