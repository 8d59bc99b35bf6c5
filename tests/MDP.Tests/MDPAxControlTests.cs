/*
 * Drives the player control, hosted on a shown form, against tiny QuickTime files built byte by
 * byte. Each test gets a fresh instance: the constructor makes a temp folder, the controller and
 * the form, and Dispose undoes them in reverse. Positions travel in the player's standard units
 * and are turned into milliseconds with MDPStandard2MSec. The movies use a timescale of 1000, so a
 * duration given in milliseconds maps one to one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MDPAxLib;
using Xunit;

namespace MDP.Tests
{
    /// <summary>
    /// Drives the player control the way CA301UI's MDPPlayer does.
    /// </summary>
    public class MDPAxControlTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "mdptest-" + Guid.NewGuid().ToString("N"));
        private readonly Form m_form = new Form();
        private readonly MDPAxControl m_formPlayer = new MDPAxControl();
        private IMDPController m_ctl;
        /// <summary>
        /// Every state reported through PlayStateChanged, in order, so a test can check the last
        /// one after playback ends.
        /// </summary>
        private readonly List<PlayerState> m_states = new List<PlayerState>();

        public MDPAxControlTests()
        {
            Directory.CreateDirectory(m_dir);
            // The controller is obtained first because every later line uses m_ctl.
            Assert.False(m_formPlayer.CreateIMDPController(out m_ctl).IsError);
            m_form.Controls.Add(m_formPlayer);
            m_form.Show();
            m_ctl.PlayStateChanged += (sender, state) => m_states.Add(state);
            m_ctl.put_dblClkScreenChange(false);
            m_ctl.put_screenMode(ScreenMode.MDP_SM_DISPLAY);
            m_ctl.put_stretchToFit(true);
        }

        public void Dispose()
        {
            // The controller is destroyed through the control before the form holding it is
            // disposed; the call also clears m_ctl, which the next line checks.
            Assert.False(m_formPlayer.DestroyIMDPController(ref m_ctl).IsError);
            Assert.Null(m_ctl);
            m_form.Dispose();
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// Builds a box: a four-byte big-endian size counting the eight header bytes plus every
        /// part, the four-letter type, then the parts. With its 100 bytes, Box("mvhd", mvhd) gets a
        /// size of 108.
        /// </summary>
        private static byte[] Box(string type, params byte[][] parts)
        {
            MemoryStream ms = new MemoryStream();
            int size = 8;
            foreach (byte[] p in parts) size += p.Length;
            ms.Write(BE(size), 0, 4);
            ms.Write(System.Text.Encoding.ASCII.GetBytes(type), 0, 4);
            foreach (byte[] p in parts) ms.Write(p, 0, p.Length);
            return ms.ToArray();
        }

        private static byte[] BE(int v)
        {
            return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        // A QuickTime movie with just its header: mvhd, a video track and a sound track.
        private string WriteMovie(int durationMsec, int width, int height)
        {
            byte[] mvhd = new byte[100];
            Array.Copy(BE(1000), 0, mvhd, 12, 4);           // timescale
            Array.Copy(BE(durationMsec), 0, mvhd, 16, 4);   // duration
            byte[] video = new byte[84];
            // Track width and height are 16.16 fixed point, hence the shift: a width of 64 is
            // written as 64 << 16.
            Array.Copy(BE(width << 16), 0, video, 76, 4);
            Array.Copy(BE(height << 16), 0, video, 80, 4);
            byte[] sound = new byte[84];
            sound[36] = 1;                                   // volume 1.0
            string path = Path.Combine(m_dir, "MVI_0001.MOV");
            using (FileStream fs = File.Create(path))
            {
                foreach (byte[] box in new[] {
                    Box("ftyp", System.Text.Encoding.ASCII.GetBytes("qt  "), new byte[4]),
                    Box("moov", Box("mvhd", mvhd), Box("trak", Box("tkhd", video)), Box("trak", Box("tkhd", sound))),
                    Box("mdat", new byte[16]) })
                {
                    fs.Write(box, 0, box.Length);
                }
            }
            return path;
        }

        private long PositionMSec()
        {
            long pos;
            Assert.False(m_ctl.get_currentPosLong(out pos).IsError);
            return m_ctl.MDPStandard2MSec(pos);
        }

        private PlayerState State()
        {
            PlayerState state;
            Assert.False(m_ctl.get_playState(out state).IsError);
            return state;
        }

        [Fact]
        public void PlayPauseSeekStopAndEndFollowTheClock()
        {
            Assert.False(m_ctl.put_autoStart(false).IsError);
            Assert.False(m_ctl.put_URL(WriteMovie(1500, 64, 48)).IsError);
            long duration;
            m_ctl.get_Duration(out duration);

            Assert.False(m_ctl.play().IsError);
            Assert.Equal(PlayerState.MDP_STATE_PLAYING, State());
            Thread.Sleep(200);
            Assert.False(m_ctl.pause().IsError);
            // After about 200 ms of play the paused position lies between 150 ms, allowing for
            // timer slack, and 1500 ms, the movie's end.
            long paused = PositionMSec();
            Assert.InRange(paused, 150, 1500);
            // A reading 100 ms later must match exactly, so the clock stands still while paused.
            Thread.Sleep(100);
            Assert.Equal(paused, PositionMSec());

            // seeking is clamped to the movie
            Assert.False(m_ctl.set_currentPosLong(duration + m_ctl.MSec2MDPStandard(5000)).IsError);
            // 5000 ms past the end reads back as the 1500 ms end; -1 below reads back as 0.
            Assert.Equal(1500, PositionMSec());
            Assert.False(m_ctl.set_currentPosLong(-1).IsError);
            Assert.Equal(0, PositionMSec());

            // Previous(): stop, then back to 0
            Assert.False(m_ctl.set_currentPosLong(m_ctl.MSec2MDPStandard(700)).IsError);
            Assert.False(m_ctl.stop().IsError);
            Assert.False(m_ctl.set_currentPosLong(0).IsError);
            // After stop and a seek to 0 the movie stays open, not unloaded.
            Assert.Equal(PlayerState.MDP_STATE_OPEN, State());
            Assert.Equal(0, PositionMSec());

            // the end, at twice the speed, is reported as a state change
            Assert.False(m_ctl.put_rate(2.0).IsError);
            // From 1400 ms only 100 ms of media remain, about 50 ms at rate 2.0, so the 150 ms
            // sleep leaves room for the end to be reached.
            Assert.False(m_ctl.set_currentPosLong(m_ctl.MSec2MDPStandard(1400)).IsError);
            Assert.False(m_ctl.play().IsError);
            Thread.Sleep(150);
            Assert.Equal(PlayerState.MDP_STATE_RECEIVEEOD, State());
            // The handler from the constructor must also have recorded the end as its latest
            // state.
            Assert.Equal(PlayerState.MDP_STATE_RECEIVEEOD, m_states[m_states.Count - 1]);
            Assert.Equal(1500, PositionMSec());

            // playing again starts over
            Assert.False(m_ctl.play().IsError);
            // Playing from the end restarts near 0; up to 500 ms allows for time passing at double
            // rate.
            Assert.InRange(PositionMSec(), 0, 500);
        }

        [Fact]
        public void MissingFileGivesInvalidArgument()
        {
            // The path lies in the test folder but is never written.
            MDPError err = m_ctl.put_URL(Path.Combine(m_dir, "MVI_9999.MOV"));
            Assert.True(err.IsError);
            Assert.Equal(MDPErrorID.MDP_ERROR_INVALIDARG, err.ErrorID);
            long duration;
            Assert.True(m_ctl.get_Duration(out duration).IsError);
        }
    }
}
