/*
 * Checks BootManager's start rules: a running copy under one name refuses a second copy, both
 * copies see one alert flag, and command-line switches pick the start view and device. The first
 * copy runs in its own process through BootProcess. That process prints its boot result, then
 * answers each input line with its alert flag, so the test drives it line by line.
 */
using System;
using System.Diagnostics;
using CA301UI;
using CA301UI.Base;
using Xunit;

namespace CA301UI.Tests
{
    public class BootManagerTests
    {
        [Fact]
        public void SecondCopyIsRefusedWhileTheFirstRunsAndSharesTheAlertFlag()
        {
            // A fresh name for each run, 32 hex digits without hyphens, so no other copy or
            // earlier run holds it.
            string name = "CA301UITest_" + Guid.NewGuid().ToString("N");
            using (Process first = BootProcess.Start(name))
            {
                // Waiting for OK ensures the first copy has booted before the second one checks.
                Assert.Equal("OK", first.StandardOutput.ReadLine());

                BootManager second = new BootManager(new string[0], name);
                BootManager.BootType bootType;
                UIError err = second.BootCheck(out bootType);
                Assert.Equal(UIErrorID.ERROR_HAS_ALREADY_STARTED_SAME_EXE, err.ErrorID);

                // The flag is set in this process and read back in the other, so both copies of
                // one name share it.
                second.SetAlertFlag(true);
                first.StandardInput.WriteLine("alert");
                Assert.Equal("True", first.StandardOutput.ReadLine());
                second.SetAlertFlag(false);
                first.StandardInput.WriteLine("alert");
                Assert.Equal("False", first.StandardOutput.ReadLine());

                // Closing input ends the child's read loop, and waiting for exit frees the name
                // before the third check.
                first.StandardInput.Close();
                first.WaitForExit();
            }

            // Once the first copy has ended, a new copy starts.
            BootManager third = new BootManager(new string[0], name);
            BootManager.BootType type;
            Assert.False(third.BootCheck(out type).IsError);
        }

        [Fact]
        public void CommandLineGivesStartViewAndDevice()
        {
            BootManager bm = new BootManager(new string[] { "/view:CameraToPC", "/device:CAM01" }, "unused");
            string name;
            Assert.False(bm.GetDeviceInternalNameFromSelector(out name).IsError);
            Assert.Equal("CAM01", name);
            Assert.Equal(StartView.CameraToPC, bm.StartTransView);

            // An unknown view falls back to ToolMenu, and with no /device switch the device name
            // comes back null.
            bm = new BootManager(new string[] { "/view:NoSuchView" }, "unused");
            bm.GetDeviceInternalNameFromSelector(out name);
            Assert.Null(name);
            Assert.Equal(StartView.ToolMenu, bm.StartTransView);
        }
    }

    /// <summary>
    /// Runs this test assembly as a second process that boots under the given name, answers
    /// "alert" with its alert flag and ends when its input closes.
    /// </summary>
    public static class BootProcess
    {
        public static Process Start(string name)
        {
            // CodeBase, not Location: the test runner may run a shadow copy without the references beside it.
            string exe = new Uri(typeof(BootProcess).Assembly.CodeBase).LocalPath;
            // Under Mono the assembly runs through the mono launcher with its path quoted;
            // elsewhere it runs directly.
            ProcessStartInfo info = Type.GetType("Mono.Runtime") != null
                ? new ProcessStartInfo("mono", "\"" + exe + "\" " + name)
                : new ProcessStartInfo(exe, name);
            // Shell execute must be off for the standard streams to be redirected.
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        public static int Main(string[] args)
        {
            BootManager bm = new BootManager(new string[0], args[0]);
            BootManager.BootType bootType;
            UIError err = bm.BootCheck(out bootType);
            Console.WriteLine(err.IsError ? err.ErrorID.ToString() : "OK");
            // Each line is answered with True or False; a null read, once the parent closes input,
            // ends the loop.
            while (Console.ReadLine() != null)
            {
                bool isAlert;
                bm.GetAlertFlag(out isAlert);
                Console.WriteLine(isAlert);
            }
            // Keeps the BootManager reachable until input closes, so the garbage collector cannot
            // reclaim it while the loop runs.
            GC.KeepAlive(bm);
            return 0;
        }
    }
}
