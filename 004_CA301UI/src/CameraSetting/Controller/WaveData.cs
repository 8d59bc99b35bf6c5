/*
 * Checks WAV files through the Windows multimedia API in winmm.dll. Both public methods open the
 * file named by the given stream, descend into the RIFF WAVE chunk and its fmt chunk, and read the
 * fmt fields into WAVEFORMATEX. CheckWaveFormat then requires mono PCM, a bit depth and sample
 * rate allowed for the chosen camera format, a data chunk, and limits on duration and file size.
 * CheckAudioDevice instead asks the wave mapper whether any output device can play that format.
 * Every exit closes the handle and reports the first failed check as an MMIOERR value.
 */
using System;
using System.Runtime.InteropServices;
using C3SUtilNameSpace;

namespace CA301UI.CameraSetting.Controller
{
    /// <summary>
    /// Waveデータ機能
    /// </summary>
    public class WaveData : IDisposable
    {
        /// <summary>
        /// MMA_WAVEFORMATタグフラグ
        /// WAVE_FORMAT_PCM : LINERPCM
        /// </summary>
        private static readonly ushort WAVE_FORMAT_PCM = 0x0001;

        /// <summary>
        /// デバイス番号
        /// </summary>
        private static readonly uint WAVE_MAPPER = 0xFFFFFFFF;

        /// <summary>
        /// waveOutOpenフラグ（フォーマット問い合わせ）
        /// </summary>
        private static readonly uint WAVE_FORMAT_QUERY = 0x0001;

        /// <summary>
        /// MMIOメッセージ・エラー定義
        /// </summary>
        public enum MMIOERR : uint
        {
            /// <summary>
            /// エラーなし
            /// </summary>
            NOERROR = 0x00000000,
            /// <summary>
            /// ファイル存在なし、または指定パスが間違っている
            /// </summary>
            MMIOERR_FILENOTFOUND,
            /// <summary>
            /// メモリ不足
            /// </summary>
            MMIOERR_OUTOFMEMORY,
            /// <summary>
            /// ファイルをオープンできない
            /// </summary>
            MMIOERR_CANNOTOPEN,
            /// <summary>
            /// ファイルをクローズできない
            /// </summary>
            MMIOERR_CANNOTCLOSE,
            /// <summary>
            /// ファイルをリード出来ない
            /// </summary>
            MMIOERR_CANNOTREAD,
            /// <summary>
            /// ファイルをライト出来ない
            /// </summary>
            MMIOERR_CANNOTWRITE,
            /// <summary>
            /// シークエラー
            /// </summary>
            MMIOERR_CANNOTSEEK,
            /// <summary>
            /// ファイル拡張エラー
            /// </summary>
            MMIOERR_CANNOTEXPAND,
            /// <summary>
            /// 指定のチャンクがファイル中に存在しない
            /// </summary>
            MMIOERR_CHUNKNOTFOUND,
            /// <summary>
            /// アンバッファードファイルである
            /// </summary>
            MMIOERR_UNBUFFERED,
            /// <summary>
            /// 指定パスが無い
            /// </summary>
            MMIOERR_PATHNOTFOUND,
            /// <summary>
            /// アクセスが許可されていない
            /// </summary>
            MMIOERR_ACCESSDENIED,
            /// <summary>
            /// シェアリングの違反
            /// </summary>
            MMIOERR_SHARINGVIOLATION,
            /// <summary>
            /// ネットワークエラー
            /// </summary>
            MMIOERR_NETWORKERROR,
            /// <summary>
            /// オープンしているファイルが多すぎる
            /// </summary>
            MMIOERR_TOOMANYOPENFILES,
            /// <summary>
            /// サポートされていないフォーマットである
            /// </summary>
            MMIOERR_INVALIDFILE,
            /// <summary>
            /// フォーマットが正しくない
            /// </summary>
            MMIOERR_BAD_FORMAT,
            /// <summary>
            /// 縮小再生に対応した機材、または対応したドライバではない
            /// </summary>
            MMIOERR_CANNOTAUDIODEVICE
        }

        /// <summary>
        /// data move to enum
        /// fccType MMIO_DEFAULTBUFFER  : buf size
        /// fccType MMIO_MAKEFOURCC     : fourCC type
        /// fccType MMFILE_MODE         : access mode
        /// </summary>
        private enum MMFILEMODE : uint
        {
            /// <summary>
            /// Read mode is zero, the same value both check methods pass literally as the mmioOpen
            /// flags.
            /// </summary>
            MMIO_READ = 0x00000000,
            MMIO_WRITE = 0x00000001,
            MMIO_READWRITE = 0x00000002
        }

        /// <summary>
        /// data move to enum
        /// fccType MMDESCEND : descend mode
        /// </summary>
        private enum MMDESCEND : uint
        {
            /// <summary>
            /// FINDRIFF finds the outer RIFF chunk by its form type, and FINDCHUNK finds fmt and
            /// data by chunk ID inside it.
            /// </summary>
            MMIO_FINDCHUNK = 0x00000010,
            MMIO_FINDRIFF = 0x00000020,
            MMIO_FINDLIST = 0x00000040
        }

        /// <summary>
        /// チャンク情報構造体
        /// </summary>
        private struct MMCKINFO
        {
            /// <summary>
            /// Before mmioDescend, ckid (or fccType for the RIFF search) names the chunk wanted. On
            /// success the call fills in ckSize and the data offset, and mmioAscend later uses this
            /// same structure to step out of the chunk.
            /// </summary>
            public uint ckid;
            public uint ckSize;
            public uint fccType;
            public uint dwDataOffset;
            public uint dwFlags;
        };

        /// <summary>
        /// MMIO Structure
        /// </summary>
        private struct MMIOINFO
        {
            /// <summary>
            /// Passed to mmioOpen freshly constructed, so every field starts at zero or null.
            /// </summary>
            public uint dwFlags;
            public uint fccIOProc;
            public uint pIOProc;
            public uint wErrorRet;
            public IntPtr htask;
            public int cchBuffer;
            public string pchBuffer;
            public string pchNext;
            public string pchEndRead;
            public string pchEndWrite;
            public int lBufOffset;
            public int lDiskOffset;
            public uint adwInfo1;
            public uint adwInfo2;
            public uint adwInfo3;
            public uint dwReserved1;
            public uint dwReserved2;
            public IntPtr hmmio;
        };

        /// <summary>
        /// WAVE_FORMATEX構造体
        /// </summary>
        private struct WAVEFORMATEX
        {
            /// <summary>
            /// Field order and sizes follow the fmt chunk layout, because mmioRead copies the
            /// chunk's raw bytes straight into this structure.
            /// </summary>
            public ushort wFormatTag;
            public ushort nChannels;
            public uint nSamplesPerSec;
            public uint nAvgBytesPerSec;
            public ushort nBlockAlign;
            public ushort wBitsPerSample;
            public ushort cbSize;
        }

        /// <summary>
        /// mmioOpen
        /// </summary>
        /// <param name="fileName">wavファイル名</param>
        /// <param name="lpmmioinfo">パッファ</param>
        /// <param name="openFlags">オープンフラグ</param>
        /// <returns>ハンドラ 0以上なら正常</returns>
        [DllImport("winmm.dll", EntryPoint = "mmioOpenA")]
        private static extern IntPtr mmioOpen(string fileName, ref MMIOINFO lpmmioinfo, uint openFlags);

        /// <summary>
        /// mmioDescend 親チャンクを読む時
        /// </summary>
        /// <param name="hmmio">mmioOpenで確保したデータストリームへのハンドル</param>
        /// <param name="lpck">チャンクの構造体</param>
        /// <param name="x">使わない(null)</param>
        /// <param name="flags">mmioディスセンドフラグ</param>
        /// <returns>0なら正常</returns>
        [DllImport("winmm.dll", EntryPoint = "mmioDescend")]
        private static extern uint mmioDescendParent(IntPtr hmmio, ref MMCKINFO lpck, uint x, uint flags);

        /// <summary>
        /// mmioDescend 子チャンクを読む時
        /// </summary>
        /// <param name="hmmio">mmioOpenで確保したデータストリームへのハンドル</param>
        /// <param name="lpck">チャンクの構造体</param>
        /// <param name="lpckParent">親チャンクの構造体</param>
        /// <param name="flags">mmioディスセンドフラグ</param>
        /// <returns>0なら正常</returns>
        [DllImport("winmm.dll", EntryPoint = "mmioDescend")]
        private static extern uint mmioDescend(IntPtr hmmio, ref MMCKINFO lpck, ref MMCKINFO lpckParent, uint flags);

        /// <summary>
        /// mmioAscend
        /// </summary>
        /// <param name="hmmio">mmioOpenで確保したデータストリームへのハンドル</param>
        /// <param name="lpck">チャンクの構造体</param>
        /// <param name="flags">mmioアセンドフラグ</param>
        /// <returns>0なら正常</returns>
        [DllImport("winmm.dll", EntryPoint = "mmioAscend")]
        private static extern uint mmioAscend(IntPtr hmmio, ref MMCKINFO lpck, uint flags);

        /// <summary>
        /// mmioRead
        /// </summary>
        /// <param name="hmmio">mmioOpenで確保したデータストリームへのハンドル</param>
        /// <param name="pch">読み込み先の構造体</param>
        /// <param name="cch">読み込むバイト数</param>
        /// <returns>読み込んだバイト数</returns>
        [DllImport("winmm.dll", EntryPoint = "mmioRead")]
        private static extern int mmioRead(IntPtr hmmio, ref WAVEFORMATEX pch, int cch);

        /// <summary>
        /// mmioClose
        /// </summary>
        /// <param name="hmmio">mmioOpenで確保したデータストリームへのハンドル</param>
        /// <param name="closeFlags">クローズフラグ</param>
        /// <returns>0なら正常</returns>
        [DllImport("winmm.dll", EntryPoint = "mmioClose")]
        private static extern uint mmioClose(IntPtr hmmio, uint closeFlags);

        /// <summary>
        /// waveOutOpen
        /// </summary>
        /// <param name="phwi">サウンドデバイスのアドレス</param>
        /// <param name="uDeviceID">デバイス番号</param>
        /// <param name="pwfx">wavフォーマットのアドレス</param>
        /// <param name="dwCallback">callback</param>
        /// <param name="dwInstance">doubleword</param>
        /// <param name="fdwOpen">openフラグ</param>
        /// <returns>0なら正常</returns>
        [DllImport("winmm.dll", EntryPoint = "waveOutOpen")]
        private static extern uint waveOutOpen(IntPtr phwi, uint uDeviceID, ref WAVEFORMATEX pwfx, uint dwCallback, uint dwInstance, uint fdwOpen);

        /// <summary>
        /// 解放フラグ
        /// </summary>
        private bool m_isDispose;

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~WaveData()
        {
            // Runs only if Dispose was never called, since Dispose suppresses finalization.
            this.Dispose();
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        public void Dispose()
        {
            // The class holds no unmanaged state between calls, so disposal only records the flag
            // and suppresses finalization.
            if (this.m_isDispose)
            {
                return;
            }
            this.m_isDispose = true;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// checkWav
        /// </summary>
        /// <param name="checkWaveStream">音声ファイルのストリーム</param>
        /// <param name="maxSize">許可するファイルの最大サイズ</param>
        /// <param name="maxMSec">許可する音声の最大長さ（ミリ秒）</param>
        /// <param name="formatID">音声フォーマットのID</param>
        /// <returns>checkWavリターン値</returns>
        public MMIOERR CheckWaveFormat(System.IO.FileStream checkWaveStream, uint maxSize, uint maxMSec, myCam_FORMAT_ID formatID)
        {
            var retVal = MMIOERR.NOERROR;

            // mm describes the outer RIFF chunk, and mmc is reused first for fmt and then for
            // data.
            var mm = new MMCKINFO();
            var mmc = new MMCKINFO();
            var ret = 0xFFFFFFFF;
            // The size and duration limits below are tested against the whole file length, headers
            // included.
            var waveSize = (uint)checkWaveStream.Length;
            var mmio = new MMIOINFO();

            // The file is opened again by name through mmioOpen; the stream itself supplies only
            // its length and name.
            var waveFilePath = checkWaveStream.Name;
            var hmmio = mmioOpen(waveFilePath, ref mmio, 0);
            // A zero handle means mmioOpen failed. Nothing is open yet, so there is nothing to
            // close.
            if (hmmio.ToInt32() == 0)
            {
                retVal = MMIOERR.MMIOERR_CANNOTOPEN;
                return retVal;
            }
            // The RIFF chunk is found by its form type WAVE, and mm then serves as the parent that
            // bounds the fmt and data searches.
            mm.fccType = this._mmioFOURCC('W', 'A', 'V', 'E');
            ret = mmioDescendParent(hmmio, ref mm, 0, (uint)MMDESCEND.MMIO_FINDRIFF);
            if (ret != 0)
            {
                // Each failure closes the handle before returning, so no path leaves the file
                // open.
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return retVal;
            }
            mmc.ckid = this._mmioFOURCC('f', 'm', 't', ' ');
            // The search is bounded by mm, so a fmt chunk outside the RIFF WAVE chunk is not
            // found.
            ret = mmioDescend(hmmio, ref mmc, ref mm, (uint)MMDESCEND.MMIO_FINDCHUNK);
            if (ret != 0)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return retVal;
            }
            var wf = new WAVEFORMATEX();
            // The read is capped at the smaller of the fmt chunk size and the structure size. A
            // short plain-PCM fmt chunk is therefore read whole, and fields past its end stay
            // zero. A read that returns fewer bytes than asked counts as a read failure.
            var count = (int)Math.Min(mmc.ckSize, Marshal.SizeOf(wf));
            var readResult = mmioRead(hmmio, ref wf, count);
            if (readResult != count)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CANNOTREAD;
                return retVal;
            }
            // Only uncompressed PCM in one channel passes; stereo or compressed files are rejected
            // before the per-format checks.
            if (wf.wFormatTag != WAVE_FORMAT_PCM)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                return retVal;
            }
            if (wf.nChannels != 1)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                return retVal;
            }
            // Each camera format allows its own bit depths and rates.
            // myCam_FORMAT_ID_WAV_8BIT_8k_MONO takes 8-bit at 11025 or 8000 Hz.
            // myCam_FORMAT_ID_OGG takes that or 16-bit at 44100 or 22050 Hz.
            // myCam_FORMAT_ID_WAV_16BIT_22_05k_MONO takes 8-bit at 11025 Hz or 16-bit at 22050 Hz.
            // myCam_FORMAT_ID_WAV_PCM_MONO takes 8-bit at 11025 Hz or 16-bit at 44100 or 22050 Hz.
            // Any other ID is rejected.
            switch (formatID)
            {
                case myCam_FORMAT_ID.myCam_FORMAT_ID_WAV_8BIT_8k_MONO:
                    if (wf.wBitsPerSample == 8)
                    {
                        if (wf.nSamplesPerSec != 11025 && wf.nSamplesPerSec != 8000)
                        {
                            this._mmioClose(hmmio);
                            retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                            return retVal;
                        }
                    }
                    else
                    {
                        this._mmioClose(hmmio);
                        retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                        return retVal;
                    }
                    break;
                case myCam_FORMAT_ID.myCam_FORMAT_ID_OGG:
                    if (wf.wBitsPerSample == 8)
                    {
                        if (wf.nSamplesPerSec != 11025 && wf.nSamplesPerSec != 8000)
                        {
                            this._mmioClose(hmmio);
                            retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                            return retVal;
                        }
                    }
                    else if (wf.wBitsPerSample == 16)
                    {
                        if (wf.nSamplesPerSec != 44100 && wf.nSamplesPerSec != 22050)
                        {
                            this._mmioClose(hmmio);
                            retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                            return retVal;
                        }
                    }
                    else
                    {
                        this._mmioClose(hmmio);
                        retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                        return retVal;
                    }
                    break;
                case myCam_FORMAT_ID.myCam_FORMAT_ID_WAV_16BIT_22_05k_MONO:
                    if (wf.wBitsPerSample == 8)
                    {
                        if (wf.nSamplesPerSec != 11025)
                        {
                            this._mmioClose(hmmio);
                            retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                            return retVal;
                        }
                    }
                    else if (wf.wBitsPerSample == 16)
                    {
                        if (wf.nSamplesPerSec != 22050)
                        {
                            this._mmioClose(hmmio);
                            retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                            return retVal;
                        }
                    }
                    else
                    {
                        this._mmioClose(hmmio);
                        retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                        return retVal;
                    }
                    break;
                case myCam_FORMAT_ID.myCam_FORMAT_ID_WAV_PCM_MONO:
                    if (wf.wBitsPerSample == 8)
                    {
                        if (wf.nSamplesPerSec != 11025)
                        {
                            this._mmioClose(hmmio);
                            retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                            return retVal;
                        }
                    }
                    else if (wf.wBitsPerSample == 16)
                    {
                        if (wf.nSamplesPerSec != 44100 && wf.nSamplesPerSec != 22050)
                        {
                            this._mmioClose(hmmio);
                            retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                            return retVal;
                        }
                    }
                    else
                    {
                        this._mmioClose(hmmio);
                        retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                        return retVal;
                    }
                    break;

                default:
                    this._mmioClose(hmmio);
                    retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                    return retVal;
            }
            // Stepping out of fmt leaves the file position after that chunk, so the data search
            // continues inside the same RIFF parent.
            mmioAscend(hmmio, ref mmc, 0);
            mmc.ckid = this._mmioFOURCC('d', 'a', 't', 'a');
            ret = mmioDescend(hmmio, ref mmc, ref mm, (uint)MMDESCEND.MMIO_FINDCHUNK);
            if (ret != 0)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return retVal;
            }
            // A maxMSec of zero skips the duration check. Duration is estimated from the file size
            // less 128 bytes for headers, divided by the sample rate and by bytes per sample. A
            // 220628-byte file of 16-bit 22050 Hz audio gives 220500000 / 22050 / 2 = 5000 ms.
            if (maxMSec > 0)
            {
                var tmpMSec = ((long)waveSize - 128) * 1000;
                // All of this is integer division, so fractions of a millisecond are
                // dropped; for 8-bit audio the last divisor is 1.
                var waveMSec = tmpMSec / wf.nSamplesPerSec / (uint)(wf.wBitsPerSample / 8);
                if (waveMSec > maxMSec)
                {
                    this._mmioClose(hmmio);
                    retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                    return retVal;
                }
            }
            // maxSize is compared with the whole file length, headers included, and exceeding it
            // is reported as a bad format.
            if (waveSize > maxSize)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_BAD_FORMAT;
                return retVal;
            }

            // Reached only when every check has passed, so NOERROR is returned.
            this._mmioClose(hmmio);
            return retVal;
        }

        /// <summary>
        /// checkWavDevice
        /// </summary>
        /// <param name="checkWaveStream">音声ファイルのストリーム</param>
        /// <returns>checkWavDeviceリターン値</returns>
        public MMIOERR CheckAudioDevice(System.IO.FileStream checkWaveStream)
        {
            var retVal = MMIOERR.NOERROR;

            var mm = new MMCKINFO();
            var mmc = new MMCKINFO();
            var ret = 0xFFFFFFFF;
            var mmio = new MMIOINFO();

            var waveFilePath = checkWaveStream.Name;
            // Opening and parsing repeat CheckWaveFormat's steps up to the fmt read, with the same
            // error codes. No format, data chunk, size or duration rule is applied here.
            var hmmio = mmioOpen(waveFilePath, ref mmio, 0);
            if (hmmio.ToInt32() == 0)
            {
                retVal = MMIOERR.MMIOERR_CANNOTOPEN;
                return retVal;
            }
            mm.fccType = this._mmioFOURCC('W', 'A', 'V', 'E');
            ret = mmioDescendParent(hmmio, ref mm, 0, (uint)MMDESCEND.MMIO_FINDRIFF);
            if (ret != 0)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return retVal;
            }
            mmc.ckid = this._mmioFOURCC('f', 'm', 't', ' ');
            ret = mmioDescend(hmmio, ref mmc, ref mm, (uint)MMDESCEND.MMIO_FINDCHUNK);
            if (ret != 0)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CHUNKNOTFOUND;
                return retVal;
            }
            var wf = new WAVEFORMATEX();
            // The same capped read as in CheckWaveFormat, so the queried structure holds exactly
            // the file's fmt fields.
            var count = (int)Math.Min(mmc.ckSize, Marshal.SizeOf(wf));
            var readResult = mmioRead(hmmio, ref wf, count);
            if (readResult != count)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CANNOTREAD;
                return retVal;
            }

            // WAVE_FORMAT_QUERY with a null handle only asks whether the wave mapper can play this
            // format, without opening a device. Any non-zero result is reported as
            // MMIOERR_CANNOTAUDIODEVICE.
            ret = waveOutOpen(IntPtr.Zero, WAVE_MAPPER, ref wf, 0, 0, WAVE_FORMAT_QUERY);
            if (ret != 0)
            {
                this._mmioClose(hmmio);
                retVal = MMIOERR.MMIOERR_CANNOTAUDIODEVICE;
                return retVal;
            }

            // The handle is closed on success just as on every failure path.
            this._mmioClose(hmmio);
            return retVal;
        }

        /// <summary>
        /// mmioFOURCC
        /// </summary>
        /// <param name="ch0">1文字目</param>
        /// <param name="ch1">2文字目</param>
        /// <param name="ch2">3文字目</param>
        /// <param name="ch3">4文字目</param>
        /// <returns>4文字のASCIIコードから成るFOURCC値</returns>
        private uint _mmioFOURCC(char ch0, char ch1, char ch2, char ch3)
        {
            // Packs the characters as bytes with ch0 lowest, the little-endian order RIFF IDs have
            // on disk. W, A, V, E gives 0x45564157.
            var retVal = (uint)((byte)(ch0) | ((byte)(ch1) << 8) | ((byte)(ch2) << 16) | ((byte)(ch3) << 24));
            return retVal;
        }

        /// <summary>
        /// mmioClose
        /// </summary>
        /// <param name="hmmio">mmioOpenで確保したデータストリームへのハンドル</param>
        private void _mmioClose(IntPtr hmmio)
        {
            // A zero handle is skipped, so calling this after a failed open does nothing.
            if (hmmio.ToInt32() != 0)
            {
                mmioClose(hmmio, 0);
                hmmio = IntPtr.Zero;
            }
        }
    }
}
