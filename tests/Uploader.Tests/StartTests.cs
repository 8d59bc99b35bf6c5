/*
 * Starts the uploader through its own Main: alone, from a boot file, as a refused second copy, and
 * to show the version dialog. Each test runs inside a Sandbox. That lets it read the alert file
 * the running app writes and check that the boot file's cache folder is deleted. The alert file
 * reads 1 while one copy runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Uploader.Tests
{
	/// <summary>The ways the uploader starts, through its own Main.</summary>
	public class StartTests
	{
		[Fact]
		public void StartsAloneWithAnEmptyList()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = new UploaderHost())
			{
				Assert.True(host.App.WaitForm("MainWindow"), host.App.Error);
				Assert.Equal("0", host.App.Get("MainWindow", "m_uploadData.DataAry.Count"));
				Assert.Equal("True", host.App.Get("MainWindow", "addBtn.Visible"));
				Assert.Equal("False", host.App.Get("MainWindow", "uploadBtn.Enabled"));
				Assert.Equal("1", File.ReadAllText(box.AlertFile));
			}
		}

		[Fact]
		public void StartsFromBootFileAndDeletesItsCacheFolder()
		{
			using (Sandbox box = new Sandbox())
			{
				string cache = box.File("UploadFiles");
				Directory.CreateDirectory(cache);
				MediaFiles.Mov(Path.Combine(cache, "MVI_0001.MOV"), 12, MediaFiles.Jpeg(160, 120));
				string xml = Path.Combine(box.Root, "UploadList.xml");
				File.WriteAllText(xml, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadList.sample.xml"))
					.Replace("CACHE/UploadFiles/", cache + "/"));
				using (UploaderHost host = new UploaderHost("CW", xml))
				{
					Assert.True(host.App.WaitForm("MainWindow"), host.App.Error);
					Assert.Equal("1", host.App.Get("MainWindow", "m_uploadData.DataAry.Count"));
					Assert.Equal("MVI_0001.MOV", host.App.Get("MainWindow", "m_uploadData.DataAry[0].FileName"));
					// The 12-second movie is shown as (00'12").
					Assert.Equal("(00'12\")", host.App.Get("MainWindow", "m_uploadData.DataAry[0].PlayBackTime"));
					Assert.Equal("False", host.App.Get("MainWindow", "addBtn.Visible"));
					host.App.CloseAll();
					Assert.True(host.WaitExit());
				}
				// The cache folder is checked only after the process has exited.
				Assert.False(Directory.Exists(cache));
			}
		}

		[Fact]
		public void SecondCopyIsRefusedAndTheFirstComesForward()
		{
			using (Sandbox box = new Sandbox())
			using (Process first = Process.Start(new ProcessStartInfo("mono", "\"" + UploaderHost.ExePath + "\"") { UseShellExecute = false }))
			{
				try
				{
					// Polls up to 300 × 100 ms, 30 seconds, until the first copy's alert file
					// reads 1.
					for (int i = 0; i < 300 && !(File.Exists(box.AlertFile) && File.ReadAllText(box.AlertFile) == "1"); i++)
					{
						Thread.Sleep(100);
					}
					using (UploaderHost second = new UploaderHost())
					{
						Assert.True(second.App.WaitForm("UIErrorDialog"), second.App.Error);
						Assert.Equal("The application is already running.", second.App.Get("UIErrorDialog", "label_Message.Text"));
						// The file reads 3 while the refusal shows and returns to 1 once the
						// second copy exits.
						Assert.Equal("3", File.ReadAllText(box.AlertFile));
						second.App.Click("UIErrorDialog", "button_OK");
						Assert.True(second.WaitExit());
					}
					Assert.Equal("1", File.ReadAllText(box.AlertFile));
					string front = Path.ChangeExtension(box.AlertFile, ".front");
					// Waits up to 5 seconds for the .front file to be gone while the first copy
					// keeps running.
					for (int i = 0; i < 50 && File.Exists(front); i++)
					{
						Thread.Sleep(100);
					}
					Assert.False(File.Exists(front));
					Assert.False(first.HasExited);
				}
				finally
				{
					first.Kill();
				}
			}
		}

		[Fact]
		public void VersionDialogShowsVersionAndCopyright()
		{
			using (Sandbox box = new Sandbox())
			using (UploaderHost host = new UploaderHost())
			{
				Assert.True(host.App.WaitForm("MainWindow"), host.App.Error);
				// The menu handler is posted to the window rather than clicked.
				host.App.Post("MainWindow", "menuItem1_Click");
				Assert.True(host.App.WaitForm("VersionDialog"));
				Assert.Equal("Version 1.0.0", host.App.Get("VersionDialog", "label_Version.Text"));
				Assert.Equal("Copyright (C) the Movie Uploader authors", host.App.Get("VersionDialog", "label_Copyright.Text"));
			}
		}
	}
}
