// Stand-in for the movie player engine (the ActiveX renderer whose wrapper is AxMDPLib).
// There is no COM here: MDPAxLib's control creates this class directly. It renders
// nothing: it opens a file by URL, reads its header (MDPPlayerMediaProp), hands out a
// blank first frame of the video's size as a PNG, and keeps a play position that
// follows the clock times the rate. The end of the movie is found when the state or
// the position is read, and PlayStateChange is raised then, on the calling thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MDPLib;

namespace AxMDPLib
{
    public class MDPPlayerEngine : IMDPDispatch6
    {
        /// <summary>
        /// Raised with the new MDPPLAYERSTATE when the play state changes.
        /// </summary>
        public event IMDPPlayerEvents_PlayStateChangeEventHandler PlayStateChange;

        private string m_url = string.Empty;
        private MDPPlayerMediaProp m_mediaProp;
        private MDPPLAYERSTATE m_state = MDPPLAYERSTATE.STATE_NONE;
        private long m_basePos;                 // 100 ns, position when the clock was last started
        private readonly Stopwatch m_clock = new Stopwatch();
        private double m_rate = 1.0;
        private int m_autoStart;
        private int m_fullScreen;
        private int m_stretchToFit;
        private int m_dblClkScreenChange;
        private int m_screenMode;
        private int m_rotateAngle;
        private int m_volume;
        private int m_muteState;
        private string m_backgroundText = string.Empty;
        private readonly Dictionary<int, object> m_config = new Dictionary<int, object>();

        public void put_URL(string bstrURL)
        {
            Close();
            if (string.IsNullOrEmpty(bstrURL))
            {
                return;
            }
            if (!File.Exists(bstrURL))
            {
                throw new FileNotFoundException("media file not found", bstrURL);
            }
            m_mediaProp = MDPPlayerMediaProp.Read(bstrURL);
            m_url = bstrURL;
            SetState(MDPPLAYERSTATE.STATE_STOP);
            if (m_autoStart != 0)
            {
                play();
            }
        }

        public string get_URL() { return m_url; }

        private void Close()
        {
            m_clock.Reset();
            m_basePos = 0;
            m_mediaProp = null;
            m_url = string.Empty;
            SetState(MDPPLAYERSTATE.STATE_NONE);
        }

        private void CheckOpen()
        {
            if (m_mediaProp == null)
            {
                throw new InvalidOperationException("no media file is open");
            }
        }

        private void SetState(MDPPLAYERSTATE state)
        {
            if (m_state == state)
            {
                return;
            }
            m_state = state;
            if (PlayStateChange != null)
            {
                PlayStateChange((int)state);
            }
        }

        // The position follows the clock while playing; at the end the movie completes.
        private long Position()
        {
            if (m_mediaProp == null)
            {
                return 0;
            }
            long duration = (long)m_mediaProp.get_Duration();
            long pos = m_basePos + (long)(m_clock.Elapsed.Ticks * m_rate);
            if (m_state == MDPPLAYERSTATE.STATE_PLAY && pos >= duration)
            {
                m_clock.Reset();
                m_basePos = duration;
                SetState(MDPPLAYERSTATE.STATE_PLAYCOMPLETED);
            }
            return Math.Min(pos, duration);
        }

        private void Rebase(long pos)
        {
            m_basePos = pos;
            if (m_clock.IsRunning)
            {
                m_clock.Restart();
            }
            else
            {
                m_clock.Reset();
            }
        }

        public void play()
        {
            CheckOpen();
            long pos = Position();
            if (m_state == MDPPLAYERSTATE.STATE_PLAY)
            {
                return;
            }
            if (pos >= (long)m_mediaProp.get_Duration())
            {
                pos = 0;
            }
            m_basePos = pos;
            m_clock.Restart();
            SetState(MDPPLAYERSTATE.STATE_PLAY);
        }

        public void stop()
        {
            CheckOpen();
            m_clock.Reset();
            m_basePos = 0;
            SetState(MDPPLAYERSTATE.STATE_STOP);
        }

        public void pause()
        {
            CheckOpen();
            long pos = Position();
            if (m_state != MDPPLAYERSTATE.STATE_PLAY)
            {
                return;
            }
            m_clock.Reset();
            m_basePos = pos;
            SetState(MDPPLAYERSTATE.STATE_PAUSE);
        }

        public MDPPLAYERSTATE get_playState()
        {
            Position();
            return m_state;
        }

        public long get_currentPosLong() { return Position(); }

        public void set_currentPosLong(long llPos)
        {
            CheckOpen();
            Position();
            Rebase(Math.Max(0, Math.Min(llPos, (long)m_mediaProp.get_Duration())));
            if (m_state == MDPPLAYERSTATE.STATE_PLAYCOMPLETED)
            {
                SetState(MDPPLAYERSTATE.STATE_STOP);
            }
        }

        public void put_currentPosition(double dCurrentPosition) { set_currentPosLong((long)(dCurrentPosition * 10000000)); }
        public double get_currentPosition() { return get_currentPosLong() / 10000000.0; }

        public void put_rate(double dRate)
        {
            if (dRate <= 0)
            {
                throw new ArgumentOutOfRangeException("dRate");
            }
            long pos = Position();
            m_rate = dRate;
            Rebase(pos);
        }

        public double get_rate() { return m_rate; }

        public MDPMediaProp get_mediaProp() { return m_mediaProp; }

        // A blank first frame of the video's size, PNG-encoded.
        public object get_FrameSample(long pos)
        {
            CheckOpen();
            uint width, height;
            m_mediaProp.get_VideoOriginalSize(out width, out height);
            if (width == 0 || height == 0)
            {
                throw new InvalidOperationException("the media file has no video");
            }
            using (Bitmap bmp = new Bitmap((int)width, (int)height))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Black);
                }
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        public object get_FrameSample(int format, long pos) { return get_FrameSample(pos); }

        public MDPFrameSample get_FrameSampleInterface(int format, long pos)
        {
            throw new NotSupportedException();
        }

        public void put_fullScreen(int iFullScreen) { m_fullScreen = iFullScreen; }
        public int get_fullScreen() { return m_fullScreen; }
        public void put_autoStart(int bAutoStart) { m_autoStart = bAutoStart; }
        public int get_autoStart() { return m_autoStart; }
        public void put_stretchToFit(int bEnabled) { m_stretchToFit = bEnabled; }
        public int get_stretchToFit() { return m_stretchToFit; }
        public void put_rotateAngle(int angle) { m_rotateAngle = angle; }
        public int get_rotateAngle() { return m_rotateAngle; }
        public void put_backgroundText(string bstrText) { m_backgroundText = bstrText; }
        public void put_backgroundBitmap(ref _userHBITMAP hBitmap) { }
        public void get_controlPanelSize(out int width, out int height) { width = 0; height = 0; }
        public void put_dblClkScreenChange(int bEnabled) { m_dblClkScreenChange = bEnabled; }
        public void get_mediaFileType(out int pMediaFlgs) { pMediaFlgs = 0; }
        public void put_screenMode(int screenMode) { m_screenMode = screenMode; }
        public int get_screenMode() { return m_screenMode; }
        public MDPSysProp get_systemProp() { return null; }
        public void put_volume(int volumePos) { m_volume = volumePos; }
        public int get_volume() { return m_volume; }
        public void put_muteState(int muteState) { m_muteState = muteState; }
        public int get_muteState() { return m_muteState; }
        public void get_MDPVersion(out ushort pMajor, out ushort pMinor, out ushort pBuild, out ushort pRevision)
        {
            pMajor = 0; pMinor = 0; pBuild = 0; pRevision = 0;
        }
        public void set_MDPConfig(int flag_key, object flag_value) { m_config[flag_key] = flag_value; }
        public object get_MDPConfig(int flag_key)
        {
            object value;
            m_config.TryGetValue(flag_key, out value);
            return value;
        }
    }
}
