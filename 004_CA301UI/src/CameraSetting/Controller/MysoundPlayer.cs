/*
 * Previews a WAV file by reading its format and data chunks through the winmm MMIO functions and
 * playing them on the default output device. PlayWave first stops any sound still playing, waiting
 * briefly for the stop notice. _PlayWave then moves to the dispatcher thread that created the
 * object and runs, in order: open the file, query and open the device, write one buffer. A window
 * hook turns the device's MM_WOM_DONE message either into a signal for that waiting caller or into
 * an EndWave call that releases the device. All handles live in fields guarded by one lock, and
 * IsPlaying is true exactly while the device handle is non-zero.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Threading;


namespace CA301UI.CameraSetting.Controller
{
    // 音声再生制御クラス(WorkThreadのメソッド内で生成しないと、スレッド跨ぎでハンドルが取れない)
    public class MySoundPlayer : DispatcherObject, IDisposable
    {
        #region コンストラクタ

        /// <summary>
        /// Creates a player with no window hook and no buffer. _PlayWave allocates the buffer on
        /// first use, but without a hook MM_WOM_DONE is never seen, so IsPlaying stays true after a
        /// sound ends until EndWave is called.
        /// </summary>
        public MySoundPlayer()
        {
        }

        /// <summary>
        /// Hooks the window that is later passed to waveOutOpen for callbacks, and allocates the 64
        /// KB sample buffer up front. The object binds to the dispatcher of the constructing
        /// thread, and all playback is marshalled there.
        /// </summary>
        public MySoundPlayer(IntPtr windowHandle)
        {
            _RegisterWindowProc(windowHandle);
            _AllocWaveBuff();
        }

        #endregion // コンストラクタ

        #region DLLインポート

        // MMIO

        // WAVEFORMATEX構造体
        private struct WAVEFORMATEX
        {
            /// <summary>
            /// Fields follow the native WAVEFORMATEX order, so mmioRead can fill the struct
            /// straight from the fmt chunk bytes and waveOutOpen can take it by reference.
            /// </summary>
            public UInt16 wFormatTag;
            public UInt16 nChannels;
            public UInt32 nSamplesPerSec;
            public UInt32 nAvgBytesPerSec;
            public UInt16 nBlockAlign;
            public UInt16 wBitsPerSample;
            public UInt16 cbSize;
        }

        // MMCKINFO構造体
        private struct MMCKINFO
        {
            /// <summary>
            /// ckid selects the chunk that mmioDescend seeks with MMIO_FINDCHUNK, and fccType the
            /// form type it seeks with MMIO_FINDRIFF. After a successful descend, ckSize holds the
            /// chunk's data size.
            /// </summary>
            public UInt32 ckid;
            public UInt32 ckSize;
            public UInt32 fccType;
            public UInt32 dwDataOffset;
            public UInt32 dwFlags;
        }

        // MMIOINFO構造体
        private struct MMIOINFO
        {
            /// <summary>
            /// Only ever passed zero-filled to mmioOpen, so no custom I/O procedure or buffer is
            /// requested.
            /// </summary>
            public UInt32 dwFlags;
            public UInt32 fccIOProc;
            public UInt32 pIOProc;
            public UInt32 wErrorRet;
            public IntPtr htask;
            public Int32 cchBuffer;
            public string pchBuffer;
            public string pchNext;
            public string pchEndRead;
            public string pchEndWrite;
            public Int32 lBufOffset;
            public Int32 lDiskOffset;
            public UInt32 adwInfo1;
            public UInt32 adwInfo2;
            public UInt32 adwInfo3;
            public UInt32 dwReserved1;
            public UInt32 dwReserved2;
            public IntPtr hmmio;
        }

        // mmioOpen関数
        [DllImport("winmm.dll", EntryPoint = "mmioOpenA")]
        static extern IntPtr mmioOpen(string fileName, ref MMIOINFO lpmmioinfo, UInt32 openFlags);
        // mmioAscend関数
        [DllImport("winmm.dll")]
        static extern UInt32 mmioAscend(IntPtr hmmio, ref MMCKINFO lpck, UInt32 flags);
        // mmioDescend関数
        [DllImport("winmm.dll")]
        static extern UInt32 mmioDescend(IntPtr hmmio, ref MMCKINFO lpck, ref MMCKINFO lpckParent, UInt32 flags);
        /// <summary>
        /// Same entry point with the parent passed as 0, for the top-level descend that has no
        /// parent chunk.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mmioDescend")]
        static extern UInt32 mmioDescendParent(IntPtr hmmio, ref MMCKINFO lpck, UInt32 x, UInt32 flags);
        // mmioRead関数
        [DllImport("winmm.dll")]
        static extern Int32 mmioRead(IntPtr hmmio, ref WAVEFORMATEX pch, Int32 cch);
        /// <summary>
        /// Overload that reads raw bytes into unmanaged memory, used for the sample data.
        /// </summary>
        [DllImport("winmm.dll")]
        static extern Int32 mmioRead(IntPtr hmmio, IntPtr pch, Int32 cch);
        // mmioClose関数
        [DllImport("winmm.dll")]
        static extern UInt32 mmioClose(IntPtr hmmio, UInt32 closeFlags);

        /// <summary>
        /// Result codes of the open and play steps. The values up to MMIOERR_BAD_FORMAT come from
        /// _OpenWaveFile, MMIOERR_CANNOTAUDIODEVICE comes from _InitPlayWave when the device
        /// rejects the format or cannot open, and ERROR covers the other failures.
        /// </summary>
        public enum MMIOERR : uint
        {
            NOERROR                = (0),
            MMIOERR_FILENOTFOUND   = (1),
            MMIOERR_OUTOFMEMORY    = (2),
            MMIOERR_CANNOTOPEN     = (3),
            MMIOERR_CANNOTCLOSE    = (4),
            MMIOERR_CANNOTREAD     = (5),
            MMIOERR_CANNOTWRITE    = (6),
            MMIOERR_CANNOTSEEK     = (7),
            MMIOERR_CANNOTEXPAND   = (8),
            MMIOERR_CHUNKNOTFOUND  = (9),
            MMIOERR_UNBUFFERED     = (10),
            MMIOERR_PATHNOTFOUND   = (11),
            MMIOERR_ACCESSDENIED   = (12),
            MMIOERR_SHARINGVIOLATION = (13),
            MMIOERR_NETWORKERROR   = (14),
            MMIOERR_TOOMANYOPENFILES =  (15),
            MMIOERR_INVALIDFILE    = (16),
            MMIOERR_BAD_FORMAT     = (17),
            MMIOERR_CANNOTAUDIODEVICE = (18),
            ERROR                  = (19),
        }

        // mmioOpen関数の引数uOpenセレクタフラグ
        private enum MMFILEMODE : uint
        {
            MMIO_READ = 0x00000000, // Open file for reading only
            MMIO_WRITE = 0x00000001, // Open file for write only
            MMIO_READWRITE = 0x00000002, // Open file for reading and writing
        }

        // mmioDescend関数の引数ucPathフラグ
        private enum MMDESCEND : uint
        {
            MMIO_FINDCHUNK = 0x0010, // Chunk ID  の検索
            MMIO_FINDRIFF = 0x0020, // RIFF チャンクの検索
            MMIO_FINDLIST = 0x0040, // list チャンクの検索
        }

        // WAVE API
        [DllImport("winmm.dll")]
        static extern UInt32 waveOutOpen(
            IntPtr phwi,
            uint uDeviceID,
            ref WAVEFORMATEX pwfx,
            uint dwCallback,
            uint dwInstance,
            uint fdwOpen);
        /// <summary>
        /// Takes the handle by reference so the opened device handle is written into m_hWaveOut.
        /// The first overload passes a null handle pointer for WAVE_FORMAT_QUERY calls.
        /// </summary>
        [DllImport("winmm.dll")]
        static extern UInt32 waveOutOpen(
            ref IntPtr phwi,
            uint uDeviceID,
            ref WAVEFORMATEX pwfx,
            uint dwCallback,
            uint dwInstance,
            uint fdwOpen);
        [DllImport("winmm.dll")]
        static extern UInt32 waveOutClose(IntPtr hwo);

        /// <summary>
        /// WAVE_FORMAT_QUERY asks only whether the device supports the format, WAVE_MAPPER picks
        /// the default output device, and CALLBACK_WINDOW makes the driver post MM_WOM_* messages
        /// to the window handle given as dwCallback.
        /// </summary>
        private static readonly UInt16 WAVE_FORMAT_PCM = 1;
        private static readonly UInt32 MMSYSERR_NODRIVER = 6;
        private static readonly UInt32 WAVE_FORMAT_QUERY = 0x00000001;
        private static readonly UInt32 WAVE_MAPPER = 0xFFFFFFFF;
        private static readonly UInt32 CALLBACK_WINDOW = 0x00010000;

        [DllImport("winmm.dll")]
        static extern UInt32 waveOutPrepareHeader(IntPtr hwo, IntPtr pwh, UInt32 cbwh);
        [DllImport("winmm.dll")]
        static extern UInt32 waveOutUnprepareHeader(IntPtr hwo, IntPtr pwh, UInt32 cbwh);
        [DllImport("winmm.dll")]
        static extern UInt32 waveOutWrite(IntPtr hwo, IntPtr pwh, UInt32 cbwh);
        [DllImport("winmm.dll")]
        static extern UInt32 waveOutReset(IntPtr hwo);
        // WAVEHDR構造体
        private struct WAVEHDR
        {
            /// <summary>
            /// The driver updates dwFlags after prepare and write, and _StopPlayWave reads it to
            /// decide whether the header can be unprepared.
            /// </summary>
            public IntPtr       lpData;
            public UInt32       dwBufferLength;
            public UInt32      dwBytesRecorded;
            public UInt32      dwUser;
            public UInt32      dwFlags;
            public UInt32      dwLoops;
            public IntPtr       lpNext;
            public UInt32      reserved;
        }

        /// <summary>
        /// Bits of WAVEHDR.dwFlags: DONE once the driver is finished with the buffer, PREPARED
        /// after waveOutPrepareHeader.
        /// </summary>
        private static readonly UInt32 WHDR_DONE = 0x00000001;
        private static readonly UInt32 WHDR_PREPARED = 0x00000002;

        // WORK

        // MM_化メッセージ関係の定数
        private const int MM_WOM_OPEN = 0x3BB;
        private const int MM_WOM_CLOSE = 0x3BC;
        /// <summary>
        /// Posted to the hooked window when the written buffer finishes or is handed back by
        /// waveOutReset. WindowProc reacts only to this message.
        /// </summary>
        private const int MM_WOM_DONE = 0x3BD;

        // 内部メソッド
        private uint _CloseWaveFile()
        {
            // Returns the mmioClose result, or 0 when no file is open. The handle is cleared
            // either way, so a second call does nothing.
            uint mmioRC = 0;

            if (m_hmmio != IntPtr.Zero)
            {
                mmioRC = mmioClose(m_hmmio, 0);
                m_hmmio = IntPtr.Zero;
            }
            return mmioRC;
        }

        private MMIOERR _OpenWaveFile(System.IO.FileStream checkWaveStream)
        {
            MMIOERR mmioErr = MMIOERR.NOERROR;
            MMCKINFO mmckRIFFChunk = new MMCKINFO();
            MMCKINFO mmckChildChunk = new MMCKINFO();

            // Only one file at a time: a handle left open by a previous play makes this fail
            // instead of being replaced. EndWave clears it.
            if (m_hmmio != IntPtr.Zero)
            {
                return MMIOERR.MMIOERR_CANNOTOPEN;
            }
            // 渡されたストリームのファイルがない場合は、開かずにエラーを返す
            if (!File.Exists(checkWaveStream.Name))
            {
                // Only the stream's path and length are used. mmioOpen reopens the file by path,
                // so the stream itself is never read from.
                return MMIOERR.MMIOERR_FILENOTFOUND;
            }

            #region 念のためにファイルサイズを記録
            Int64 fileSize = checkWaveStream.Length;
            #endregion

            uint mmioRC;
            MMIOINFO mmioinfo = new MMIOINFO();

            string filePath = checkWaveStream.Name;
            // A zero handle means the open failed and nothing needs closing.
            IntPtr hmmio = mmioOpen(filePath, ref mmioinfo, (uint)MMFILEMODE.MMIO_READ);
            if (hmmio.ToInt32() == 0)
            {
                mmioErr = MMIOERR.MMIOERR_CANNOTOPEN;
                return mmioErr;
            }
            m_hmmio = hmmio;
            // FOURCC packs 'W','A','V','E' into 0x45564157. With MMIO_FINDRIFF the descend looks
            // for a RIFF chunk of that form type and leaves the position inside it.
            mmckRIFFChunk.fccType = _mmioFOURCC('W', 'A', 'V', 'E');
            mmioRC = mmioDescendParent(m_hmmio, ref mmckRIFFChunk, 0,
                (uint)MMDESCEND.MMIO_FINDRIFF);
            if (mmioRC != 0)
            {
                _CloseWaveFile();
                mmioErr = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return mmioErr;
            }

            // Searches the RIFF chunk's children for the fmt chunk. On success the position is at
            // its data and ckSize is its length.
            mmckChildChunk.ckid = _mmioFOURCC('f', 'm', 't', ' ');
            mmioRC = mmioDescend(m_hmmio, ref mmckChildChunk, ref mmckRIFFChunk,
                (uint)MMDESCEND.MMIO_FINDCHUNK);
            if (mmioRC != 0)
            {
                _CloseWaveFile();
                mmioErr = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return mmioErr;
            }

            WAVEFORMATEX wfx = new WAVEFORMATEX();
            // Reads no more than the native struct size and no more than the chunk holds. For
            // example, a plain 16-byte PCM fmt chunk reads 16 bytes and leaves cbSize at its zero
            // default.
            Int32 cbExpectedSize = (Int32)Math.Min(mmckChildChunk.ckSize, Marshal.SizeOf(wfx)); //需要计算结构体的长度
            Int32 cbActualSize = mmioRead(m_hmmio, ref wfx, cbExpectedSize);
            if (cbActualSize != cbExpectedSize)
            {
                _CloseWaveFile();
                mmioErr = MMIOERR.MMIOERR_CANNOTREAD;
                return mmioErr;
            }
            // Kept in a field because _InitPlayWave opens the device with it later.
            m_wfxWaveForm = wfx;
            // Only uncompressed PCM is accepted, and below only mono. The file stays open on these
            // two returns, and the EndWave call in _PlayWave closes it.
            if (m_wfxWaveForm.wFormatTag != WAVE_FORMAT_PCM)
            {
                mmioErr = MMIOERR.MMIOERR_BAD_FORMAT;
                return mmioErr;
            }

            if (m_wfxWaveForm.nChannels != 1)
            {
                mmioErr = MMIOERR.MMIOERR_BAD_FORMAT;
                return mmioErr;
            }

            // Moves the position past the end of the fmt chunk, so the next search within the RIFF
            // chunk starts after it.
            mmioAscend(m_hmmio, ref mmckChildChunk, 0);
            mmckChildChunk.ckid = _mmioFOURCC('d', 'a', 't', 'a');
            // On success the position is at the first sample byte, which is where _SetWaveOutData
            // reads from.
            mmioRC = mmioDescend(m_hmmio, ref mmckChildChunk, ref mmckRIFFChunk, (uint)MMDESCEND.MMIO_FINDCHUNK);
            if (mmioRC != 0)
            {
                _CloseWaveFile();
                mmioErr = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return mmioErr;
            }
            // Full data chunk size. _SetWaveOutData reads and plays at most the first 64 KB of it.
            m_dataSize = mmckChildChunk.ckSize;
            //再生したいWAVEFORMATEXは、スレッドが跨がるため取得できないため、グローバル変数で保持しておく必要がある

            return mmioErr;
        }

        private MMIOERR _InitPlayWave(uint uDevID, IntPtr hWnd)
        {
            // Query call: checks the format against the device without opening it, so a missing or
            // unsuitable device is reported before any handle exists.
            uint ret = waveOutOpen(IntPtr.Zero, uDevID, ref m_wfxWaveForm, 0, 0, WAVE_FORMAT_QUERY);
            if (ret != 0)
            {
                return MMIOERR.MMIOERR_CANNOTAUDIODEVICE; //デフォルトオーディオ再生デバイスない時のcase Cannot play back this sound.とは別。
            }

            // A device that is still open means the previous play was not ended, so this refuses
            // rather than overwrite that handle.
            if (m_hWaveOut != IntPtr.Zero)
            {
                return MMIOERR.ERROR;
            }
            // Opens the device with a window callback so the finish notice arrives as MM_WOM_DONE
            // on hWnd. The handle goes straight into m_hWaveOut, which makes IsPlaying true from
            // here on.
            ret = waveOutOpen(ref m_hWaveOut, uDevID, ref m_wfxWaveForm, (uint)(int)hWnd, 0, CALLBACK_WINDOW);
            if (ret != 0)
            {
                return MMIOERR.MMIOERR_CANNOTAUDIODEVICE;
            }
            return MMIOERR.NOERROR;
        }

        private bool _EndPlayWave()
        {
            if (m_hWaveOut == IntPtr.Zero)
            {
                return true;
            }
            // The handle is cleared even if waveOutClose fails, so IsPlaying turns false either
            // way.
            uint Ret = waveOutClose(m_hWaveOut);
            m_hWaveOut = IntPtr.Zero;
            if (Ret != 0)
            {
                return false;
            }
            return true;
        }

        private bool _StartPlayWave()
        {
            // No open device is treated as success.
            if (m_hWaveOut == IntPtr.Zero)
            {
                return true;
            }
            UInt32 rc;
            WAVEHDR wavehdr;
            // Fills the header with up to 64 KB from the data chunk. It is copied to the unmanaged
            // header m_pWavehdr, which is what gets prepared and written, so _StopPlayWave can
            // check its flags later.
            if (!_SetWaveOutData(out wavehdr))
            {
                return false;
            }
            m_wavehdr = wavehdr;
            Marshal.StructureToPtr(m_wavehdr, m_pWavehdr, false);
            //waveOutPrepareHeader, waveOutWriteを呼ばないと、WAVEHDRにMMシステムで状態が変わらず
            //DONEメッセージが返ってこない。
            rc = waveOutPrepareHeader(m_hWaveOut, m_pWavehdr, (uint)Marshal.SizeOf(m_wavehdr));
            // The return reflects the write result. The whole sound goes out as one buffer that
            // plays asynchronously, and this method returns at once.
            rc = waveOutWrite(m_hWaveOut, m_pWavehdr, (uint)Marshal.SizeOf(m_wavehdr));
            if (rc != 0)
            {
                return false;
            }
            return true;
        }

        private void _StopPlayWave()
        {
            // Without a device there is nothing to stop, so any waiter in PlayWave is released at
            // once instead of running into its timeout.
            if (m_hWaveOut == IntPtr.Zero)
            {
                if (m_waitDoneSoundEvent != null)
                {
                    m_waitDoneSoundEvent.Set();  //イベント状態に更新する（EndWaveメソッド終了へ）
                }
                return;
            }
            // Reset stops output and hands the pending buffer back marked done, which also posts
            // MM_WOM_DONE. If the reset fails, the waiter is released here instead.
            UInt32 rc = waveOutReset(m_hWaveOut);
            if (rc != 0)
            {
                if (m_waitDoneSoundEvent != null)
                {
                    m_waitDoneSoundEvent.Set();//イベント状態に更新する（EndWaveメソッド終了へ）
                }
                return;
            }
            // Unprepares only a header that was prepared and is finished, which is the normal
            // state after a successful reset.
            m_wavehdr = (WAVEHDR)Marshal.PtrToStructure(m_pWavehdr, typeof(WAVEHDR));
            if ((m_wavehdr.dwFlags & WHDR_PREPARED) != 0 //WHDR_PREPAREDはバッファが準備済みかどうか
                               &&
                               (m_wavehdr.dwFlags & WHDR_DONE) != 0) //WHDR_DONEはバッファの再生が終わったかどうか
            {
                rc = waveOutUnprepareHeader(m_hWaveOut, m_pWavehdr, (uint)Marshal.SizeOf(m_wavehdr));
            }
        }

        private bool _SetWaveOutData(out WAVEHDR wavehdr)
        {
            wavehdr = new WAVEHDR();
            wavehdr.lpData = m_waveBuff;
            // The smaller of buffer size and data size: a 100000-byte data chunk gives 65536, a
            // 3000-byte one gives 3000, and an empty chunk gives 0 and fails.
            Int32 length = (Int32)Math.Min((Int64)WAVE_BUFF_SIZE, (Int64)m_dataSize);
            if (length <= 0)
            {
                return false;
            }
            // Reads from the current file position, which _OpenWaveFile left at the start of the
            // data chunk.
            Int32 actualRead = mmioRead(m_hmmio, wavehdr.lpData, length);
            if (actualRead != length)
            {
                return false;
            }
            wavehdr.dwBufferLength = (uint)actualRead;
            return true;
        }

        private bool _AllocWaveBuff()
        {
            // Unmanaged memory, so the pointer does not move while the driver plays from it. Only
            // _FreeWaveBuff, run from Dispose, frees it.
            m_waveBuff = Marshal.AllocHGlobal(WAVE_BUFF_SIZE);
            m_pWavehdr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WAVEHDR)));
            Marshal.StructureToPtr(new WAVEHDR(), m_pWavehdr, false);
            if (m_waveBuff == IntPtr.Zero)
            {
                return false;
            }
            return true;
        }

        private bool _FreeWaveBuff()
        {
            // The pointer is cleared, so a second call does nothing.
            if (m_waveBuff != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_waveBuff);
                m_waveBuff = IntPtr.Zero;
            }
            if (m_pWavehdr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_pWavehdr);
                m_pWavehdr = IntPtr.Zero;
            }
            return true;
        }

        private UInt32 _mmioFOURCC(char ch0, char ch1, char ch2, char ch3)
        {
            // Packs the characters first-lowest; for example, 'd','a','t','a' gives 0x61746164.
            UInt32 dw = (((byte)ch0) | ((uint)(byte)ch1 << 8) |
                          ((uint)(byte)ch2 << 16) | ((uint)(byte)ch3 << 24));
            return dw;
        }

        #endregion // DLLインポート

        #region パブリックメソッド

        /// <summary>
        /// Stops a sound that is still playing before starting the new one, so two sounds never
        /// overlap.
        /// </summary>
        public void PlayWave(IntPtr hWnd, FileStream fileStream, CA301UI.Common.Controls.ViewStateType viewStateType)
        {
            if (this.IsPlaying())
            {
                // While this event exists, WindowProc signals it on MM_WOM_DONE instead of calling
                // EndWave, so the stop is not run twice.
                m_waitDoneSoundEvent = new ManualResetEvent(false);
                this.EndWave();
                // Waits at most 200 ms for the done notice. The result is not checked, so the new
                // sound starts either way.
                m_waitDoneSoundEvent.WaitOne(WAVEOUTRESET_DONE_TIMEOUT, false);
                lock (m_asyncObj_mySoundPlayer)
                {
                    m_waitDoneSoundEvent.Close();
                    // Cleared so that later MM_WOM_DONE messages go back to ending playback.
                    m_waitDoneSoundEvent = null;
                }
            }
            this._PlayWave(hWnd, fileStream, viewStateType);
        }

        /// <summary>
        /// Releases everything in order: stop and unprepare the buffer, close the device, then
        /// close the file. The reset must come before waveOutClose, which fails while a buffer is
        /// still queued. Calls from inside the lock in _PlayDWave work because Monitor locks are
        /// re-entrant on the same thread.
        /// </summary>
        public void EndWave()
        {
            lock (m_asyncObj_mySoundPlayer)
            {
                // After Dispose only the waiter is released, so PlayWave does not wait out its
                // full timeout on a disposed player.
                if (m_isDispose)
                {
                    if (m_waitDoneSoundEvent != null)
                    {
                        m_waitDoneSoundEvent.Set();  //理由があるので消さないように！
                    }
                    return;
                }
                _StopPlayWave();
                _EndPlayWave();
                _CloseWaveFile();
            }
        }

        // 再生中か判定する
        public bool IsPlaying()
        {
            bool ret = false;
            // True from waveOutOpen until EndWave closes the device, including after the sound has
            // finished if MM_WOM_DONE was not handled.
            lock (m_asyncObj_mySoundPlayer)
            {
                if (m_hWaveOut != System.IntPtr.Zero)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        #endregion // パブリックメソッド

        #region プライベートメソッド

        // スレッドをまたがらないようにしたい
        public void _PlayWave(IntPtr hWnd, FileStream fileStream, CA301UI.Common.Controls.ViewStateType viewStateType)
        {
            // Calls from other threads are re-sent synchronously to the dispatcher thread that
            // created the object, because the device is opened there with that thread's window
            // callback.
            if (!this.CheckAccess())
            {
                lock (m_asyncObj_mySoundPlayer)
                {
                    // Skips queuing for a disposed player or while the shared stop flag on
                    // CameraSettingController is set.
                    if (m_isDispose || CameraSettingController.m_isStopSound) return;
                }
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new PlayWaveEventHandler(this._PlayWave), hWnd, fileStream, viewStateType);
                return;
            }

            MMIOERR mmioErr = MMIOERR.NOERROR;
            bool ret = true;
          
            lock (m_asyncObj_mySoundPlayer)
            {
                // Checked again on the dispatcher thread, since Dispose or the stop flag may have
                // changed while the call was queued.
                if (m_isDispose || CameraSettingController.m_isStopSound) return;

                // Allocates the buffer lazily for players made with the default constructor.
                if (m_waveBuff == IntPtr.Zero && !_AllocWaveBuff())
                {
                    _PlayWaveShowAlertDialog(MMIOERR.ERROR, viewStateType);
                    return;
                }

                // Every file error, a wrong format included, is reported as ERROR, which shows the
                // cannot-play alert only in the LOCAL view. EndWave closes any file the failed
                // open left behind.
                mmioErr = _OpenWaveFile(fileStream);
                if (mmioErr != MMIOERR.NOERROR)
                {
                    this.EndWave();
                    _PlayWaveShowAlertDialog(MMIOERR.ERROR, viewStateType);
                    return;
                }

                // A device failure keeps its own code, so the no-audio-device alert shows.
                mmioErr = _InitPlayWave(WAVE_MAPPER, hWnd);
                if (mmioErr != MMIOERR.NOERROR)
                {
                    this.EndWave();
                    _PlayWaveShowAlertDialog(mmioErr, viewStateType);
                    return;
                }

                // After a successful start, the device and file stay open until MM_WOM_DONE
                // arrives or the next PlayWave or EndWave runs.
                ret = _StartPlayWave();
                if (!ret)
                {
                    this.EndWave();
                    _PlayWaveShowAlertDialog(MMIOERR.ERROR, viewStateType);
                    return;
                }

                return;
            }

        }

        private void _PlayWaveShowAlertDialog(MySoundPlayer.MMIOERR mmioErr, CA301UI.Common.Controls.ViewStateType viewStateType)
        {
            if (mmioErr != MySoundPlayer.MMIOERR.NOERROR)
            {
                // A missing device always raises an alert, whatever the view.
                if (mmioErr == MySoundPlayer.MMIOERR.MMIOERR_CANNOTAUDIODEVICE)
                {
                    MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_CustomizeNoAudioDevice_str",
                                                                                                ErrConfirmManager.IconModeType.Error,
                                                                                                ErrConfirmManager.ButtonModeType.OK);
                    return;
                }

                // All other failures raise an alert only in the LOCAL view and are silent
                // otherwise.
                if (viewStateType == CA301UI.Common.Controls.ViewStateType.LOCAL)
                {
                    MainWindow_Controller.ShowAlertDialog("ErrorDialog_v_Msg_CustomizeCannotPlaySound_str",
                                                                                                    ErrConfirmManager.IconModeType.Error,
                                                                                                    ErrConfirmManager.ButtonModeType.OK);
                }
            }
        }

        /// <summary>
        /// The flag is set under the lock, so a repeated or concurrent call returns early and
        /// _PlayWave and EndWave stop acting. Unhooking and freeing then run outside the lock.
        /// </summary>
        public void Dispose()
        {
            lock (m_asyncObj_mySoundPlayer)
            {
                if (m_isDispose)
                {
                    return;
                }
                _StopPlayWave();
                _EndPlayWave();
                _CloseWaveFile();
                m_isDispose = true;
            }
            // Marshals itself to the dispatcher thread when called from elsewhere, such as the
            // finalizer thread.
            _UnRegisterWindowProc();
            _FreeWaveBuff();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs Dispose only if it was never called, because Dispose calls SuppressFinalize.
        /// </summary>
        ~MySoundPlayer()
        {
            Dispose();
        }

        #endregion // プライベートメソッド

        #region プライベートメンバメソッド

        // デレゲートの定義
        private delegate void PlayWaveEventHandler(IntPtr hWnd, FileStream fileStream, CA301UI.Common.Controls.ViewStateType viewStateType);

        // メソッド定義
        #region ウィンドウプロシジャをフックするメソッドとそれを外すメソッド
        // ウィンドウプロシジャをフックする
        private void _RegisterWindowProc(IntPtr windowHandle)
        {
            // A zero handle leaves the player without a hook, so it never sees MM_WOM_DONE.
            if (windowHandle == System.IntPtr.Zero)
            {
                return;
            }
            // The delegate is kept in a field so the same instance can be passed to RemoveHook
            // later.
            m_hwndSourceHook = new HwndSourceHook(WindowProc);
            m_hwndSource = HwndSource.FromHwnd(windowHandle);
            m_hwndSource.AddHook(m_hwndSourceHook);
        }

        // ウィンドウプロシジャをフックしない
        private void _UnRegisterWindowProc()
        {
            // Other callers are dispatched synchronously to the thread that owns the HwndSource.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new voidDispatcher(_UnRegisterWindowProc));
                return;
            }

            // Both fields are cleared, so a second call does nothing.
            if (m_hwndSource != null && m_hwndSourceHook != null)
            {
                m_hwndSource.RemoveHook(m_hwndSourceHook);
                m_hwndSourceHook = null;
                m_hwndSource = null;
            }
        }
        private delegate void voidDispatcher();

        // ウィンドウプロシジャ
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // A waiting PlayWave is only signalled, since it runs EndWave itself. Otherwise
                // the sound ended on its own, and EndWave closes the device and file so IsPlaying
                // turns false.
                case MM_WOM_DONE:
                    lock (m_asyncObj_mySoundPlayer)
                    {
                        if (m_waitDoneSoundEvent != null)
                        {
                            m_waitDoneSoundEvent.Set();
                        }
                        else
                        {
                            EndWave();
                        }
                    }
                    break;

                case MM_WOM_OPEN:
                    break;

                case MM_WOM_CLOSE:
                    break;

                default:
                    break;
            }
            // handled stays false and zero is returned, so the window's own handling of the
            // message continues.
            return IntPtr.Zero;
        }

        #endregion

        #endregion // プライベートメンバメソッド

        #region プライベートメンバ変数
        // 定数
        private static readonly int WAVE_BUFF_SIZE = 64 * 1024;     // バッファのサイズ 64K
        private static readonly int WAVEOUTRESET_DONE_TIMEOUT = 200; // waveOutResetでWHDR_DONEが発生しないとき（再生中に新しい音声ファイルを再生開始する時）の待ち時間
       
        /// <summary>
        /// Guards the handles, buffer and dispose flag shared by the calling thread, the dispatcher
        /// thread and WindowProc.
        /// </summary>
        private readonly object m_asyncObj_mySoundPlayer = new object();

        // 音声再生制御クラスメンバ
        private bool m_isDispose = false;
        
        // WAVE API メンバ
        private IntPtr m_hWaveOut = IntPtr.Zero;
        /// <summary>
        /// Format read from the fmt chunk and reused for both waveOutOpen calls.
        /// </summary>
        private WAVEFORMATEX m_wfxWaveForm;
        private WAVEHDR m_wavehdr;                     // 音声再生データの塊、不要時は解除する
        private uint m_dataSize = 0;                   // 再生することが可能な音声データの容量

        // MMIO API メンバ
        private IntPtr m_hmmio = IntPtr.Zero;
        // 再生データ用バッファ
        private IntPtr m_waveBuff = IntPtr.Zero;
        // ドライバに渡すWAVEHDR用の固定バッファ
        private IntPtr m_pWavehdr = IntPtr.Zero;

        // ウィンドウプロシジャの再生終了通知受取用
        private HwndSource m_hwndSource = null;
        private HwndSourceHook m_hwndSourceHook = null;

        // その他
        private ManualResetEvent m_waitDoneSoundEvent = null;
        #endregion // プライベートメンバ変数

    }
}
