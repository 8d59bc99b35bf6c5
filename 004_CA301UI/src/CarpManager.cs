/*
 * Wraps the C3SUtil camera-contents library behind one lock-guarded object. Initialize obtains the
 * library interfaces, and AddCamera binds one camera element and marks the manager active; until
 * then the getters, group queries and operations do no work. Group data flows from the camera into
 * m_masterGroupArray, which GetPartitionList filters, sorts and optionally reorders into
 * m_groupArray, and every index taken by the per-item members is a position in that second array.
 * Long transfers, deletion and the MDP fetch each claim a ManualResetEvent as a busy flag, report
 * Start, Doing and End through ProgressCBR, and watch a cancel event, while library progress
 * callbacks feed shared counters. Uninitialize clears the active flag, signals every cancel event,
 * waits for running work to finish and then releases the library objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Windows;
using System.Windows.Media;

using System.Windows.Interop;

using System.Windows.Forms;

using System.Xml;
using System.Threading;
using System.Drawing;

using Size = System.Windows.Size;

using C3SUtilNameSpace;
using CommonServiceFramework;
using DeviceAbsorptionLayer;

using CA301UI.Common.Controls;


namespace CA301UI
{
    /// <summary>
    /// カー管理クラス
    /// 
    /// カメラで最初に行うこと
    /// <para>カード管理クラスのインスタンスを作成</para>
    /// <para>カード管理クラスの初期化メソッドを呼び出す</para>
    /// <para>ファイル転送先パスを設定する(本クラスメソッド）</para>
    /// <para>フォルダ名付けルールを設定する(本クラスメソッド）</para>
    /// <para>所有者名を設定する(本クラスメソッド）</para>
    /// 
    /// カードのステータスチェック
    /// <para>カード管理クラスのカード追加メソッドを呼び出す</para>
    /// <para>マッチング情報を取得する以外はすべて実装した以下のメソッドにて</para>
    /// <para>必要に応じて、メッセージを表示すること</para>
    /// <para>カード情報の表示非表示、サムネイルの表示非表示、画像情報の取得可否、</para>
    /// <para>画像の回転・プロテクト可否・消去可否</para>
    /// </summary>
    public class CarpManager : IDisposable
    {
        /// <summary>
        /// Highest generation numbers IsSupportDevice accepts. A camera whose GenerationNo is
        /// greater than the limit for its kind is reported unsupported, so raising a value lets
        /// newer generations through.
        /// </summary>
        public static readonly byte DEF_DC_LIMIT_GENERATION = 10;
        /// <summary>
        /// Applied only when the active element reports itself a DigitalVideoCamera; every other
        /// generation type uses the DC limit above. Example: a video camera of generation 4 is
        /// refused, while a still camera of generation 4 passes.
        /// </summary>
        public static readonly byte DEF_DV_LIMIT_GENERATION = 3;

        #region 非公開メンバ
        /// <summary>
        /// Version strings compared with the registry's LimitedXmlVersion in _CheckSupportType2Muy.
        /// An exact match of 1.0 selects the exclusion rules, and 1.1 or later selects the
        /// inclusion rules.
        /// </summary>
        private const string MUY_SUPPORT_INFO_XML_VERSION_1_0 = "1.0";
        private const string MUY_SUPPORT_INFO_XML_VERSION_1_1 = "1.1";

        /// <summary>
        /// Set by the first Dispose call, so the release steps run at most once even when the
        /// finalizer calls Dispose again.
        /// </summary>
        private bool m_isDispose;

        /// <summary>ネーミングサービスクラス</summary>
        private NamingService m_namingService;
        /// <summary>カメラ接続情報クラスインタフェース</summary>
        private IC3SUtilCameraContentsLib m_itfCamContents;
        /// <summary>ロカール接続情報クラスインタフェース</summary>
        private IC3SUtilLocalContentsLib m_itfLocContents;
        /// <summary>システム情報(通信相手情報)クラスインタフェース</summary>
        private IC3SUtilLibElement m_itfCemElement;
        /// <summary>直接操作クラスインタフェース</summary>
        private IC3SUtilDirectOperation m_itfDO;
        /// <summary>フィルターメソッド呼出し用クラスインタフェース</summary>
        private IC3SUtilGroupFilter m_itfFilter;
        /// <summary>ソートメソッド呼出し用クラスインタフェース</summary>
        private IC3SUtilGroupSorter m_itfSorter;
        /// <summary>システム情報(通信相手情報)管理デリゲートクラス</summary>
        private C3SUtilLibElementCBR m_c3sUtilElementCB;
        /// <summary>フィルター、ソートかけていないグループ配列情報クラスインタフェース</summary>
        private IC3SUtilGroupArray m_masterGroupArray;
        /// <summary>フィルター、ソートかけたグループ配列情報クラスインタフェース</summary>
        private IC3SUtilGroupArray m_groupArray;
        /// <summary>フィルター一覧クラスインタフェース配列</summary>
        private List<IC3SUtilFilterElement> m_filterElementList;
        /// <summary>直接操作要求抑止デリゲートクラス</summary>
        private c3sutilDOCBR4RequestTransfer m_DORequestCB;
        /// <summary>直接操作切断抑止デリゲートクラス</summary>
        private c3sutilDOCBR4CancelTransfer m_DOCancelCB;

        /// <summary> 受信転送サイズ </summary>
        private uint m_transSize;
        /// <summary> 送信転送サイズ </summary>
        private uint m_sendTransSize;
        /// <summary> マッチングを1回行っているか </summary>
        private bool m_isMatching_Once;

        /// <summary>
        /// True only between a successful AddCamera and either Uninitialize or a removal report in
        /// LibElementCB. Nearly every public member tests it inside m_AsyncObj_ActCarp and returns
        /// a default or ERROR_ACCESS_DENIED when it is false.
        /// </summary>
        private bool m_isActiveCarpManager;

        /// <summary>
        /// Progress delegate passed to the library for camera-to-PC and PC-to-camera transfers; it
        /// is bound to _TransProgressCBR once in the constructor. m_transProgressCB is the UI
        /// listener set through RegisterTransProgressCB.
        /// </summary>
        private c3sDataProgressCBR m_c3sTransProgressCB;
        private ProgressCBR m_transProgressCB;
        /// <summary>
        /// Counters shared by the camera-to-PC, Muy and PC-to-camera transfers. Each operation
        /// zeroes them before its Start report, and _TransProgressCBR adds to m_transedSize while
        /// bytes move, so the figures only make sense while one such transfer runs.
        /// </summary>
        private ulong m_transedSize;
        private ulong m_totalTransSize;
        private int m_transedCount;
        private int m_totalTransCount;

        /// <summary>
        /// A separate counter set for GetFilePath4MDP. It is fed by _BodyProgressCBR and reported
        /// to the caller's own ProgressCBR, so a single-item fetch leaves the shared transfer
        /// counters above untouched.
        /// </summary>
        private c3sDataProgressCBR m_bodyDataProgressCB;
        private ProgressCBR m_bodyProgressCB;
        private ulong m_bodyTransedSize;
        private ulong m_bodyTotalTransSize;
        private int m_bodyTransedCount;
        private int m_bodyTotalTransCount;

        /// <summary> 外部へカメラが無くなったことを知らせるイベント </summary>
        public event EventHandler RemoveCameraEvent;
        /// <summary> 外部へDOが切断したことを知らせるイベント </summary>
        public event DOEventCBR DOEvent;

        /// <summary>
        /// Copied from the bound camera element in AddCamera. m_appMode decides whether protected
        /// items are unprotected before deletion, whether Exif data is fetched before each
        /// transfer, and whether the upload dialog gets a cancel event.
        /// </summary>
        private AppMode m_appMode;
        private cmCardType m_cardType;

        /// <summary>
        /// Stream returned by C3SUtil.LockFolder while the Muy cache folder is held. It is non-null
        /// from a successful StartCache4Muy until a successful EndCache4Muy.
        /// </summary>
        private FileStream m_lockStream4Muy;

        /// <summary>
        /// Entries parsed from the Muy limited XML by LoadLimitedXml4Muy. IsUpload2Muy tests a
        /// group against them in list order and stops at the first entry whose format set matches.
        /// </summary>
        private List<MuyLimitedWk> m_muyLimitedWkList = new List<MuyLimitedWk>();
        /// <summary>
        /// Positions in m_groupArray excluded from matching, kept ascending and without duplicates
        /// by SetNoUseIndex. It is guarded by m_AsyncObj_UseIndex and cleared whenever m_groupArray
        /// is rebuilt or shortened, because the stored positions would otherwise point at other
        /// groups.
        /// </summary>
        private List<int> m_checkIndexList = new List<int>();

        /// <summary>
        /// m_AsyncObj_ActCarp serialises every access to the library interfaces and group arrays,
        /// and m_AsyncObj_UseIndex guards only m_checkIndexList. Both are public, so code outside
        /// the class is able to take the same locks.
        /// </summary>
        public readonly object m_AsyncObj_UseIndex = new object();
        public readonly object m_AsyncObj_ActCarp = new object();
        /// <summary>
        /// Each long-running operation has a lock object and a ManualResetEvent used as a busy
        /// flag: signalled means idle. The operation tests it with WaitOne(0), resets it to claim
        /// it and sets it again at the end, all under the lock, so two callers cannot both claim
        /// it.
        /// </summary>
        private readonly object m_AsyncObj_CamToPcCancel = new object();

        /// <summary>
        /// Busy flag shared by _CamToPcTransferGroupList and _CamToPcFreeTrans, so a bulk
        /// camera-to-PC transfer and a Muy cache transfer exclude each other.
        /// </summary>
        private ManualResetEvent m_wait4CamToPcFunc = new ManualResetEvent(true);
        private readonly object m_AsyncObj_RemoveCancel = new object();
        private ManualResetEvent m_wait4RemoveFunc = new ManualResetEvent(true);
        /// <summary>
        /// Cancel events start unsignalled. Each operation resets its event before its loop and
        /// then polls it or hands it to the library, and DestroyAllFunction sets them all during
        /// Uninitialize.
        /// </summary>
        private ManualResetEvent m_removeCancelEvent = new ManualResetEvent(false);
        private readonly object m_AsyncObj_PcToCamCancel = new object();
        private ManualResetEvent m_wait4PcToCamFunc = new ManualResetEvent(true);
        private ManualResetEvent m_pcToCamCancelEvent = new ManualResetEvent(false);
        private readonly object m_AsyncObj_MdpTransCancel = new object();
        /// <summary>
        /// Busy flag for GetFilePath4MDP. That fetch watches a cancel event supplied by its caller,
        /// while m_transCancelEvent belongs to the camera-to-PC and Muy transfers.
        /// </summary>
        private ManualResetEvent m_wait4MdpTransFunc = new ManualResetEvent(true);
        private ManualResetEvent m_transCancelEvent = new ManualResetEvent(false);

        /// <summary>
        /// Stays true until _BodyProgressCBR handles the first write-end or read-end report of a
        /// GetFilePath4MDP fetch. The lOffset of that first report is added exactly once, so the
        /// body counter includes the starting offset the library reports. GetFilePath4MDP sets it
        /// back to true before each fetch.
        /// </summary>
        private bool m_isSaisyo_no_ikkaime = true;
        #endregion

        #region 構築・消滅
        /// <summary>
        /// カード管理クラスのコンストラクタ
        /// </summary>
        public CarpManager()
        {
            // The progress delegates are created once and kept in fields, so every library call
            // receives the same instances and they stay referenced for as long as this object
            // does.
            this.m_c3sTransProgressCB = this._TransProgressCBR;
            this.m_bodyDataProgressCB = this._BodyProgressCBR;
            return;
        }

        /// <summary>
        /// カード管理クラスのデストラクタ
        /// </summary>
        ~CarpManager()
        {
            // Runs the same release path as Dispose. The m_isDispose flag stops it from repeating
            // work after an explicit Dispose.
            Dispose();
            return;
        }
        #endregion

        #region 公開メソッド
        public void Dispose()
        {
            if (this.m_isDispose == true) return;
            this.m_isDispose = true;

            // Both group arrays and the filter element list are library objects, so they are
            // returned through the matching C3SUtil or filter Destroy calls rather than just
            // dropped.
            if (this.m_masterGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref this.m_masterGroupArray);
            }

            if (this.m_groupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref this.m_groupArray);
            }

            if (this.m_filterElementList != null)
            {
                this.m_itfFilter.DestroyIC3SUtilFilterElementList(ref this.m_filterElementList);
            }

            this.m_masterGroupArray = null;
            this.m_groupArray = null;
            this.m_filterElementList = null;

            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 受信転送サイズ
        /// </summary>
        public uint TranasSize
        {
            get
            {
                // Set by AddCamera from the camera generation. It is passed as the chunk size to
                // every camera-to-PC transfer, display image fetch and MDP fetch.
                return this.m_transSize;
            }
        }

        /// <summary>
        /// 送信転送サイズ
        /// </summary>
        public uint SendTranasSize
        {
            get
            {
                // Always the camera element's TransSize_Pc2Camera after AddCamera; PcToCamTrans
                // passes it to SendBodyData.
                return this.m_sendTransSize;
            }
        }

        /// <summary>
        /// モデル名称の取得
        /// </summary>
        public string ModelName
        {
            get
            {
                // All the camera-detail properties share one shape. They take m_AsyncObj_ActCarp
                // and return a default when the manager is inactive or has no active camera
                // element; otherwise they read the element. The goto leaves the lock block, which
                // releases the monitor just as a normal exit would.
                string modelName = string.Empty;

                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        modelName = this.m_itfCamContents.ActiveCameraElement.ModelName;
                    }
                }
            RET:
                return modelName;
            }
        }

        /// <summary>
        /// 所有者名の取得
        /// </summary>
        public string OwnerName
        {
            get
            {
                c3sError retError;
                string ownerName = string.Empty;

                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        string name = null;
                        // GetOwnerName reports failure through its c3sError rather than by
                        // throwing; on failure the empty default is returned.
                        retError = this.m_itfCamContents.ActiveCameraElement.GetOwnerName(ref name);
                        if (retError.IsError == false)
                        {
                            ownerName = name;
                        }
                    }
                }
            RET:
                return ownerName;
            }
        }

        /// <summary>
        /// ファームウェアバージョンの取得
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                string version = string.Empty;

                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        version = this.m_itfCamContents.ActiveCameraElement.FirmwareVersion;
                    }
                }
            RET:
                return version;
            }
        }


        /// <summary>
        /// バッテリー種別
        /// </summary>
        public caBatteryKind BatteryKind
        {
            get
            {
                // The zero value of the enum is returned when no camera is bound or the manager is
                // inactive.
                caBatteryKind batteryKind = 0;

                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        batteryKind = this.m_itfCamContents.ActiveCameraElement.Batterykind;
                    } 
                }
            RET:
                return batteryKind;
            }
        }

        /// <summary>
        /// バッテリーレベル
        /// </summary>
        public caBatteryLevel BatteryLevel
        {
            get
            {
                caBatteryLevel batteryLevel = 0;

                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        batteryLevel = this.m_itfCamContents.ActiveCameraElement.BatteryLevel;
                    }
                }
            RET:
                return batteryLevel;
            }
        }


        /// <summary>
        /// サポートしているカメラか
        /// </summary>
        public bool IsSupportDevice
        {
            get
            {
                bool result = false;

                lock (m_AsyncObj_ActCarp)
                {
                    byte supportLimitGeneration;

                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement == null) goto RET;

                    // Video cameras use the lower limit, and all other generation types fall back
                    // to the DC limit.
                    if (this.m_itfCamContents.ActiveCameraElement.GenerationType == caGenerationCamera.DigitalVideoCamera)
                    {
                        supportLimitGeneration = DEF_DV_LIMIT_GENERATION;
                    }
                    else
                    {
                        supportLimitGeneration = DEF_DC_LIMIT_GENERATION;
                    }

                    // A generation equal to the limit still passes; only a larger number fails.
                    // Example: a still camera of generation 10 returns true, and generation 11
                    // returns false.
                    if (this.m_itfCamContents.ActiveCameraElement.GenerationNo > supportLimitGeneration) goto RET;


                    result = true;
                }
            RET:
                return result;
            }
        }


        public bool IsSupportUploadMov
        {
            get
            {
                // Capability queries ask the camera element and treat a c3sError without IsError
                // as support. An error result, an inactive manager or a missing active element all
                // read as false. Here the return sits inside the lock, unlike the goto-after-lock
                // form of the neighbouring properties.
                lock (m_AsyncObj_ActCarp)
                {
                    bool result = false;

                    c3sError err;

                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        err = this.m_itfCamContents.ActiveCameraElement.IsSupportUploadMov();
                        if (!err.IsError)
                        {
                            result = true;
                        }
                    }
                RET:
                    return result;
                }
            }
        }

        public bool IsSupportUploadMov2
        {
            get
            {
                lock (m_AsyncObj_ActCarp)
                {
                    bool result = false;

                    c3sError err;

                    if (this.IsActiveCarpManager == false) goto RET;

                    // Same pattern as IsSupportUploadMov, using the element's second upload
                    // capability query.
                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        err = this.m_itfCamContents.ActiveCameraElement.IsSupportUploadMov2();
                        if (!err.IsError)
                        {
                            result = true;
                        }
                    }
                RET:
                    return result;
                }
            }
        }
        


        /// <summary>
        /// TAG変更ができるか
        /// </summary>
        public bool IsSupportReplaceTag
        {
            get
            {
                bool result = false;

                c3sError err;

                lock(this.m_AsyncObj_ActCarp)
                {

                    if (this.IsActiveCarpManager == false) goto RET;

                    // TAG replacement support comes from the element's own query; an error answer
                    // means false.
                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        err = this.m_itfCamContents.ActiveCameraElement.IsSupportReplaceTag();
                        if(!err.IsError)
                        {
                            result = true;
                        }
                    }
                }
            RET:
                return result;
            }
        }

        /// <summary>
        /// 回転角度の変更ができるか
        /// </summary>
        public bool IsSupportReplaceRotationAngle
        {
            get
            {
                bool result = false;

                c3sError err;

                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        // Rotation changes are reported supported only when the element's query
                        // answers without error; RotateRight and RotateLeft do not check this
                        // themselves.
                        err = this.m_itfCamContents.ActiveCameraElement.IsSupportReplaceRotationAngle();
                        if (!err.IsError)
                        {
                            result = true;
                        }
                    }
                }
            RET:
                return result;
            }
        }

        /// <summary>
        /// マイカメラに対応しているか
        /// </summary>
        public bool IsSupportMyCamera
        {
            get
            {
                bool result = false;

                c3sError err;

                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        err = this.m_itfCamContents.ActiveCameraElement.IsSupportMyCamera();
                        if (!err.IsError)
                        {
                            result = true;
                        }
                    }
                }
            RET:
                return result;
            }
        }


        /// <summary>
        /// 直接操作対応カメラか
        /// </summary>
        public bool IsSupportDirectOperation
        {
            get
            {
                bool result = false;

                c3sError err;



                lock (this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        // Direct-operation support uses the same c3sError pattern as the other
                        // capability checks.
                        err = this.m_itfCamContents.ActiveCameraElement.IsSupportDirectOperation();
                        if (!err.IsError)
                        {
                            result = true;
                        }
                    }
                }
            RET:
                return result;
            }
        }

        /// <summary>
        /// 消去ができるか
        /// </summary>
        public bool IsSupportDelete
        {
            get
            {
                bool result = false;

                lock(this.m_AsyncObj_ActCarp)
                {
                    if (this.IsActiveCarpManager == false) goto RET;

                    if (this.m_itfCamContents.ActiveCameraElement != null)
                    {
                        // Unlike the other capability checks, this one reads a boolean property of
                        // the element directly instead of interpreting a c3sError.
                        result = this.m_itfCamContents.ActiveCameraElement.IsSupportDelete;
                    }
                }
            RET:
                return result;
            }
        }

        /// <summary>
        /// カーを管理するフラグの取得
        /// </summary>
        public bool IsActiveCarpManager
        {
            get
            {
                // Read without taking m_AsyncObj_ActCarp. Members that act on the value test it
                // again inside the lock, as the surrounding getters do.
                return this.m_isActiveCarpManager;
            }
        }

        /// <summary>
        /// 接続モード
        /// </summary>
        public AppMode AppliMode
        {
            get
            {
                // AppliMode and CardType keep their Unknown (zero) values until AddCamera
                // succeeds.
                return this.m_appMode;
            }
        }

        /// <summary>
        /// カード種別
        /// </summary>
        public cmCardType CardType
        {
            get
            {
                return this.m_cardType;
            }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// カード管理クラスの初期化メソッド
        /// </summary>
        /// <returns>処理結果</returns>
        public UIError Initialize()
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            // C3SUtil.Initialize runs on every call, while each interface below is fetched only
            // when its field is still null. A repeated Initialize therefore reuses what an earlier
            // call obtained and fills in only what is missing.
            c3sErr = C3SUtil.Initialize();
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // カメラ接続情報クラスのインスタンスを取得
            if (this.m_itfCamContents == null)
            {
                c3sErr = C3SUtil.GetCameraContents(ref this.m_itfCamContents);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            // ロカール接続情報クラスのインスタンスを取得
            if (this.m_itfLocContents == null)
            {
                c3sErr = C3SUtil.GetLocalContents(ref this.m_itfLocContents);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            // フィルタメソッド呼出し用クラスのインスタンスを取得
            if (this.m_itfFilter == null)
            {
                c3sErr = C3SUtil.GetIGroupFilter(ref this.m_itfFilter);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            // ソートメソッド呼出し用クラスのインスタンスを取得
            if (this.m_itfSorter == null)
            {
                c3sErr = C3SUtil.GetIGroupSorter(ref this.m_itfSorter);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            // The naming service is created with the fixed name shown, and it must accept SetOwner
            // before Initialize reports success.
            if (this.m_namingService == null)
            {
                // ネーミングルールクラスのインスタンスを取得
                this.m_namingService = new NamingService("CA301");
                if (m_namingService.SetOwner().IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            // システム情報(通信相手情報)管理デリゲートクラスの作成
            if (this.m_c3sUtilElementCB == null)
            {
                // The callback delegate is stored in a field before it is registered, so it stays
                // referenced while the library holds it. LibElementCB is the path by which camera
                // removal reaches this class.
                this.m_c3sUtilElementCB = new C3SUtilLibElementCBR(LibElementCB);

                // システム情報(通信相手情報)管理デリゲートクラスの設定
                c3sErr = C3SUtil.RegisterLibElementCallBack(this.m_c3sUtilElementCB);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

        // Every failure returns CARP/INTERNAL_ERROR and leaves the fields obtained so far in place
        // for Uninitialize to release.
        RET:
            return uiErr;
        }

        /// <summary>
        /// カード管理クラスの終了メソッド
        /// </summary>
        /// <remarks>
        /// カメラ接続情報クラス、ロカール接続情報クラス、ネーミングルールクラス、イネーブルクラス、
        /// システム情報(通信相手情報)管理デリゲートクラス、フィルタ一覧クラスの
        /// 切断処理、破棄処理、初期化処理、登録解除を行っている
        /// </remarks>
        public void Uninitialize()
        {
            c3sError c3sErr;

            // Clearing the active flag first makes getters and new operations refuse work before
            // any interface is released.
            this.m_isActiveCarpManager = false;

            // Signals every cancel event and blocks until each long-running operation has set its
            // busy flag again, so nothing below is destroyed under a running transfer or deletion.
            DestroyAllFunction();

            // Teardown runs from the removal callback and the DO object down to the camera
            // contents, and ends with C3SUtil.Uninitialize. Errors from the Destroy calls are
            // ignored, so the remaining steps still run.
            lock (this.m_AsyncObj_ActCarp)
            {
                // システム情報(通信相手情報)管理デリゲートクラスの削除
                if (this.m_c3sUtilElementCB != null)
                {
                    c3sErr = C3SUtil.UnregisterLibElementCallBack();
                    if (c3sErr.IsError == true) { };
                    this.m_c3sUtilElementCB = null;
                }

                // カメラ直接操作クラスの切断
                if (this.m_itfDO != null)
                {
                    // The DO session is ended before the camera contents destroy the object, and
                    // the two DO delegates are dropped with it.
                    this.m_itfDO.End();
                    this.m_itfCamContents.DestroyIC3SUtilDirectOperation(ref this.m_itfDO);
                    this.m_itfDO = null;
                    this.m_DORequestCB = null;
                    this.m_DOCancelCB = null;
                }

                // ネーミングルールクラスの切断
                if (this.m_namingService != null)
                {
                    this.m_namingService.Dispose();
                    this.m_namingService = null;
                }

                // フィルタメソッド呼出し用クラスの破棄処理
                if (this.m_itfFilter != null)
                {
                    // The cached filter element list was created through this filter interface, so
                    // it is destroyed before the interface itself.
                    if (this.m_filterElementList != null)
                    {
                        this.m_itfFilter.DestroyIC3SUtilFilterElementList(ref this.m_filterElementList);
                    }

                    c3sErr = C3SUtil.DestroyIGroupFilter();
                    if (c3sErr.IsError == true) { }
                    this.m_itfFilter = null;
                }

                // ソートメソッド呼出し用クラス破棄処理の開始
                if (this.m_itfSorter != null)
                {
                    c3sErr = C3SUtil.DestroyIGroupSorter();
                    if (c3sErr.IsError == true) { };
                    this.m_itfSorter = null;
                }

                // ロカール接続情報クラスの切断
                if (this.m_itfLocContents != null)
                {
                    C3SUtil.DestroyLocalContents();
                    this.m_itfLocContents = null;
                }

                // カメラ接続情報クラスの切断
                if (this.m_itfCamContents != null)
                {
                    // All camera connections are broken before the camera contents object is
                    // destroyed. The bound element reference is cleared with it, so AddCamera must
                    // run again after a new Initialize.
                    this.m_itfCamContents.BreakAll();

                    c3sErr = C3SUtil.DestroyCameraContents();

                    this.m_itfCamContents = null;
                    this.m_itfCemElement = null;
                }

                C3SUtil.Uninitialize();
            }
        }

        /// <summary>
        /// ファイル転送先パスの取得
        /// </summary>
        /// <returns>UIError</returns>
        public UIError GetTransPath(out string transPath)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            // transPath is null on failure; on success it holds the main transfer path stored by
            // C3SUtil.
            transPath = null;

            c3sErr = C3SUtil.GetRecTransMainPath(ref transPath);
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

        RET:
            return uiErr;
        }

        /// <summary>
        /// ファイル転送先パスの設定
        /// </summary>
        /// <param name="transPath">ファイル転送先パス</param>
        /// <remarks>
        /// <para>ファイル転送先パスを設定する</para>
        /// </remarks>
        /// <returns>UIError</returns>
        public UIError SetTransPath(string transPath)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            // Needs only a successful Initialize, not a bound camera: the check is on the
            // camera-contents interface alone.
            if (this.m_itfCamContents == null)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                goto RET;
            }

            // キャッシュレス転送の転送先ディレクトリを設定する。
            c3sErr = this.m_itfCamContents.SetCachelessTransPath(transPath);
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // 転送先パスを設定する。
            c3sErr = C3SUtil.SetRecTransMainPath(transPath);
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

        RET:
            return uiErr;
        }

        /// <summary>
        /// フォルダ名付けルールの設定
        /// </summary>
        /// <param name="subFolderType">フォルダ名付けルール</param>
        /// <returns>UIError</returns>
        public UIError SetSubFolderType(nsFolderNamingRuleID subFolderType)
        {
            CSFError sfErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // The folder naming rule is kept by the naming service created in Initialize.
                // Because of the active check above, the call is refused before AddCamera.
                sfErr = this.m_namingService.SetFolderNamingRule(subFolderType);
                if (sfErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

        RET:
            return uiErr;
        }

        /// <summary>
        /// 所有者名の設定
        /// </summary>
        /// <param name="ownerName">所有者名</param>
        /// <returns>UIError</returns>
        public UIError SetOwnerName(string ownerName)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Writes the owner name to the bound camera element, and the OwnerName property
                // reads it back from the same element.
                c3sErr = this.m_itfCamContents.ActiveCameraElement.SetOwnerName(ownerName);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

        RET:
            return uiErr;
        }

        /// <summary>
        /// カメラ追加
        /// </summary>
        /// <param name="InternalName">送受信名称</param>
        /// <param name="transPath">転送元ドライブ名</param>
        public UIError AddCamera(string internalName, string transPath)
        {

            c3sError c3sErr;
            UIError uiErr = new UIError();
            // Initialize must have succeeded first, because the camera contents interface is used
            // directly here.
            IC3SUtilLibElementArray itfLibElemArray = null;
            
            // システム情報(通信相手情報)クラスの配列取得
            c3sErr = this.m_itfCamContents.GetCameraLibElementArray(ref itfLibElemArray);
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // An empty element list means no camera is present, and it is reported as an internal
            // error.
            if (itfLibElemArray.Count <= 0)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // A null name binds the first element. Otherwise the first element whose InternalName
            // equals the given name exactly is taken, and when none matches no element is bound
            // and the call fails.
            if (internalName == null)
            {
                // 0番目を引く
                this.m_itfCemElement = itfLibElemArray[0];
            }
            else
            {
                // 指定された送受信名称で引く
                this.m_itfCemElement = null;
                for (int i = 0; i < itfLibElemArray.Count; i++)
                {
                    if (itfLibElemArray[i].InternalName != internalName) continue;

                    this.m_itfCemElement = itfLibElemArray[i];
                    break;
                }
            }

            if (this.m_itfCemElement == null)
            {
                uiErr.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            c3sErr = this.m_itfCamContents.AddCamera(this.m_itfCemElement, transPath, false);
            // A folder access failure on transPath is told apart from other failures and returned
            // as ERROR_BAD_PATHNAME.
            if (c3sErr.ErrorID == c3sErrorID.CS_ERR_FOLDER_ACCESS_FAILED)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_BAD_PATHNAME);
                goto RET;
            }
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // The generation number decides the transfer mode and the receive chunk size.
            // Generations up to 3 give Mode_A with the camera's own sizes; 4 to 6 give Mode_B, and
            // anything higher gives Mode_C, both with a fixed receive size of 524288. The send
            // size always comes from the camera. Example: generation 5 gives Mode_B and receive
            // size 524288.
            if (this.m_itfCemElement.GenerationNo <= 3)
            {
                this.m_appMode = AppMode.Mode_A;
                this.m_transSize = this.m_itfCemElement.TransSize_Camera2Pc;
                this.m_sendTransSize = this.m_itfCemElement.TransSize_Pc2Camera;
            }
            else if (this.m_itfCemElement.GenerationNo >= 4 &&
                     this.m_itfCemElement.GenerationNo <= 6)
            {
                this.m_appMode = AppMode.Mode_B;
                this.m_transSize = 524288;
                this.m_sendTransSize = this.m_itfCemElement.TransSize_Pc2Camera;
            }
            else
            {
                this.m_appMode = AppMode.Mode_C;
                this.m_transSize = 524288;
                this.m_sendTransSize = this.m_itfCemElement.TransSize_Pc2Camera;
            }

            this.m_cardType = (cmCardType)this.m_itfCemElement.CardType;
            // The manager becomes active only after every step above has succeeded, and this is
            // what unlocks the rest of the public members.
            this.m_isActiveCarpManager = true;
        RET:
            return uiErr;
        }

        /// <summary>
        /// カメラ直接操作の開始
        /// </summary>
        /// <returns></returns>
        public UIError StartDirectOperation()
        {
            return new UIError();
        }

        /// <summary>
        /// カメラ直接操作の終了
        /// </summary>
        /// <returns></returns>
        public UIError EndDirectOperation()
        {
            return new UIError();
        }

        /// <summary>
        /// 転送進捗状況管理デリゲートの登録
        /// </summary>
        /// <param name="progressCB">転送進捗状況管理デリゲート</param>
        /// <returns>UIError</returns>
        public UIError RegisterTransProgressCB(ProgressCBR progressCB)
        {
            UIError uiErr = new UIError();

            // Only one listener at a time: a second registration is refused with
            // ERROR_ALREADY_ASSIGNED until UnregisterTransProgressCB clears the slot.
            if (this.m_transProgressCB != null)
            {
                uiErr.SetError(ErrorComponentID.SYSTEM, UIErrorID.ERROR_ALREADY_ASSIGNED);
                goto RET;
            }
            this.m_transProgressCB = progressCB;
            
        RET:
            return uiErr;
        }

        /// <summary>
        /// 転送進捗状況管理デリゲートの登録解除
        /// </summary>
        public void UnregisterTransProgressCB()
        {
            this.m_transProgressCB = null;
            return;
        }

        private void DestroyAllFunction()
        {
            // The cancel events are set first so any running loop or library call can stop, and
            // the waits then block until each operation has set its busy flag again. The MDP fetch
            // watches a cancel event supplied by its own caller, so the last wait depends on that
            // fetch finishing.
            if (this.m_transCancelEvent != null)
            {
                this.m_transCancelEvent.Set();
            }

            if (this.m_removeCancelEvent != null)
            {
                this.m_removeCancelEvent.Set();
            }

            if (this.m_pcToCamCancelEvent != null)
            {
                this.m_pcToCamCancelEvent.Set();
            }

            this.m_wait4CamToPcFunc.WaitOne();
            this.m_wait4RemoveFunc.WaitOne();
            this.m_wait4PcToCamFunc.WaitOne();
            this.m_wait4MdpTransFunc.WaitOne();
        }

        // 取得用-----------------------------------------------------------------------------

        /// <summary>
        /// カメラ接続情報クラスの取得
        /// </summary>
        /// <param name="itfCamContents">カメラ接続情報クラス</param>
        /// <returns></returns>
        public UIError GetCameraContents(out IC3SUtilCameraContentsLib itfCamContents)
        {
            UIError uiErr = new UIError();

            itfCamContents = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Hands out the live interface the manager itself uses. It remains owned by this
                // class and is destroyed in Uninitialize.
                itfCamContents = this.m_itfCamContents;
            }

        RET:
            return uiErr;
        }

        /// <summary>
        /// パーティション情報のリストを取得
        /// </summary>
        /// <param name="itfFilter">フィルター情報</param>
        /// <param name="sortKind">ソート種別</param>
        /// <param name="partitionNameList">パーティション名</param>
        /// <param name="partitionGroupCountList">パーティション内グループ数</param>
        /// <param name="totalCount">総グループ数</param>
        /// <param name="isPushSoundOnly">サウンドグループリストを後ろにまとめるか</param>
        /// <returns></returns>
        public UIError GetPartitionList(IC3SUtilFilterElement itfFilter, 
                                        c3sutilSortKind sortKind, 
                                        out List<string> partitionNameList, 
                                        out List<int> partitionGroupCountList, 
                                        out int totalCount,
                                        bool isPushSoundOnly)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            partitionNameList = new List<string>();
            partitionGroupCountList = new List<int>();
            totalCount = 0;

            IC3SUtilGroupArray filterGroupArray = null;
            IC3SUtilGroupArray sortedGroupArray = null;

            lock (m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // The master list is loaded on first use and stays cached until an upload or
                // deletion drops it.
                if (this.m_masterGroupArray == null)
                {
                    uiErr = this._UpdateMasterGroupList();
                    if (uiErr.IsError == true) goto RET;
                }

                // The previous filtered view is destroyed before the new one is built. From here
                // on, any index a caller holds refers to the new view.
                if (this.m_groupArray != null)
                {
                    C3SUtil.DestroyIGroupArray(ref this.m_groupArray);
                }

                // マッチング対象外リストクリア
                this.ClearNoUseIndexList();
            
                // フィルタをかける
                if (itfFilter == null)
                {
                    // The excluded positions belonged to the old view and are cleared just above.
                    // With no filter, a copy of the master list is used, so destroying
                    // filterGroupArray later never touches m_masterGroupArray.
                    filterGroupArray = this.m_masterGroupArray.Copy();
                }
                else
                {
                    c3sErr = itfFilter.GetFilterGroupList(this.m_masterGroupArray, out filterGroupArray);
                    if (c3sErr.IsError == true)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                        goto RET;
                    }
                }

                // ソートをかける
                c3sErr = this.m_itfSorter.ByKind(filterGroupArray, out sortedGroupArray, sortKind);
                // The sorter returns a new array, and that sorted array becomes m_groupArray; the
                // unsorted filtered array is released on the way out.
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                m_groupArray = sortedGroupArray;

                // With sound pushed to the back, the view is described as exactly two partitions:
                // an unnamed one for everything else and one named after FileKindType.Sound.
                // Example: 10 groups of which 3 are sound give names ["", "Sound"] and counts [7,
                // 3]. With no sound groups the second count is 0.
                if (isPushSoundOnly == true)
                {
                    uiErr = this._PushDispType(FileKindType.Sound, true, ref m_groupArray, out int pushCount);
                    partitionNameList.Add("");
                    partitionNameList.Add(FileKindType.Sound.ToString());

                    partitionGroupCountList.Add(m_groupArray.Count - pushCount);
                    partitionGroupCountList.Add(pushCount);
                }
                else
                {
                    // パーティション情報を組み立てる
                    for (int groupIndex = 0; groupIndex < m_groupArray.Count; groupIndex++)
                    {
                        // Otherwise, consecutive groups with the same sort key name form one
                        // partition and the loop jumps past them. Only date sorts produce a
                        // distinct key, so any other sort kind yields one partition covering every
                        // group. Example: dates A, A, B give names [A, B] and counts [2, 1].
                        string partitionName;
                        partitionName = this._GetSortKeyName(this.m_groupArray[groupIndex], sortKind);

                        partitionNameList.Add(partitionName);

                        int countWk = 1;
                        for (int loopInd = groupIndex + 1; loopInd < this.m_groupArray.Count; loopInd++)
                        {
                            if (partitionName != this._GetSortKeyName(m_groupArray[loopInd], sortKind)) break;
                            countWk++;
                        }

                        partitionGroupCountList.Add(countWk);
                        // Advancing by countWk - 1 here plus the loop increment lands on the first
                        // group of the next partition.
                        groupIndex = groupIndex + countWk - 1;
                    }
                }


                totalCount = m_groupArray.Count;
            }
        RET:

            // 使わないかもしれないので、リリース
            if (filterGroupArray != null)
            {
                // The filtered array is always released, because the sorter produced a separate
                // array from it.
                C3SUtil.DestroyIGroupArray(ref filterGroupArray);
            }
            
            // 失敗した場合はリリース
            if (uiErr.IsError == true && sortedGroupArray != null)
            {
                // On success, sortedGroupArray is now m_groupArray and must stay alive, so only a
                // failed call releases it.
                C3SUtil.DestroyIGroupArray(ref sortedGroupArray);
            }

            return uiErr;
        }

        /// <summary>
        /// グループ総数を取得
        /// </summary>
        /// <returns>グループ総数</returns>
        public int GetTotalGroupCount()
        {
            int count = 0;
            UIError uiErr;

            lock (m_AsyncObj_ActCarp)
            {
                // Counts the unfiltered master list, loading it on first use. It returns 0 when
                // the manager is inactive or loading fails.
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_masterGroupArray == null)
                {
                    uiErr = this._UpdateMasterGroupList();
                    if (uiErr.IsError == true) goto RET;
                }

                count = this.m_masterGroupArray.Count;
            }

        RET:
            return count;
        }

        /// <summary>
        /// 未転送グループ総数を取得
        /// </summary>
        /// <returns>総数</returns>
        public int GetUntransGroupCount()
        {
            int count = 0;
            IC3SUtilGroupArray retGroupArray = null;
            UIError uiErr;

            // The master list is loaded before this method takes the lock; _UpdateMasterGroupList
            // takes the same lock itself.
            if (this.m_masterGroupArray == null)
            {
                uiErr = this._UpdateMasterGroupList();
                if (uiErr.IsError == true) goto RET;
            }

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                // ByTransfered with false selects into a temporary array that is only counted and
                // then destroyed in RET. UnTransferGroup uses the same call to pick its targets.
                c3sError c3sErr = this.m_itfFilter.ByTransfered(this.m_masterGroupArray, out retGroupArray, false);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                count = retGroupArray.Count;
            }

        RET:
            if (retGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref retGroupArray);
            }

            return count;
        }

        /// <summary>
        /// 動画グループ総数を取得
        /// </summary>
        /// <returns>総数</returns>
        public int GetMovieGroupCount()
        {
            int count = 0;
            IC3SUtilGroupArray retGroupArray = null;
            UIError uiErr;

            if (this.m_masterGroupArray == null)
            {
                uiErr = this._UpdateMasterGroupList();
                if (uiErr.IsError == true) goto RET;
            }

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                // A group counts as a movie when its format is MOV2, MOV or AVI. The resulting
                // array exists only to be counted and is destroyed in RET.
                c3sError c3sErr = this.m_itfFilter.ByObjectFormatCode(this.m_masterGroupArray,
                                                                      out retGroupArray,
                                                                      new PTPObjectFormat[]{PTPObjectFormat.PTP_OFC_MOV2,
                                                                                            PTPObjectFormat.PTP_OFC_MOV,
                                                                                            PTPObjectFormat.PTP_OFC_AVI},
                                                                                            false);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }
                count = retGroupArray.Count;
            }

        RET:
            if (retGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref retGroupArray);
            }

            return count;
        }

        /// <summary>
        /// 現在のフィルタで選出されたグループ総数を取得
        /// </summary>
        /// <returns>総数</returns>
        public int GetActiveGroupCount()
        {
            int count = 0;
            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                // Counts the current filtered view, which is empty until GetPartitionList has
                // built it.
                if (this.m_groupArray != null)
                {
                    count = this.m_groupArray.Count;
                }
            }
        RET:
            return count;
        }

        /// <summary>
        /// マッチングを待つ
        /// </summary>
        public UIError Wait4TransMatching()
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Matching is awaited at most once per manager, and later calls return at once.
                // The flag is only ever set in this class, never cleared.
                if (this.m_isMatching_Once == true) goto RET;

                // First waits for the group list, then waits for matching in a second lock
                // section. The lock is released in between, and the active flag is tested again
                // because a removal may have arrived meanwhile.
                c3sErr = this.m_itfCamContents.Wait4GroupList();
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }


            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                c3sErr = this.m_itfCamContents.Wait4Matching();
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                // フラグを立てる
                this.m_isMatching_Once = true;

            }
        RET:
            return uiErr;
        }

        /// <summary>
        /// フラグメント情報を待つ
        /// </summary>
        /// <returns></returns>
        public UIError Wait4Fragment()
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Blocks until the library has built its fragment array; no group data held here
                // changes.
                c3sErr = this.m_itfCamContents.Wait4FragmentArray();
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }
        RET:
            return uiErr;
        }
        /// <summary>
        /// フラグメント情報を待つ（拡張） MOVを単独ファイルに対応。
        /// </summary>
        /// <returns></returns>
        public UIError Wait4FragmentEx()
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                c3sErr = this.m_itfCamContents.Wait4FragmentArray();
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
                // Once the fragment array is ready, each master group's thumbnail is requested
                // with GetThumbDataEx and the returned stream is closed at once, so the data is
                // not kept. The whole pass runs under m_AsyncObj_ActCarp, and other members wait
                // for it.
                IC3SUtilGroupArray itfGroupArray = null;
                if (this.m_masterGroupArray == null)
                {
                    uiErr = this._UpdateMasterGroupList();
                    if (uiErr.IsError == true) goto RET;
                }
                itfGroupArray = this.m_masterGroupArray;
                MemoryStream memStrm = null;
                for (int ix = 0; ix < itfGroupArray.Count; ix++)
                {
                    memStrm = null;
                    itfGroupArray[ix].GetThumbDataEx(out memStrm);
                    if (memStrm != null)
                    {
                        memStrm.Close();
                        memStrm.Dispose();
                        memStrm = null;
                    }
                }
            }
        RET:
            return uiErr;
        }


        /// <summary>
        /// フィルタメソッド呼出し用クラスの配列を取得する
        /// </summary>
        /// <param name="filterTypeArray">フィルタ対象種別</param>
        /// <param name="filterElementList">フィルタ一覧クラス配列</param>
        /// <returns>UIError</returns>
        public UIError GetFilterElementList(C3SUtilFilterType[] filterTypeArray,
                                            out List<IC3SUtilFilterElement> itfFilterElementList)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            itfFilterElementList = null;
            List<IC3SUtilFilterElement> filterElementList = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // The list is created for the given filter types by the filter interface.
                c3sErr = this.m_itfFilter.GetIC3SUtilFilterElementList(filterTypeArray, out filterElementList);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
                itfFilterElementList = filterElementList;
                // The caller receives the same list object that is cached in m_filterElementList,
                // which Dispose and Uninitialize destroy.
                this.m_filterElementList = itfFilterElementList;
            }

        RET:
            return uiErr;
        }


        /// <summary>
        /// フィルタメソッド呼出し用クラスの配列を取得する
        /// </summary>
        /// <param name="filterElementList">フィルタ一覧クラス配列</param>
        /// <returns></returns>
        public UIError GetChildFilterElementList(IC3SUtilFilterElement itfFilterElement,
                                                 out List<IC3SUtilFilterElement> filterElementList)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            filterElementList = null;
            List<IC3SUtilFilterElement> childFilterElementList = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if (this.m_masterGroupArray == null)
                {
                    uiErr = this._UpdateMasterGroupList();
                    if (uiErr.IsError == true) goto RET;
                }

                // Child filters are computed against the unfiltered master list, so their choices
                // cover every group on the camera rather than only the current view.
                c3sErr = itfFilterElement.GetFilterElementList(this.m_masterGroupArray, out childFilterElementList);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                filterElementList = childFilterElementList;
            }
        RET:
            return uiErr;
        }

        /// <summary>
        /// フィルタ対象件数を取得する
        /// </summary>
        /// <param name="filterElement">フィルタクラス</param>
        /// <param name="groupCount">対象数</param>
        /// <returns></returns>
        public UIError GetGroupCount4FilterElement(IC3SUtilFilterElement itfFilterElement, out int groupCount)
        {
            int groupCountWk = 0;
            c3sError c3sErr;
            UIError uiErr = new UIError();

            groupCount = 0;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if (this.m_masterGroupArray == null)
                {
                    uiErr = this._UpdateMasterGroupList();
                    if (uiErr.IsError == true) goto RET;
                }

                // A null filter is not an error: the count stays 0 and a no-error result is
                // returned.
                if (itfFilterElement == null) goto RET;

                c3sErr = itfFilterElement.GetGroupCount(this.m_masterGroupArray, out groupCountWk);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
                groupCount = groupCountWk;
            }
        RET:
            return uiErr;
        }
        #endregion

        #region 公開メソッド 状態アクセス用
        /// <summary>
        /// カード状態取得 使用容量(MB)
        /// </summary>
        /// <param name="usedSpace">カードの使用容量(MB)</param>
        /// <param name="maxCapacity">カードの容量(MB)</param>
        /// <param name="percent">容量使用割合(%)</param>
        /// <returns>処理結果</returns>
        public UIError GetCardCapacity(out int percent, out double usedSpace, out double maxCapacity)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            percent = 0;
            usedSpace = 0;
            maxCapacity = 0;

            IC3SUtilMediaInfo itfMediaInfo = null;
            double dFreeSpace = 0;
            double dMaxCapacity = 0;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Capacity needs a bound camera element; without one the call fails with
                // INTERNAL_ERROR.
                if (this.m_itfCamContents.ActiveCameraElement == null)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                c3sErr = this.m_itfCamContents.ActiveCameraElement.GetMediaInfo(out itfMediaInfo);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                dFreeSpace = itfMediaInfo.FreeSpace;
                dMaxCapacity = itfMediaInfo.MaxCapacity;

            }

            // The figures are computed outside the lock from copies taken inside it. Example:
            // MaxCapacity 8000 and FreeSpace 2000 give used space 6000 and percent 75; the int
            // cast truncates toward zero.
            double dUsedSpace = dMaxCapacity - dFreeSpace;
            percent = (dMaxCapacity > 0) ? (int)((dUsedSpace / dMaxCapacity) * 100) : 0;
            usedSpace = dUsedSpace;
            maxCapacity = dMaxCapacity;

        RET:
            if (itfMediaInfo != null)
            {
                itfMediaInfo = null;
            }
            return uiErr;
        }

        /// <summary>
        /// カード状態取得 プロテクト状態
        /// </summary>
        /// <param name="MemState">カードの状態</param>
        /// <returns>処理結果</returns>
        public UIError GetCardState(out MEMORYCARD_STATE MemState)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            MemState = MEMORYCARD_STATE.NORMARL_CARD;

            IC3SUtilMediaInfo itfMediaInfo = null;
            c3sMediaAccessCapability capability;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if (this.m_itfCamContents.ActiveCameraElement == null)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                c3sErr = this.m_itfCamContents.ActiveCameraElement.GetMediaInfo(out itfMediaInfo);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                capability = itfMediaInfo.AccessCapability;
            }

            // A card reporting zero maximum capacity is treated as absent. Otherwise W means
            // writable and R or DLT mean locked, and any other capability keeps the NORMARL_CARD
            // default set at the top.
            if (itfMediaInfo.MaxCapacity == 0)
            {
                MemState = MEMORYCARD_STATE.NON_CARD;
            }
            else
            {
                switch (capability)
                {
                    case c3sMediaAccessCapability.W:
                        MemState = MEMORYCARD_STATE.NORMARL_CARD;
                        break;
                    case c3sMediaAccessCapability.R:
                    case c3sMediaAccessCapability.DLT:
                        MemState = MEMORYCARD_STATE.LOCK_CARD;
                        break;
                }
            }

        RET:
            if (itfMediaInfo != null)
            {
                itfMediaInfo = null;
            }
            return uiErr;
        }
        #endregion

        #region 公開メソッド 操作アクセス系


        /// <summary>
        /// 画像を右回転させる
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public UIError RotateRight(int index)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {

                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if ((this.m_groupArray == null) ||
                    (index < 0) ||
                    (this.m_groupArray.Count <= index))
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                // The new angle is computed from the group's current one: convert to degrees, add
                // 90 and convert back. Example: RIGHT_90 becomes 180 and then RIGHT_180. RIGHT_270
                // becomes 360, which has no case and yields ANGLE_CANCEL, the same value returned
                // for 0.
                int angleValue = this._GetAngleValue(this.m_groupArray[index].RotationAngle);
                angleValue = angleValue + 90;
                caRotationAngle angle = _GetRotationAngle(angleValue);

                // Failure here is reported as ERROR_ROTATE_ERROR, while a bad index above gives
                // INTERNAL_ERROR.
                c3sErr = this.m_groupArray[index].ReplaceRotationAngle(angle);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ROTATE_ERROR);
                    goto RET;
                }
            }

        RET:
            return uiErr;
        }

        /// <summary>
        /// 画像を左回転させる
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>処理結果</returns>
        public UIError RotateLeft(int index)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if ((this.m_groupArray == null) ||
                    (index < 0) ||
                    (this.m_groupArray.Count <= index))
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                int angleValue = this._GetAngleValue(this.m_groupArray[index].RotationAngle);
                // Subtracting 90 can give negative degrees, which _GetRotationAngle folds onto
                // right-hand values. Example: from 0 the result is -90 and RIGHT_270; from
                // RIGHT_90 it is 0 and ANGLE_CANCEL.
                angleValue = angleValue - 90;
                caRotationAngle angle = _GetRotationAngle(angleValue);

                c3sErr = this.m_groupArray[index].ReplaceRotationAngle(angle);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ROTATE_ERROR);
                    goto RET;
                }
            }
        RET:
            return uiErr;
        }

        /// <summary>
        /// 画像をプロテクトする
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public UIError SetProtect(int index)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if ((this.m_groupArray == null) ||
                    (index < 0) ||
                    (this.m_groupArray.Count <= index))
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                // An item that is already protected returns success without any library call.
                if (this.m_groupArray[index].IsReadOnly == true) goto RET;

                c3sErr = this.m_groupArray[index].SetReadOnly(true);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_PROTECT_ERROR);
                    goto RET;
                }
            }
        RET:
            return uiErr;
        }


        /// <summary>
        /// 画像をアンプロテクトする
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public UIError SetUnprotect(int index)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if ((this.m_groupArray == null) ||
                    (index < 0) ||
                    (this.m_groupArray.Count <= index))
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                // The mirror of SetProtect: an item that is not read-only returns success without
                // a library call.
                if (this.m_groupArray[index].IsReadOnly == false) goto RET;

                c3sErr = this.m_groupArray[index].SetReadOnly(false);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_PROTECT_ERROR);
                    goto RET;
                }
            }

        RET:
            return uiErr;
        }

        /// <summary>
        /// グループを消去する
        /// </summary>
        /// <param name="indexList">消去対象インデックスリスト</param>
        /// <returns></returns>
        public UIError RemoveGroup(List<int> indexList,
                                   ProgressCBR progressCB,
                                   out List<int> removedIndexList)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();
            UIError retUiErr4Protect = new UIError();

            removedIndexList = null;

            // Deletion progress counts items, not bytes: both the size total and the count total
            // equal indexList.Count.
            List<int> retRemovedIndexList = new List<int>(indexList.Count);

            ulong transedSize = 0;
            ulong totalTransSize = (ulong)indexList.Count;
            int transedCount = 0;
            int totalTransCount = indexList.Count;

            lock (this.m_AsyncObj_RemoveCancel)
            {
                // Claims the deletion busy flag; a second concurrent RemoveGroup is refused with
                // ERROR_ACCESS_DENIED.
                if (this.m_wait4RemoveFunc.WaitOne(0, false) == false)
                {
                    uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ACCESS_DENIED);
                    return uiErr;
                }

                this.m_wait4RemoveFunc.Reset();

                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }
            }

            // The indices are positions in m_groupArray, the current filtered view; without a view
            // nothing can be removed.
            if (this.m_groupArray == null)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            if (progressCB != null)
            {
                Object sender;
                // The Start report carries the dialog data, which hands m_removeCancelEvent to the
                // receiver; the later reports pass null.
                sender = new MainWindow_Controller.DLGDataWk(
                    CommonExecutionWindow.DIALOG_MODE.DELETE,
                    false,
                    this.m_removeCancelEvent);

                progressCB(ProgressKind.Start, transedSize, totalTransSize, transedCount, totalTransCount, sender);
            }


            // Reset after Start has been reported and before the first item, so a cancel signalled
            // before this run does not stop it.
            this.m_removeCancelEvent.Reset();

            for (int ix = 0; ix < indexList.Count; ix++)
            {
                int index = indexList[ix];
                // Cancellation is checked before each item. Items already deleted stay deleted and
                // are still removed from the view below.
                if (this.m_removeCancelEvent != null &&
                    this.m_removeCancelEvent.WaitOne(0) == true)
                {
                    uiErr.SetError(ErrorComponentID.UI, UIErrorID.OPERATION_CANCELLED);
                    break;
                }
                // The counters advance before the index check, so skipped and failed items also
                // move the progress.
                transedSize++;
                transedCount++;

                if (progressCB != null)
                {
                    progressCB(ProgressKind.Doing, transedSize, totalTransSize, transedCount, totalTransCount, null);
                }

                if ((this.m_groupArray == null) ||
                    (index < 0) ||
                    (this.m_groupArray.Count <= index))
                {
                    // Invalid positions, protection refusals and library failures are recorded in
                    // retUiErr4Protect and the loop moves on; only cancellation ends it early.
                    retUiErr4Protect.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_INVALID_INDEX);
                    continue;
                }

                // プロテクトされていたら解除
                if (this.m_groupArray[index].IsReadOnly == true)
                {
                    // プロテクトは転送モードでサポートを判定を使う
                    if (this.AppliMode == AppMode.Mode_A)
                    {
                        // プロテクトが掛かっているものは削除を実施しない。
                        if (retUiErr4Protect.IsError)
                        {
                            continue;
                        }
                        else
                        {
                            // In Mode_A, protected items are left on the card. The first such case
                            // records ERROR_DELETE_PROTECT_NOT_SUPPORTED, and once any per-item
                            // error is recorded this branch does not overwrite it.
                            retUiErr4Protect.SetError(ErrorComponentID.CARP,
                               UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED);
                            continue;
                        }
                    }
                    else
                    {
                        // In the other modes, protection is lifted first and the delete follows;
                        // if unprotecting fails, the item is skipped.
                        c3sErr = this.m_groupArray[index].SetReadOnly(false);
                        if (c3sErr.IsError == true)
                        {
                            retUiErr4Protect.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                            continue;
                        }
                    }
                }

                // DeleteBodyData removes the item from the camera. Only successful positions go
                // into the list used to shrink the view.
                c3sErr = this.m_groupArray[index].DeleteBodyData();
                if (c3sErr.IsError == true)
                {
                    retUiErr4Protect.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_DELETE_ERROR);
                    continue;
                }
                retRemovedIndexList.Add(index);
            }

            // 消去したインデックスを小さい方から順に並べる
            retRemovedIndexList.Sort();

            // 消去済みの数だけインデックスをずらして消去する
            int subIndex = 0;
            // The list is sorted ascending, and each earlier removal shifts later items down by
            // one, so each position is reduced by the number already removed. Example: removed
            // positions [2, 5, 7] become RemoveAt(2), RemoveAt(4), RemoveAt(5).
            for (int ix = 0; ix < retRemovedIndexList.Count; ix++)
            {
                this.m_groupArray.RemoveAt(retRemovedIndexList[ix] - subIndex);
                subIndex++;
            }

            // マッチング対象外リストクリア
            this.ClearNoUseIndexList();

            // The master list no longer matches the card, so it is dropped and the next query
            // reloads it from the camera.
            if (this.m_masterGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref this.m_masterGroupArray);
                this.m_masterGroupArray = null;
            }

            removedIndexList = retRemovedIndexList;

        RET:
            if (uiErr.IsError != true && retUiErr4Protect.IsError == true)
            {
                // A whole-call error (busy, inactive or cancelled) wins. Otherwise a per-item
                // problem becomes the result: the Mode_A protection refusal keeps its own ID, and
                // everything else becomes INTERNAL_ERROR.
                if (retUiErr4Protect.ErrorID == UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_DELETE_PROTECT_NOT_SUPPORTED);
                }
                else
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                }
            }

            if (progressCB != null)
            {
                // On success the End report is delayed by M_SHOW_PROGRESS_TIME, so the progress
                // stays on view for that long before the end is signalled.
                if (uiErr.IsError != true)
                {
                    Thread.Sleep(MainWindow_Controller.M_SHOW_PROGRESS_TIME);
                }
                progressCB(ProgressKind.End, transedSize, totalTransSize, transedCount, totalTransCount, null);
            }

            lock (this.m_AsyncObj_RemoveCancel)
            {
                // The busy flag is released under the same lock that was used to claim it.
                this.m_wait4RemoveFunc.Set();
            }
            return uiErr;
        }

        /// <summary>
        /// グループを合成ファイルに作成する
        /// </summary>
        /// <param name="index">対象インデックス</param>
        /// <returns></returns>
        public UIError FragmentGroup(int index)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Here the index is a position in m_masterGroupArray, not in the filtered view
                // used by the other per-item members, and GetExifDataEx is the only work done.
                if (this.m_masterGroupArray == null)
                {
                    uiErr = this._UpdateMasterGroupList();
                    if (uiErr.IsError == true) goto RET;
                }

                if (index < 0 || this.m_masterGroupArray.Count <= index)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                c3sErr = this.m_masterGroupArray[index].GetExifDataEx();
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }
        RET:
            return uiErr;
        }



        /// <summary>
        /// 転送可能なすべてのグループを転送する
        /// </summary>
        /// <returns>UIError</returns>
        public UIError AllTransferGroup()
        {
            UIError uiErr = new UIError();

            IC3SUtilGroupArray itfGroupArray = null;

            // Transfers every group in the master list regardless of the current filter. The
            // master array is passed directly and is not destroyed afterwards, because this class
            // keeps it.
            if (this.m_masterGroupArray == null)
            {
                uiErr = this._UpdateMasterGroupList();
                if (uiErr.IsError == true) goto RET;
            }

            // 転送対象はすべてのグループ
            itfGroupArray = this.m_masterGroupArray;

            // 画像転送
            uiErr = this._CamToPcTransferGroupList(itfGroupArray, false);
            if (uiErr.IsError == true) goto RET;

        RET:
            return uiErr;
        }

        /// <summary>
        /// 未転送グループを転送する
        /// </summary>
        /// <returns>UIError</returns>
        public UIError UnTransferGroup()
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            IC3SUtilGroupArray itfGroupArray = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if (this.m_masterGroupArray == null)
                {
                    uiErr = this._UpdateMasterGroupList();
                    if (uiErr.IsError == true) goto RET;
                }

                // 画像転送対象取得
                c3sErr = this.m_itfFilter.ByTransfered(this.m_masterGroupArray, out itfGroupArray, false);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            // 画像転送
            uiErr = this._CamToPcTransferGroupList(itfGroupArray, false);
            if (uiErr.IsError == true) goto RET;

        RET:
            if (itfGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref itfGroupArray);
            }

            return uiErr;
        }

        /// <summary>
        /// グループを転送する
        /// </summary>
        /// <param name="indexList">転送対象リスト</param>
        /// <returns>UIError</returns>
        public UIError TransferGroup(List<int> indexList)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            IC3SUtilGroupArray itfGroupArray = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // A fresh array collects the chosen groups from the current view. One invalid
                // index aborts the call before any transfer starts.
                c3sErr = C3SUtil.CreateIGroupArray(ref itfGroupArray);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                // リストから転送対象を取得
                for (int ix = 0; ix < indexList.Count; ix++)
                {
                    int index = indexList[ix];
                    if (this.m_groupArray == null ||
                        index < 0 ||
                        this.m_groupArray.Count <= index)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                        goto RET;
                    }
                    itfGroupArray.Add(this.m_groupArray[index]);
                }
            }

            // 画像転送
            uiErr = this._CamToPcTransferGroupList(itfGroupArray, false);
            if (uiErr.IsError == true) goto RET;

        RET:
            if (itfGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref itfGroupArray);
            }

            return uiErr;
        }

        /// <summary>
        /// 自動転送DOを行う
        /// </summary>
        public UIError AutoTransferDO()
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            IC3SUtilGroupArray itfGroupArray = null;

            // Requires a DO object. The camera supplies its own target list through GetTargetList,
            // and the transfer runs with isDO set, which adds count reports back to the camera.
            if (this.m_itfDO == null)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // DOから画像転送対象取得
                c3sErr = this.m_itfDO.GetTargetList(out itfGroupArray);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            // 画像転送
            uiErr = this._CamToPcTransferGroupList(itfGroupArray, true);
            if (uiErr.IsError == true) goto RET;

        RET:
            if (itfGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref itfGroupArray);
            }

            return uiErr;
        }



        /// <summary>
        /// 自動転送のキャンセル
        /// </summary>
        public void CancelAutoTransfer()
        {
            // Setting the shared cancel event stops bulk camera-to-PC transfers and the Muy cache
            // transfer alike, since both hand m_transCancelEvent to the library.
            if (this.m_transCancelEvent != null)
            {
                this.m_transCancelEvent.Set();
            }
            return;
        }


        /// <summary>
        /// 自動転送DOのキャンセル
        /// </summary>
        public void CancelAutoTransferDO()
        {
            if (this.m_transCancelEvent != null)
            {
                this.m_transCancelEvent.Set();
            }

            // Also tells the camera, through the DO object, that its cancel request was accepted.
            if (this.m_itfDO != null)
            {
                this.m_itfDO.NotifyCancelAccepted();
            }

            return;
        }

        /// <summary>
        /// PC→Camへファイル転送
        /// </summary>
        /// <returns></returns>
        public UIError PcToCamTrans(List<string> pathList, out int successCount)
        {
            c3sError c3sErr = new c3sError();
            UIError uiErr = new UIError();
            UIError uiErr4Send = new UIError();
            // ボディーファイル送信成功数を数える
            successCount = 0; 


            lock (this.m_AsyncObj_PcToCamCancel)
            {
                // Same claim-on-idle pattern as RemoveGroup, using the PC-to-camera busy flag.
                if (this.m_wait4PcToCamFunc.WaitOne(0, false) == false)
                {
                    uiErr4Send.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ACCESS_DENIED);
                    return uiErr4Send;
                }

                this.m_wait4PcToCamFunc.Reset();

                m_transedSize = 0;
                m_transedCount = 0;
                // Counts are per file; the byte total is filled in by the sizing pass below.
                m_totalTransCount = pathList.Count;
                m_totalTransSize = 0;

                if (this.IsActiveCarpManager == false)
                {
                    uiErr4Send.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }
            }

            // Sizing pass: one entry per path, in order, so fileSizeList[ix] always matches
            // pathList[ix]. A path that cannot be inspected gets 0 and adds nothing to the total.
            List<ulong> fileSizeList = new List<ulong>(pathList.Count);
            for (int ix = 0; ix < pathList.Count; ix++)
            {
                ulong soundSize = 0;
                ulong bodySize = 0;

                FileInfo fi = null;
                try
                {
                    fi = new FileInfo(pathList[ix]);
                }
                catch
                {
                    fileSizeList.Add(0);
                    continue;
                }

                // 動画の場合、THMファイルをサウンドメモと同一視して足しこみを行う
                if (String.Equals(fi.Extension, ".mov", StringComparison.CurrentCultureIgnoreCase) == true &&
                    this.IsSupportUploadMov == true)
                {
                    // When the camera supports movie upload, a .mov file also counts its
                    // same-named .THM file, found in the same folder with the extension replaced.
                    // A missing .THM makes the whole entry 0, movie body included. Example:
                    // clip.mov of 900 and clip.THM of 10 give 910.
                    FileInfo fiSound = null;

                    try
                    {
                        string strSoundPath = Path.GetDirectoryName(pathList[ix]) +
                                                "\\" +
                                                Path.GetFileNameWithoutExtension(pathList[ix]) +
                                                ".THM";

                        fiSound = new FileInfo(strSoundPath);

                        if (fiSound.Exists == false)
                        {
                            fileSizeList.Add(0);
                            continue;
                        }
                    }
                    catch
                    {
                        fileSizeList.Add(0);
                        continue;
                    }
                    soundSize = (ulong)fiSound.Length;
                }

                bodySize = (ulong)fi.Length;

                // 加算する
                fileSizeList.Add(soundSize + bodySize);
                this.m_totalTransSize = this.m_totalTransSize + (soundSize + bodySize);
            }


            // 一番最初に進捗通知
            if (this.m_transProgressCB != null)
            {
                Object sender = null;

                // In Mode_A the dialog data is built without a cancel event; the other modes pass
                // m_pcToCamCancelEvent, which SendBodyData also watches.
                if (this.AppliMode == AppMode.Mode_A)
                {
                    sender = new MainWindow_Controller.DLGDataWk(
                        CommonExecutionWindow.DIALOG_MODE.PCTOCAMERA,
                        true,
                        false,
                        null);
                }
                else
                {
                    sender = new MainWindow_Controller.DLGDataWk(
                        CommonExecutionWindow.DIALOG_MODE.PCTOCAMERA,
                        true,
                        this.m_pcToCamCancelEvent);
                }

                this.m_transProgressCB(ProgressKind.Start, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, sender);
            }

            // Reset after Start, so a cancel signalled before this run is not seen by it.
            this.m_pcToCamCancelEvent.Reset();

            ulong readCapacity = 0;
            for (int ix = 0; ix < pathList.Count; ix++)
            {
                // readCapacity is the running sum of expected sizes up to and including this file.
                // It drives both the space check and the progress floor below.
                this.m_transedCount++;

                //終了前に予想加算サイズ分をプロパティ通知
                readCapacity = readCapacity + fileSizeList[ix];

                // UCの画像日付を開始前に取得する
                bool isError4FileDateGet = false;
                DateTime fileDate = new DateTime();
                try
                {
                    // The file's last-write time is read before sending and passed to
                    // SendBodyData. If it cannot be read, the file is skipped with a SYSTEM error
                    // recorded.
                    fileDate = System.IO.File.GetLastWriteTime(pathList[ix]);
                }
                catch
                {
                    isError4FileDateGet = true;
                    uiErr.SetError(ErrorComponentID.SYSTEM, UIErrorID.INTERNAL_ERROR);
                }

                IC3SUtilGroup itfSameGroup = null;
                // PC→Cam用送信メソッドを呼び出す
                if (isError4FileDateGet == false)
                {
                    // 同一画像のチェックをする
                    c3sErr = this.m_itfCamContents.ActiveCameraElement.CheckSendBodyData(pathList[ix],
                                                                                         out itfSameGroup);
                    // CheckSendBodyData reports a group already on the camera through itfSameGroup
                    // and an unsupported file through its error. Either one skips this file, but
                    // the loop continues.
                    if (itfSameGroup != null)
                    {
                        isError4FileDateGet = true;
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_UPLOAD_SAME_IMAGE);
                    }

                    // サポートされているオブジェクトか
                    if (c3sErr.IsError == true)
                    {
                        isError4FileDateGet = true;
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_UPLOAD_NOT_SUPPORTED);
                    }

                }

                // 容量チェック
                if (isError4FileDateGet == false)
                {
                    double capacity;
                    // The card's free space is read again for every file and compared with the
                    // running expected total. Example: free 100 with files of 40 and 70 passes the
                    // first (total 40) and refuses the second (total 110). If the read fails,
                    // capacity stays 0 and any non-empty file is refused.
                    this._GetCardCapacity(out capacity);

                    double readCapacityWk = readCapacity;
                    if (capacity - readCapacityWk < 0)
                    {
                        isError4FileDateGet = true;
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_UPLOAD_NO_SPACE);
                    }  
                }


                if (isError4FileDateGet == false)
                {
                    c3sErr = this.m_itfCamContents.ActiveCameraElement.SendBodyData(pathList[ix],
                                                                                this.SendTranasSize,
                                                                                this.m_c3sTransProgressCB,
                                                                                null,
                                                                                this.m_pcToCamCancelEvent,
                                                                                fileDate,
                                                                                out itfSameGroup
                                                                                );
                    // Cancellation ends the loop at once, while other send failures mark this file
                    // and go on. On success the returned group is flagged as transferred and
                    // counted in successCount.
                    if (c3sErr.IsError == true && c3sErr.ErrorID == c3sErrorID.CS_ERR_OPERATION_CANCELED)
                    {
                        uiErr4Send.SetError(ErrorComponentID.CARP, UIErrorID.OPERATION_CANCELLED);
                        break;
                    }

                    if (c3sErr.IsError == true)
                    {
                        isError4FileDateGet = true;
                        uiErr4Send.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_UPLOAD_ERROR);
                    }
                    else
                    {
                        itfSameGroup.IsTrans = true;
                        successCount++;
                    }

                }

                //終了後、実転送量をプロパティ通知
                if (this.m_transedSize < readCapacity)
                {
                    // After each file, the progress figure is raised to at least the expected
                    // running total, so skipped or partly reported files still advance it.
                    // Example: callbacks reporting 40 for a 50-byte file leave the figure lifted
                    // to 50.
                    this.m_transedSize = readCapacity;

                    if (this.m_transProgressCB != null)
                    {
                        this.m_transProgressCB(ProgressKind.Doing, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
                    }
                }
            }

        RET:
            // 進捗通知
            if (this.m_transProgressCB != null)
            {
                this.m_transProgressCB(ProgressKind.End, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
            }

            // The uploaded files are now on the card, so the cached master list is dropped and
            // reloaded on next use.
            if (this.m_masterGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref this.m_masterGroupArray);
                this.m_masterGroupArray = null;
            }

            // A per-file problem recorded in uiErr replaces the send result. successCount still
            // tells the caller how many files went through.
            if (uiErr.IsError == true)
            {
                uiErr4Send = uiErr;
            }

            //一時停止してから転送可に戻す
            lock (this.m_AsyncObj_PcToCamCancel)
            {
                this.m_wait4PcToCamFunc.Set();
            }

            return uiErr4Send;
        }


        /// <summary>
        /// ムービー・プレイ用キャッシュ開始
        /// </summary>
        /// <param name="transFolderPath">転送先フォルダ</param>
        /// <returns></returns>
        public UIError StartCache4Muy(string transFolderPath)
        {
            UIError uiErr = new UIError();

            // Only one cache may be held at a time: a second start while the lock stream exists
            // fails.
            if (this.m_lockStream4Muy != null)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // The folder is deleted first and then locked, so each cache session starts without
            // the previous contents and is held by m_lockStream4Muy.
            c3sError c3sErr = C3SUtil.DeleteDirectory(transFolderPath);
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            c3sErr = C3SUtil.LockFolder(transFolderPath, false, out this.m_lockStream4Muy);
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }
        RET:
            return uiErr;
        }

        /// <summary>
        /// ムービー・プレイ用キャッシュ終了
        /// </summary>
        /// <param name="isDelete">消去するか</param>
        /// <returns></returns>
        public UIError EndCache4Muy(bool isDelete)
        {
            UIError uiErr = new UIError();

            if (this.m_lockStream4Muy == null)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // isDelete is passed through to UnlockFolder. The stream field is cleared only when
            // the unlock succeeds, so a failed end can be retried.
            c3sError c3sErr = C3SUtil.UnlockFolder(this.m_lockStream4Muy, isDelete);
            if (c3sErr.IsError == true)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }
            else
            {
                this.m_lockStream4Muy = null;
            }
        RET:
            return uiErr;
        }

        /// <summary>
        /// グループMuyスライドショー用高速転送を行う
        /// </summary>
        /// <param name="indexList">転送対象リスト</param>
        /// <param name="transGroupInfoList">転送対象リスト（異常発生時はNull）</param>
        /// <returns></returns>
        public UIError TransferGroup2Muy(List<int> indexList, string transFolderPath, out List<string> transGroupInfoList)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            IC3SUtilGroupArray itfGroupArray = null;
            transGroupInfoList = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Builds the target array from the current view as TransferGroup does, then copies
                // the groups through _CamToPcFreeTrans into transFolderPath.
                c3sErr = C3SUtil.CreateIGroupArray(ref itfGroupArray);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                // リストから転送対象を取得
                for (int ix = 0; ix < indexList.Count; ix++)
                {
                    int index = indexList[ix];
                    if (this.m_groupArray == null ||
                        index < 0 ||
                        this.m_groupArray.Count <= index)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                        goto RET;
                    }
                    itfGroupArray.Add(this.m_groupArray[index]);
                }
            }

            // 画像転送
            uiErr = this._CamToPcFreeTrans(itfGroupArray, transFolderPath, out transGroupInfoList);
            if (uiErr.IsError == true)
            {
                // After a cancel or a camera removal the partial list is discarded and the caller
                // gets null. Other failures keep the entries of the groups that finished before
                // the error.
                if (uiErr.ErrorID == UIErrorID.OPERATION_CANCELLED || this.IsActiveCarpManager == false)
                {
                    transGroupInfoList = null;
                }
            }

        RET:
            if (itfGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref itfGroupArray);
            }
            return uiErr;
        }

        /// <summary>
        /// ムービー・プレイ用キャッシュXML情報を登録する
        /// </summary>
        /// <param name="xmlSavePath">XML保存フォルダ</param>
        /// <param name="transFolderPath">キャッシュフォルダ</param>
        /// <param name="windowRect">ウィンドウサイズ</param>
        /// <param name="transGroupInfoList">MUY用転送情報リスト</param>
        /// <returns></returns>
        public UIError RegisterXml4Muy(string xmlSavePath, string transFolderPath, Rectangle windowRect, List<string> transGroupInfoList)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // Takes the list in the form TransferGroup2Muy returns it and hands it to
                // C3SUtil.WriteXml4Muy together with the cache folder and the window rectangle.
                c3sErr = C3SUtil.WriteXml4Muy(xmlSavePath, transFolderPath, windowRect, transGroupInfoList);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }
        RET:
            return uiErr;
        }

        /// <summary>
        /// ムービー・プレイLIMITED用XML情報を読み込む
        /// </summary>
        /// <param name="filePath">XMLパス</param>
        /// <returns></returns>
        public UIError LoadLimitedXml4Muy(string filePath, out string version)
        {
            UIError uiErr = new UIError();
            version = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                // The parser reads a Version element, then Format elements with Group,
                // NotSuppportType and SupportType children; each Format becomes one MuyLimitedWk
                // appended to m_muyLimitedWkList. The list is not cleared here, so loading twice
                // doubles the entries.
                XmlManager xmlWk = new XmlManager();

                XmlDocument xmlDoc = null;
                if (xmlWk.GetXmlDocument(filePath, out xmlDoc) == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                XmlNodeList xmlList = null;
                if (xmlWk.GetXmlNodeListByTagName(xmlDoc, "Version", out xmlList) ==  false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                // A file without a Version element is reported as NOT_SUPPORTED. Only the first
                // Version element's text is returned.
                if (xmlList == null || xmlList.Count == 0)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.NOT_SUPPORTED);
                    goto RET;
                }
                version = xmlWk.GetText4XmlNode(xmlList[0]);

                xmlList = null;
                if (xmlWk.GetXmlNodeListByTagName(xmlDoc, "Format", out xmlList) == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                for (int ix = 0; ix < xmlList.Count; ix++)
                {
                    XmlNode nodeWk =  xmlList[ix];

                    MuyLimitedWk info = new MuyLimitedWk();

                    List<XmlNode> retList = null;
                    if (xmlWk.GetChildXmlNodeList(nodeWk, "Group", out retList) == false)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                        goto RET;
                    }

                    // Each Group adds its Item Name attributes to the format set through
                    // _ChangeObjFormat4String and applies its Restrict values as limits. With
                    // several Groups in one Format, later limits overwrite earlier ones.
                    for (int jx = 0; jx < retList.Count; jx++)
                    {
                        List<XmlNode> retList4Child = null;
                        if (xmlWk.GetChildXmlNodeList(retList[jx], "Item", out retList4Child) == false)
                        {
                            uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                            goto RET;
                        }
                        for (int kx = 0; kx < retList4Child.Count; kx++)
                        {
                            string objStr = xmlWk.GetAttribute4XmlNode(retList4Child[kx], "Name");
                            info.m_objFomatList.Add(this._ChangeObjFormat4String(objStr));
                        }

                        retList4Child = null;
                        if (xmlWk.GetChildXmlNodeList(retList[jx], "Restrict", out retList4Child) == false)
                        {
                            uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                            goto RET;
                        }
                        for (int kx = 0; kx < retList4Child.Count; kx++)
                        {
                            string objStr = xmlWk.GetAttribute4XmlNode(retList4Child[kx], "Name");

                            // MaxSize and MaxMovieTimeBySec are parsed with TryParse and stored
                            // even when parsing fails, in which case the limit becomes 0. Example:
                            // text 120.5 sets the play-time limit to 120.5, while text abc sets it
                            // to 0.
                            if (objStr == "MaxSize")
                            {
                                ulong sizeWk;
                                ulong.TryParse(xmlWk.GetText4XmlNode(retList4Child[kx]), out sizeWk);
                                info.m_maxSize = sizeWk;
                            }

                            if (objStr == "MaxMovieTimeBySec")
                            {
                                double playTime;
                                double.TryParse(xmlWk.GetText4XmlNode(retList4Child[kx]), out playTime);
                                info.m_maxPlayTime = playTime;
                            }
                        }
                    }

                    retList = null;
                    // The tag name is matched exactly as spelt here. Any child named EOS or MET
                    // sets the matching exclusion flag, and other child names are ignored.
                    if (xmlWk.GetChildXmlNodeList(nodeWk, "NotSuppportType", out retList) == false)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                        goto RET;
                    }
                    for (int jx = 0; jx < retList.Count; jx++)
                    {
                        List<XmlNode> retList4Child = null;
                        if (xmlWk.GetChildXmlNodeList(retList[jx], out retList4Child) == false)
                        {
                            uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                            goto RET;
                        }
                        for (int kx = 0; kx < retList4Child.Count; kx++)
                        {
                            if (retList4Child[kx].Name == "EOS")
                            {
                                info.m_isNotSupportJudge_EOS = true;
                            }

                            if (retList4Child[kx].Name == "MET")
                            {
                                info.m_isNotSupportJudge_MET = true;
                            }
                        }
                    }

                    retList = null;
                    // Children named DC, DS or MET set the inclusion flags that the version 1.1
                    // rules in _CheckSupportType2Muy read.
                    if (xmlWk.GetChildXmlNodeList(nodeWk, "SupportType", out retList) == false)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                        goto RET;
                    }
                    for (int jx = 0; jx < retList.Count; jx++)
                    {
                        List<XmlNode> retList4Child = null;
                        if (xmlWk.GetChildXmlNodeList(retList[jx], out retList4Child) == false)
                        {
                            uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                            goto RET;
                        }
                        for (int kx = 0; kx < retList4Child.Count; kx++)
                        {
                            if (retList4Child[kx].Name == "DC")
                            {
                                info.m_isSupportJudge_DC = true;
                            }

                            if (retList4Child[kx].Name == "DS")
                            {
                                info.m_isSupportJudge_DS = true;
                            }

                            if (retList4Child[kx].Name == "MET")
                            {
                                info.m_isSupportJudge_MET = true;
                            }
                        }
                    }


                    this.m_muyLimitedWkList.Add(info);
                }
            }
        RET:
            return uiErr;
        }
        #endregion

        #region 表示用
        /// <summary>
        /// サムネイルイメージを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>Image</returns>
        public MemoryStream GetThumbImage(int index)
        {
            c3sError c3sErr;
            MemoryStream retMemStream = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // サムネイルイメージを作ります。
                MemoryStream memStream = null;
                // A failed thumbnail request returns null to the caller.
                c3sErr = this.m_groupArray[index].GetThumbDataEx(out memStream);
                if (c3sErr.IsError == true)
                {
                    retMemStream = null;
                    goto RET;
                }

                // Wide thumbnails are cut to ThumbViewArea and re-encoded by _GetCropStream; if
                // cropping fails, the uncropped stream is returned instead.
                if (this.m_groupArray[index].IsThumbWide == true)
                {
                    Rectangle cropRect = this.m_groupArray[index].ThumbViewArea;
                    retMemStream = this._GetCropStream(memStream, cropRect);
                }
                else
                {
                    retMemStream = memStream;
                }
            }
        RET:
            return retMemStream;
        }

        /// <summary>
        /// ダイアログ表示用イメージを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>Image</returns>
        public MemoryStream GetDispImage(int index)
        {
            c3sError c3sErr = new c3sError();
            MemoryStream retMemStream = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if ((this.m_groupArray == null) ||
                    (index < 0) ||
                    (this.m_groupArray.Count <= index))
                {
                    goto RET;
                }

                // MOV and MOV2 reuse the thumbnail path; GetThumbImage takes the same lock again,
                // which Monitor allows on the owning thread. AVI and still formats are fetched
                // through GetDispData with the receive chunk size.
                switch (this.m_groupArray[index].MainObjectFormatCode)
                {
                    // サムネイルで代用するファイル
                    case PTPObjectFormat.PTP_OFC_MOV:
                    case PTPObjectFormat.PTP_OFC_MOV2:
                        retMemStream = this.GetThumbImage(index);

                        break;
                    // ツール側で取得するファイル
                    default:
                        c3sErr = this.m_groupArray[index].GetDispData(this.TranasSize,
                                                                          null,
                                                                          null,
                                                                          null,
                                                                          out retMemStream);
                        break;
                }
            }
        RET:
            if (c3sErr.IsError == true)
            {
                retMemStream = null;
            }
            return retMemStream;
        }

        /// <summary>
        /// MDP Handoff 向けのボディーファイルパスを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public UIError GetFilePath4MDP(int index, 
                                       ProgressCBR progressCB, 
                                       ManualResetEvent cancelEvent, 
                                       out string path)
        {
            c3sError c3sErr = new c3sError();
            UIError uiErr = new UIError();

            path = null;

            Stream retStream = null;
            Stream retStream2 = null;

            lock (this.m_AsyncObj_MdpTransCancel)
            {
                // A second concurrent fetch is refused with OPERATION_CANCELLED rather than
                // ERROR_ACCESS_DENIED.
                if (this.m_wait4MdpTransFunc.WaitOne(0, false) == false)
                {
                    uiErr.SetError(ErrorComponentID.SYSTEM, UIErrorID.OPERATION_CANCELLED);
                    return uiErr;
                }

                this.m_wait4MdpTransFunc.Reset();

                // This fetch reports a single item; the byte total is chosen below according to the
                // format.
                this.m_bodyTransedSize = 0;
                this.m_bodyTotalTransSize = 0;
                this.m_bodyTransedCount = 0;
                this.m_bodyTotalTransCount = 1;

                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.SYSTEM, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }
            }


            if (this.m_groupArray == null ||
                index < 0 ||
                this.m_groupArray.Count <= index)
            {
                uiErr.SetError(ErrorComponentID.SYSTEM, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            IC3SUtilGroup itfGroup = this.m_groupArray[index];
            PTPObjectFormat objFormat;
            bool isRecursive = false;
            // Which object is fetched depends on the main format. AVI and MOV fetch the main body
            // and then the THM file; MOV2 and WAV fetch only the main body; any other format
            // fetches its WAV sound memo, sized by SoundMemoSize.
            switch (itfGroup.MainObjectFormatCode)
            {
                case PTPObjectFormat.PTP_OFC_AVI:
                case PTPObjectFormat.PTP_OFC_MOV:
                    this.m_bodyTotalTransSize = itfGroup.MainSize;
                    objFormat = itfGroup.MainObjectFormatCode;
                    isRecursive = true;
                    break;
                case PTPObjectFormat.PTP_OFC_MOV2:
                    this.m_bodyTotalTransSize = itfGroup.MainSize;
                    objFormat = itfGroup.MainObjectFormatCode;
                    break;
                case PTPObjectFormat.PTP_OFC_WAV:
                    this.m_bodyTotalTransSize = itfGroup.MainSize;
                    objFormat = itfGroup.MainObjectFormatCode;
                    break;
                default:
                    this.m_bodyTotalTransSize = itfGroup.SoundMemoSize;
                    objFormat = PTPObjectFormat.PTP_OFC_WAV;
                    break;
            }

            this.m_bodyProgressCB = progressCB;

            // 一番最初に進捗通知
            if (this.m_bodyProgressCB != null)
            {
                this.m_bodyProgressCB(ProgressKind.Start, 
                                       this.m_bodyTransedSize, 
                                       this.m_bodyTotalTransSize, 
                                       this.m_bodyTransedCount, 
                                       this.m_bodyTotalTransCount, 
                                       null);
            }

            // Reset so that _BodyProgressCBR adds the first reported offset of this fetch.
            this.m_isSaisyo_no_ikkaime = true;
            // The main object is fetched with progress reporting and the caller's cancel event;
            // the THM fetch that follows has neither.
            c3sErr = itfGroup.GetBodyDataByObjectFormatCode(this.TranasSize,
                                                                  this.m_bodyDataProgressCB,
                                                                  null,
                                                                  cancelEvent,
                                                                  c3sStreamType.PCDest,
                                                                  out retStream,
                                                                  objFormat);

            // Lack of space is recognised either from the utility component's stream error or from
            // the MDP component's disk-space error, and it is mapped to ERROR_TRANSFER_NO_SPACE;
            // anything else becomes INTERNAL_ERROR.
            if (c3sErr.IsError == true)
            {
                // 容量オーバー
                if ((c3sErr.ComponentID == c3sErrorComponentID.CS_ERR_COM_CODE_UTILITY &&
                    (int)c3sErr.ErrorID == CS_COM_CODE_UTIL_ERR_ID.CS_UTIL_ERR_STREAM_NO_SPACE_ON_TARGET_STREAM) ||
                    (c3sErr.ComponentID == c3sErrorComponentID.CS_ERR_COM_MDP &&
                    c3sErr.ErrorID == c3sErrorID.CS_ERR_APP_MDP_NO_SUFFICIENT_DISK_SPACE))
                {
                    uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_NO_SPACE);
                }
                else
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                }
                goto RET;
            }
            
            if (isRecursive)
            {
                c3sErr = itfGroup.GetBodyDataByObjectFormatCode(this.TranasSize,
                                                                null,
                                                                null,
                                                                null,
                                                                c3sStreamType.PCDest,
                                                                out retStream2,
                                                                PTPObjectFormat.PTP_OFC_THM);
                if (c3sErr.IsError == true)
                {
                    // 容量オーバー
                    if ((c3sErr.ComponentID == c3sErrorComponentID.CS_ERR_COM_CODE_UTILITY &&
                        (int)c3sErr.ErrorID == CS_COM_CODE_UTIL_ERR_ID.CS_UTIL_ERR_STREAM_NO_SPACE_ON_TARGET_STREAM) ||
                        (c3sErr.ComponentID == c3sErrorComponentID.CS_ERR_COM_MDP &&
                        c3sErr.ErrorID == c3sErrorID.CS_ERR_APP_MDP_NO_SUFFICIENT_DISK_SPACE))
                    {
                        uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_NO_SPACE);
                    }
                    else
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    }
                    goto RET;
                }
            }

            // The path is taken from the main stream when it is a FileStream. For any other stream
            // type, path stays null even though the call succeeded.
            FileStream fs = retStream as FileStream;
            if (fs != null)
            {
                path = fs.Name;
            }
            
        RET:
            if (retStream != null)
            {
                // Both streams are closed here on every path, so the caller receives only the path
                // and never an open handle.
                retStream.Close();
                retStream.Dispose();
                retStream = null;
            }

            if (retStream2 != null)
            {
                retStream2.Close();
                retStream2.Dispose();
                retStream2 = null;
            }

            // 一番最後に進捗通知
            if (this.m_bodyProgressCB != null)
            {
                this.m_bodyProgressCB(ProgressKind.End,
                                       this.m_bodyTransedSize,
                                       this.m_bodyTotalTransSize,
                                       this.m_bodyTransedCount,
                                       this.m_bodyTotalTransCount,
                                       null);
            }


            lock (this.m_AsyncObj_MdpTransCancel)
            {
                this.m_wait4MdpTransFunc.Set();
            }
            return uiErr;
        }
        
        /// <summary>
        /// 撮影日時記録を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>string</returns>
        public DateTime GetCaptureDate(int index)
        {
            // DateTime.MinValue is returned for an inactive manager or an invalid index.
            DateTime retRecordingDate = DateTime.MinValue;
            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }
                retRecordingDate = this.m_groupArray[index].MainCaptureDate;
            }
        RET:
            return retRecordingDate;
        }

        /// <summary>
        /// 画像ファイル名称を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>ファイル名称</returns>
        public string GetImageName(int index)
        {
            string retName = string.Empty;
            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }
                // The group's MainName is returned, or an empty string for an inactive manager or
                // an invalid index.
                retName = this.m_groupArray[index].MainName;
            }
        RET:
            return retName;
        }
        /// <summary>
        /// 画像ファイル番号を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>ファイル名称</returns>
        public string GetImageNumber(int index)
        {
            string retNumber = string.Empty;
            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }
                // ImageNumber is read straight from the group in the current view.
                retNumber = this.m_groupArray[index].ImageNumber;
            }
        RET:
            return retNumber;
        }

        /// <summary>
        /// 画像の回転角度を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>double</returns>
        public double GetRotateAngle(int index)
        {
            double retAngle = 0;


            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // Returns signed degrees from _GetAngleValue, so left rotations come back
                // negative, for example LEFT_90 as -90.
                retAngle = this._GetAngleValue(this.m_groupArray[index].RotationAngle);
            }
        RET:
            return retAngle;
        }


        /// <summary>
        /// バンドルグループごとのサムネイルイメージデータを取得する
        /// </summary>
        /// <param name="itfFilter">フィルター情報</param>
        /// <param name="sortKind">ソート種別</param>
        /// <param name="angle">回転角度</param>
        /// <param name="isPushSoundOnly">サウンドグループを後ろに固めるか</param>
        /// <returns>サムネイルスイメージデータ</returns>
        public MemoryStream GetThumbImage_Bundle(IC3SUtilFilterElement itfFilter, c3sutilSortKind sortKind, out double angle, bool isPushSoundOnly)
        {
            UIError uiErr;
            MemoryStream retMemStream = null;
            angle = 0;

            c3sError c3sErr;
            IC3SUtilGroupArray filterGroupArray = null;
            IC3SUtilGroupArray sortedGroupArray = null;

            // Builds its own filtered and sorted array from the master list, independent of
            // m_groupArray, and returns the first group's thumbnail and rotation. The temporary
            // arrays are destroyed before returning.
            if (this.m_masterGroupArray == null)
            {
                uiErr = this._UpdateMasterGroupList();
                if (uiErr.IsError == true) goto RET; ;
            }


            lock (m_AsyncObj_ActCarp)
            {
                if (m_isActiveCarpManager == false)
                {
                    goto RET;
                }

                // フィルタをかける
                c3sErr = itfFilter.GetFilterGroupList(this.m_masterGroupArray, out filterGroupArray);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                // ソートをかける
                c3sErr = m_itfSorter.ByKind(filterGroupArray, out sortedGroupArray, sortKind);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                if (sortedGroupArray.Count <= 0)
                {
                    goto RET;
                }

                // With sound pushed to the back, the first item is a non-sound group whenever one
                // exists.
                if (isPushSoundOnly == true)
                {
                    uiErr = this._PushDispType(FileKindType.Sound, true, ref sortedGroupArray, out int pushCount);
                }

                MemoryStream loopWk = null;
                // サムネイルイメージを作ります。
                c3sErr = sortedGroupArray[0].GetThumbDataEx(out loopWk);
                if (c3sErr.IsError == true)
                {
                    retMemStream = null;
                    goto RET;
                }

                if (sortedGroupArray[0].IsThumbWide == true)
                {
                    Rectangle cropRect = sortedGroupArray[0].ThumbViewArea;
                    retMemStream = this._GetCropStream(loopWk, cropRect);
                }
                else
                {
                    retMemStream = loopWk;
                }

                // The angle is set only when a thumbnail was produced; every early exit leaves it
                // at 0.
                angle = this._GetAngleValue(sortedGroupArray[0].RotationAngle);
            }

        RET:
            // 必要なくなったのでリリース
            if (filterGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref filterGroupArray);
            }

            // 必要なくなったので
            if (sortedGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref sortedGroupArray);
            }
            return retMemStream;
        }

        /// <summary>
        /// バンドルグループごとのサムネイルイメージサイズを取得する
        /// </summary>
        /// <param name="itfFilter">フィルター情報</param>
        /// <param name="sortKind">ソート種別</param>
        /// <param name="isPushSoundOnly">サウンドグループを後ろに固めるか</param>
        /// <returns>サイズ</returns>
        public Size GetThumbSize_Bundle(IC3SUtilFilterElement itfFilter, c3sutilSortKind sortKind, bool isPushSoundOnly)
        {
            UIError uiErr;
            Size size = new Size();
            PTPObjectFormat objFormat;

            c3sError c3sErr;
            IC3SUtilGroupArray filterGroupArray = null;
            IC3SUtilGroupArray sortedGroupArray = null;

            if (this.m_masterGroupArray == null)
            {
                uiErr = this._UpdateMasterGroupList();
                if (uiErr.IsError == true) goto RET;
            }


            lock (m_AsyncObj_ActCarp)
            {
                if (m_isActiveCarpManager == false)
                {
                    goto RET;
                }

                // フィルタをかける
                c3sErr = itfFilter.GetFilterGroupList(this.m_masterGroupArray, out filterGroupArray);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                // ソートをかける
                c3sErr = m_itfSorter.ByKind(filterGroupArray, out sortedGroupArray, sortKind);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                if (sortedGroupArray.Count <= 0)
                {
                    goto RET;
                }

                if (isPushSoundOnly == true)
                {
                    uiErr = this._PushDispType(FileKindType.Sound, true, ref sortedGroupArray, out int pushCount);
                }

                // Image and movie formats report the crop size for wide thumbnails and the stored
                // thumbnail size otherwise. Sound formats and any unlisted format return a zero
                // Size.
                switch (objFormat = sortedGroupArray[0].MainObjectFormatCode)
                {
                    
                    case PTPObjectFormat.PTP_OFC_AVI:
                    case PTPObjectFormat.PTP_OFC_JPEG:
                    case PTPObjectFormat.PTP_OFC_MOV:
                    case PTPObjectFormat.PTP_OFC_MOV2:
                    case PTPObjectFormat.PTP_OFC_RAW:
                    case PTPObjectFormat.PTP_OFC_CR2:
                        {
                            if (sortedGroupArray[0].IsThumbWide == true)
                            {
                                Rectangle cropRect = sortedGroupArray[0].ThumbViewArea;
                                size.Width = cropRect.Width;
                                size.Height = cropRect.Height;
                            }
                            else
                            {
                                size.Width = sortedGroupArray[0].ThumbWidth;
                                size.Height = sortedGroupArray[0].ThumbHeight;
                            }

                        }
                        break;
                    case PTPObjectFormat.PTP_OFC_MP3:
                    case PTPObjectFormat.PTP_OFC_WAV:
                        break;
                }
            }

        RET:
            // 必要なくなったのでリリース
            if (filterGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref filterGroupArray);
            }

            // 必要なくなったので
            if (sortedGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref sortedGroupArray);
            }

            return size;

        }

        /// <summary>
        /// バンドルグループごとの表示対象ファイル種別を取得する
        /// </summary>
        /// <param name="itfFilter">フィルター情報</param>
        /// <param name="sortKind">ソート種別</param>
        /// <param name="isPushSoundOnly">サウンドグループを後ろに固めるか</param>
        /// <returns>種別</returns>
        public FileKindType GetDispType_Bundle(IC3SUtilFilterElement itfFilter, c3sutilSortKind sortKind, bool isPushSoundOnly)
        {
            UIError uiErr;
            FileKindType retType = FileKindType.Image;
            PTPObjectFormat objFormat;

            c3sError c3sErr;
            IC3SUtilGroupArray filterGroupArray = null;
            IC3SUtilGroupArray sortedGroupArray = null;

            if (this.m_masterGroupArray == null)
            {
                uiErr = this._UpdateMasterGroupList();
                if (uiErr.IsError == true) goto RET;
            }


            lock (m_AsyncObj_ActCarp)
            {
                if (m_isActiveCarpManager == false)
                {
                    goto RET;
                }

                // フィルタをかける
                c3sErr = itfFilter.GetFilterGroupList(this.m_masterGroupArray, out filterGroupArray);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                // ソートをかける
                c3sErr = m_itfSorter.ByKind(filterGroupArray, out sortedGroupArray, sortKind);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                if (sortedGroupArray.Count <= 0)
                {
                    goto RET;
                }

                if (isPushSoundOnly == true)
                {
                    uiErr = this._PushDispType(FileKindType.Sound, true, ref sortedGroupArray,out int pushCount);
                }

                // Same filter, sort and push steps as the other bundle members; only the first
                // group's format is mapped to a display type, with Image as the default.
                objFormat = sortedGroupArray[0].MainObjectFormatCode;
                retType = this._GetDispType(objFormat);
            }

        RET:
            // 必要なくなったのでリリース
            if (filterGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref filterGroupArray);
            }

            // 必要なくなったので
            if (sortedGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref sortedGroupArray);
            }

            return retType;
        }

        /// <summary>
        /// 表示対象ファイル種別を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public FileKindType GetDispType(int index)
        {
            FileKindType retType = FileKindType.Image;
            PTPObjectFormat objFormat;

            lock (m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // The format is read under the lock and mapped after the lock is released, since
                // _GetDispType uses no shared state.
                objFormat = this.m_groupArray[index].MainObjectFormatCode;
            }

            retType =  this._GetDispType(objFormat);
        RET:
            return retType;
        }

        /// <summary>
        /// サムネイルイメージサイズを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public Size GetThumbSize(int index)
        {
            Size size = new Size();
            PTPObjectFormat objFormat;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }
                objFormat = this.m_groupArray[index].MainObjectFormatCode;

                // Same size rule as GetThumbSize_Bundle, applied to one position of the current
                // view.
                switch(objFormat)
                {
                    case PTPObjectFormat.PTP_OFC_AVI:
                    case PTPObjectFormat.PTP_OFC_JPEG:
                    case PTPObjectFormat.PTP_OFC_MOV:
                    case PTPObjectFormat.PTP_OFC_MOV2:
                    case PTPObjectFormat.PTP_OFC_RAW:
                    case PTPObjectFormat.PTP_OFC_CR2:
                        {
                            if (this.m_groupArray[index].IsThumbWide == true)
                            {
                                Rectangle cropRect = this.m_groupArray[index].ThumbViewArea;
                                size.Width = cropRect.Width;
                                size.Height = cropRect.Height;
                            }
                            else
                            {
                                size.Width = this.m_groupArray[index].ThumbWidth;
                                size.Height = this.m_groupArray[index].ThumbHeight;
                            }

                        }
                        break;
                    case PTPObjectFormat.PTP_OFC_MP3:
                    case PTPObjectFormat.PTP_OFC_WAV:
                        break;
                }
            }
        RET:
            return size;

        }

        /// <summary>
        /// ダイアログ表示用イメージサイズを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public Size GetDispSize(int index)
        {
            Size size = new Size();
            PTPObjectFormat objFormat;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }
                objFormat = this.m_groupArray[index].MainObjectFormatCode;

                // Stills report the display image size and movies the main image size; sound and
                // unlisted formats return a zero Size.
                switch (objFormat)
                {
                    
                    case PTPObjectFormat.PTP_OFC_JPEG:
                    case PTPObjectFormat.PTP_OFC_RAW:
                    case PTPObjectFormat.PTP_OFC_CR2:
                        {
                            size.Width  = this.m_groupArray[index].MainDispImgWidth;
                            size.Height = this.m_groupArray[index].MainDispImgHeight;
                        }
                        break;
                    case PTPObjectFormat.PTP_OFC_AVI:
                    case PTPObjectFormat.PTP_OFC_MOV:
                    case PTPObjectFormat.PTP_OFC_MOV2:
                        {
                            size.Width = this.m_groupArray[index].MainImgWidth;
                            size.Height = this.m_groupArray[index].MainImgHeight;
                        }
                        break;
                    case PTPObjectFormat.PTP_OFC_MP3:
                    case PTPObjectFormat.PTP_OFC_WAV:
                        break;
                }
            }
        RET:
            return size;

        }

        /// <summary>
        /// exif情報リストを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>exif情報リスト</returns>
        public void GetExifInfoList(int index, out List<string> exifTitleList, out List<string> exifValueList)
        {
            // Callers always receive lists: empty ones on any failure, and the library's parallel
            // title and value lists on success.
            exifTitleList = new List<string>();
            exifValueList = new List<string>();

            List<string> listTitles = null;
            List<string> listValues = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                c3sError c3sErr = this.m_groupArray[index].GetExifInfoList(out listTitles, out listValues);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }
            }

            exifTitleList = listTitles;
            exifValueList = listValues;
        RET:
            return;
        }

        #region マッチング対象外インデックスリストアクセスメソッド
        /// <summary>
        /// マッチング対象外インデックスリストにインデックスを追加する
        /// </summary>
        /// <param name="index">インデックス</param>
        public void SetNoUseIndex(int index)
        {
            bool blHit;

            lock (this.m_AsyncObj_UseIndex)
            {
                // Duplicates are ignored, and the list is re-sorted after each insert, so it stays
                // ascending and unique.
                blHit = this.m_checkIndexList.Contains(index);
                if (blHit == true) goto RET;

                this.m_checkIndexList.Add(index);
                this.m_checkIndexList.Sort();
            }

        RET:
            return;
        }
        /// <summary>
        /// インデックスをマッチング対象外リストから探す
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>あるか？true:ある</returns>
        public bool CheckNoUseIndex(int index)
        {
            bool bRet = false;
            bool blHit;

            lock (this.m_AsyncObj_UseIndex)
            {
                // IsUpload2Muy consults this before matching; a hit makes the group report false
                // without its formats being examined.
                blHit = this.m_checkIndexList.Contains(index);
                if (blHit == true)
                {
                    bRet = true;
                    goto RET;
                }
            }

        RET:
            return bRet;
        }

        /// <summary>
        /// マッチング対象外インデックスリストをクリアする
        /// </summary>
        public void ClearNoUseIndexList()
        {
            lock (this.m_AsyncObj_UseIndex)
            {
                this.m_checkIndexList.Clear();
            }
        }

        /// <summary>
        /// マッチング対象外インデックスリストのインデックスをシフトする
        /// </summary>
        /// <param name="index">インデックス</param>
        private void RemoveNoUseIndex(int index)
        {
            bool blHit;

            lock (this.m_AsyncObj_UseIndex)
            {
                blHit = false;
                // Removes one excluded position and shifts every later one down by one, mirroring
                // a removal from the view. Example: [2, 5, 8] with index 5 becomes [2, 7]; an
                // index not in the list changes nothing.
                for (int i = 0; i < this.m_checkIndexList.Count; i++)
                {
                    if (this.m_checkIndexList[i] == index)
                    {
                        this.m_checkIndexList.RemoveAt(i);
                        blHit = true;
                        break;
                    }
                }
                if (blHit == false) goto RET;


                for (int i = 0; i < this.m_checkIndexList.Count; i++)
                {
                    if (this.m_checkIndexList[i] >= index)
                    {
                        this.m_checkIndexList[i] = this.m_checkIndexList[i] - 1;
                    }
                }
            }
        RET:
            return;
        }
        #endregion
        #endregion

        #region 使わないかも
        /// <summary>
        /// Mov再生時間の取得
        /// </summary>
        /// <param name="index">リストのインデックス</param>
        /// <returns>単位 100mS</returns>
        public uint GetPlayRate(int index)
        {
            uint rate = 0;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // Returns the group's Rate unchanged, or 0 for an inactive manager or a bad index.
                rate = this.m_groupArray[index].Rate;
            }
        RET:
            return rate;
        }

        /// <summary>
        /// Mov撮影時間取得
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <remarks>高速度映像系機種のとき、記録されていないと例外がでる</remarks>
        /// <returns>撮影時間</returns>
        public uint GetCaptureRate(int index)
        {
            uint captureRate = 0;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                captureRate = this.m_groupArray[index].CaptureRate32;
            }
        RET:
            return captureRate;
        }

        /// <summary>
        /// DPOFかどうかを取得
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>true:DPOF</returns>
        public bool IsDpof(int index)
        {
            // Always false; the index is not examined.
            return false;
        }

        /// <summary>
        /// サウンドメモ付きかどうかを取得
        /// </summary>
        /// <returns>true:サウンドメモ付き</returns>
        public bool IsSoundMemo(int index)
        {
            c3sError c3sErr = new c3sError();
            bool retIsSoundMemo = false;
            PTPObjectFormat[] objFormatList = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // A sound-only group is never a sound memo. For any other group, a WAV among its
                // format codes makes the result true. Example: JPEG plus WAV gives true, JPEG
                // alone gives false.
                if (this.m_groupArray[index].MainObjectFormatCode == PTPObjectFormat.PTP_OFC_WAV) goto RET;

                c3sErr = this.m_groupArray[index].GetObjectFormatCodeList(out objFormatList);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }
            }

            for (int ix = 0; ix < objFormatList.Length; ix++)
            {

                if (objFormatList[ix] == PTPObjectFormat.PTP_OFC_WAV)
                {
                    retIsSoundMemo = true;
                    break;
                }
            }

        RET:
            return retIsSoundMemo;
        }
        #endregion


        /// <summary>
        /// プロテクトされているかを取得
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>プロテクトされているか</returns>
        public bool IsProtect(int index)
        {
            bool retProtect = false;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // Protection is read from IsReadOnly, the same flag SetProtect and SetUnprotect
                // change.
                if (this.m_groupArray[index].IsReadOnly == true)
                {
                    retProtect = true;
                }
            }
        RET:
            return retProtect;
        }


        /// <summary>
        /// 未転送グループかを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>未転送グループか</returns>
        public bool IsUnTransfer(int index)
        {
            bool retUnTransfer = false;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // IsTrans is set by successful camera-to-PC transfers and uploads in this class,
                // so those groups stop counting as untransferred.
                if (this.m_groupArray[index].IsTrans == false)
                {
                    retUnTransfer = true;
                }
            }
        RET:
            return retUnTransfer;
        }

        /// <summary>
        /// デジタルパノラマ合成ファイルかを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>デジタルパノラマ合成ファイルか</returns>
        public bool IsStitch(int index)
        {
            bool retStitch = false;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                // The answer comes from the group's IsStitchName flag.
                if (this.m_groupArray[index].IsStitchName == true)
                {
                    retStitch = true;
                }
            }
        RET:
            return retStitch;
        }

        /// <summary>
        /// ムービー再生で対応しているかを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public bool IsUpload2Muy(int index)
        {

            bool isUploadMuy = false;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }


                // The verdict is cached on the group in AssistantData as a C3SUtilObjWk, so a
                // group is evaluated once while it stays in the view; a cached entry is returned
                // immediately.
                C3SUtilObjWk wk = this.m_groupArray[index].AssistantData as C3SUtilObjWk;

                if (wk != null) return wk.m_isUpload2Muy;


                // Excluded positions are cached as false without their formats being examined.
                if (this.CheckNoUseIndex(index) == true)
                {
                    // マッチング処理にかからないので、処理中断
                    this.m_groupArray[index].AssistantData = new C3SUtilObjWk(isUploadMuy);
                    goto RET;
                }

                PTPObjectFormat[] objFormatList = null;
                c3sError c3sErr = this.m_groupArray[index].GetObjectFormatCodeList(out objFormatList);
                if (c3sErr.IsError == true)
                {
                    this.m_groupArray[index].AssistantData = new C3SUtilObjWk(isUploadMuy);
                    goto RET;
                }

                // A limit entry matches when its format set has the same size as the group's and
                // every entry format appears in the group. Example: a group [MOV, THM] matches an
                // entry [THM, MOV] but neither [MOV] nor [MOV, THM, WAV].
                List<PTPObjectFormat> groupObjFormatList = new List<PTPObjectFormat>(objFormatList);

                for (int ix = 0; ix < this.m_muyLimitedWkList.Count; ix++)
                {
                    MuyLimitedWk wkInfo = this.m_muyLimitedWkList[ix];
                    List<PTPObjectFormat> targetObjFormatList = wkInfo.m_objFomatList;

                    if (targetObjFormatList.Count != groupObjFormatList.Count) continue;

                    bool isHit = true;
                    for (int jx = 0; jx < targetObjFormatList.Count; jx++)
                    {
                        if (groupObjFormatList.Contains(targetObjFormatList[jx]) == false)
                        {
                            isHit = false;
                            break;
                        }
                    }

                    if (isHit == true)
                    {
                        // The first matching entry decides. Exceeding its play time or size, or
                        // failing _CheckSupportType2Muy, ends the search with false. An entry
                        // without Restrict values keeps m_maxSize at 0 and m_maxPlayTime at
                        // double.MinValue, so any group with a positive size fails.
                        if (this.m_groupArray[index].PlayTime > wkInfo.m_maxPlayTime ||
                            this.m_groupArray[index].TotalSize > wkInfo.m_maxSize) break;

                        if (this._CheckSupportType2Muy(wkInfo, this.m_groupArray[index]) == false) break;


                        isUploadMuy = true;
                        break;

                    }

                }

                // Every path that reaches format matching stores its result on the group before
                // returning.
                this.m_groupArray[index].AssistantData = new C3SUtilObjWk(isUploadMuy);

            }

        RET:
            return isUploadMuy;
        }

        /// <summary>
        /// ハイスピードムービーかを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>真:ハイスピードムービー、偽:ハイスピードムービーではない。</returns>
        public bool IsHighSpeedMovie(int index)
        {
            bool isHighSpeedMv = false;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                List<c3sutilMovieType> movieTypeList = null;

                c3sError c3sErr = this.m_groupArray[index].GetMovieType(out movieTypeList);
                if (c3sErr.IsError == true)
                {
                    goto RET;
                }

                // Three conditions must all hold: the movie types include DC_Movie_HighSpeed,
                // Scale equals CaptureScale32, and CaptureRate32 is a whole multiple of Rate.
                // Example: capture rate 240 with rate 30 leaves remainder 0 and gives true, while
                // 250 leaves 10 and gives false.
                bool isHeigSpdMv = movieTypeList.Contains(c3sutilMovieType.DC_Movie_HighSpeed);

                if (isHeigSpdMv == false) goto RET;

                if (this.m_groupArray[index].Scale != this.m_groupArray[index].CaptureScale32) goto RET;

                if (this.m_groupArray[index].CaptureRate32 % this.m_groupArray[index].Rate != 0) goto RET;


                isHighSpeedMv = true;
            }

        RET:

            return isHighSpeedMv;

        }

        /// <summary>
        /// ファイル種別区分を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns></returns>
        public FileKindType GetFileKindType(int index)
        {
            c3sError c3sErr;
            FileKindType retType = FileKindType.Image;
            PTPObjectFormat objFormat;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                if (this.m_groupArray == null ||
                    index < 0 ||
                    this.m_groupArray.Count <= index)
                {
                    goto RET;
                }

                objFormat = this.m_groupArray[index].MainObjectFormatCode;
                switch (objFormat)
                {
                    // JPEG and RAW groups are classified by the formats they contain: JPEG only
                    // gives Image, RAW only gives RAW, both give JPG_RAW, and neither keeps the
                    // Image default. The scan stops early once both have been seen.
                    case PTPObjectFormat.PTP_OFC_JPEG:
                    case PTPObjectFormat.PTP_OFC_RAW:
                        {
                            PTPObjectFormat[] retFormatArray = null;
                            c3sError err = this.m_groupArray[index].GetObjectFormatCodeList(out retFormatArray);
                            if (err.IsError == true)
                            {
                                goto RET;
                            }

                            bool isContainJpeg = false;
                            bool isContainRaw = false;

                            for(int ix = 0; ix < retFormatArray.Length;ix++)
                            {
                                if (isContainJpeg == true && isContainRaw == true) break;

                                if (retFormatArray[ix] == PTPObjectFormat.PTP_OFC_JPEG)
                                {
                                    isContainJpeg = true;
                                    continue;
                                }

                                if(retFormatArray[ix] == PTPObjectFormat.PTP_OFC_RAW)
                                {
                                    isContainRaw = true;
                                    continue;
                                }
                            }

                            if (isContainJpeg == true && isContainRaw == false)
                            {
                                retType = FileKindType.Image;
                            }
                            else if (isContainJpeg == false && isContainRaw == true)
                            {
                                retType = FileKindType.RAW;
                            }
                            else if (isContainJpeg == true && isContainRaw == true)
                            {
                                retType = FileKindType.JPG_RAW;
                            }
                            else
                            {
                                goto RET;
                            }

                            break;
                        }

                    case PTPObjectFormat.PTP_OFC_CR2:
                        {
                            retType = FileKindType.RAW;
                        }
                        break;
                    case PTPObjectFormat.PTP_OFC_AVI:
                    case PTPObjectFormat.PTP_OFC_MOV:
                    case PTPObjectFormat.PTP_OFC_MOV2:
                        {
                            List<c3sutilMovieType> movieType = null;

                            // Movies are split by movie type. High speed wins over digest when
                            // both are present, and a failed type query falls back to Movie.
                            c3sErr = this.m_groupArray[index].GetMovieType(out movieType);
                            if (c3sErr.IsError == true)
                            {
                                retType = FileKindType.Movie;
                                goto RET;
                            }

                            bool isHighSpeedMovie = movieType.Contains(c3sutilMovieType.DC_Movie_HighSpeed);

                            bool isMovieDigest = movieType.Contains(c3sutilMovieType.DC_Movie_Digest);

                            if (isHighSpeedMovie == true)
                            {
                                retType = FileKindType.HighSpeedMovie;
                            }
                            else if (isMovieDigest == true)
                            {
                                retType = FileKindType.MovieDigest;
                            }
                            else
                            {
                                retType = FileKindType.Movie;
                            }
                        }
                        break;
                    // MP3 and unlisted formats keep the Image default.
                    case PTPObjectFormat.PTP_OFC_MP3:
                        goto RET;
                }
            }

        RET:
            return retType;
        }

        #region 仮想メソッド
        private c3sError LibElementCB(IC3SUtilLibElement itfLibElement, c3sAppearStatus AppearStatus)
        {

            // Remove
            if (AppearStatus != c3sAppearStatus.Appear)
            {
                this.m_isActiveCarpManager = false;
                if (this.RemoveCameraEvent != null)
                {
                    this.RemoveCameraEvent(itfLibElement, null);
                }
                // どのカメラが無くなったかの情報はいらないので、非管理カードを引く処理はしない。
            }
            // The library always receives a fresh c3sError here, whatever happened above.
            return new c3sError();
        }

        /// <summary>
        /// 転送進捗管理デリゲート受け渡し先メソッド
        /// </summary>
        /// <param name="itemInst">送受信クラスのインスタンス</param>
        /// <param name="progress">進捗情報</param>
        /// <param name="refer">アプリ側データのaddress</param>
        /// <returns>処理結果</returns>
        private c3sError _TransProgressCBR(IC3SItem itemInst, ref caProgress progress, object refer)
        {
            // Write-end reports add lOffset and read-end reports add lLength to the shared
            // counter, and header-end reports only re-send the current figure. Each report is
            // forwarded with a null sender to the registered UI listener, if any.
            if (progress.lMessage == caProgressMsg.STREAM_WRITE_END)
            {
                this.m_transedSize = this.m_transedSize + progress.lOffset;

                if (this.m_transProgressCB != null)
                {
                    this.m_transProgressCB(ProgressKind.Doing, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
                }
            }
            else if (progress.lMessage == caProgressMsg.STREAM_READ_END)
            {
                this.m_transedSize = this.m_transedSize + progress.lLength;

                //ここはPC→Camで呼び出される
                if (this.m_transProgressCB != null)
                {
                    this.m_transProgressCB(ProgressKind.Doing, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
                }
            }
            else if (progress.lMessage == caProgressMsg.FILE_HEADER_END)
            {
                if (this.m_transProgressCB != null)
                {
                    this.m_transProgressCB(ProgressKind.Doing, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
                }

            }

            return new c3sError();
        }



        /// <summary>
        /// Progress for GetFilePath4MDP. Only the first write-end or read-end report of a fetch
        /// adds its lOffset; after that, write-end reports re-send the current figure and read-end
        /// reports add lLength. Example: a first read report with offset 100 and length 50 moves
        /// the counter from 0 to 150, and a second with length 50 moves it to 200.
        /// </summary>
        private c3sError _BodyProgressCBR(IC3SItem itemInst, ref caProgress progress, object refer)
        {
            if (progress.lMessage == caProgressMsg.STREAM_WRITE_END)
            {
                if (this.m_isSaisyo_no_ikkaime == true)
                {
                    this.m_bodyTransedSize += progress.lOffset;
                    this.m_isSaisyo_no_ikkaime = false;
                }

                if (this.m_bodyProgressCB != null)
                {
                    this.m_bodyProgressCB(ProgressKind.Doing, 
                                           this.m_bodyTransedSize, 
                                           this.m_bodyTotalTransSize, 
                                           this.m_bodyTransedCount, 
                                           this.m_bodyTotalTransCount, 
                                           null);
                }
            }
            else if (progress.lMessage == caProgressMsg.STREAM_READ_END)
            {
                 if (this.m_isSaisyo_no_ikkaime == true)
                 { 
                    this.m_bodyTransedSize += progress.lOffset;
                    this.m_isSaisyo_no_ikkaime = false;
                 }

                 this.m_bodyTransedSize += progress.lLength;

                //ここはPC→Camで呼び出される
                if (this.m_bodyProgressCB != null)
                {
                    this.m_bodyProgressCB(ProgressKind.Doing, 
                                           this.m_bodyTransedSize, 
                                           this.m_bodyTotalTransSize, 
                                           this.m_bodyTransedCount, 
                                           this.m_bodyTotalTransCount, 
                                           null);
                }
            }
            else if (progress.lMessage == caProgressMsg.FILE_HEADER_END)
            {
                if (this.m_bodyProgressCB != null)
                {
                    this.m_bodyProgressCB(ProgressKind.Doing, 
                                           this.m_bodyTransedSize, 
                                           this.m_bodyTotalTransSize, 
                                           this.m_bodyTransedCount, 
                                           this.m_bodyTotalTransCount, 
                                           null);
                }
            }

            return new c3sError();
        }

        /// <summary>
        /// Turns camera DO requests into DOEvent: DO_TRANSFERRED and DO_UPDATED both raise
        /// Transfer. Any other function is ignored, and nothing is raised when no handler is
        /// attached.
        /// </summary>
        private c3sError _DORequestCB(IC3SUtilLibElement itfCamElement, caCameraDOFunc doFunc)
        {
            c3sError retError = new c3sError();

            if (this.DOEvent != null)
            {
                switch (doFunc)
                {
                    
                    case caCameraDOFunc.DO_TRANSFERRED:  // 転送
                    case caCameraDOFunc.DO_UPDATED:      // CF Update
                        this.DOEvent(DOEventType.Transfer);
                        break;
                }
            }

            return retError;
        }
        /// <summary>
        /// Forwards a camera-side cancel as DOEvent with Cancel.
        /// </summary>
        private c3sError _DOCancelCB(IC3SUtilLibElement itfCamElement)
        {
            c3sError retError = new c3sError();

            if (this.DOEvent != null)
            {
                this.DOEvent(DOEventType.Cancel);
            }

            return retError;
        }

        /// <summary>
        /// マスターグループ配列情報変数更新
        /// </summary>
        /// <returns></returns>
        private UIError _UpdateMasterGroupList()
        {
            // Waits for the library's group list, destroys any cached master array and fetches a
            // new one, all under m_AsyncObj_ActCarp. Callers invoke it whenever m_masterGroupArray
            // is null.
            c3sError c3sErr;
            UIError uiErr = new UIError();

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                c3sErr = this.m_itfCamContents.Wait4GroupList();
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                if (this.m_masterGroupArray != null)
                {
                    C3SUtil.DestroyIGroupArray(ref this.m_masterGroupArray);
                    this.m_masterGroupArray = null;
                }

                c3sErr = this.m_itfCamContents.GetGroupList(out this.m_masterGroupArray);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }
        RET:
            return uiErr;
        }

        private UIError _CamToPcTransferGroupList(IC3SUtilGroupArray itfGroupArray, bool isDO)
        {
            c3sError c3sErr = new c3sError();
            UIError uiErr = new UIError();

            // Shared by AllTransferGroup, UnTransferGroup, TransferGroup and AutoTransferDO. The
            // counters start at zero with the group count as the item total; the byte total is
            // summed once the busy flag is claimed.
            lock (this.m_AsyncObj_CamToPcCancel)
            {
                if (this.m_wait4CamToPcFunc.WaitOne(0, false) == false)
                {
                    uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ACCESS_DENIED);
                    return uiErr;
                }

                this.m_wait4CamToPcFunc.Reset();

                this.m_transedSize = 0;
                this.m_transedCount = 0;
                this.m_totalTransCount = itfGroupArray.Count;
                this.m_totalTransSize = 0;

                // Reset before the loop, so a cancel signalled before this run does not stop it.
                this.m_transCancelEvent.Reset();

                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }
            }


            // A DO transfer needs the DO object for its camera-side count reports.
            if (isDO == true && this.m_itfDO == null)
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // 合計転送サイズ計算
            for (int ix = 0; ix < itfGroupArray.Count; ix++)
            {
                this.m_totalTransSize = this.m_totalTransSize + itfGroupArray[ix].TotalSize;
            }

            // 一番最初に進捗通知
            if (this.m_transProgressCB != null)
            {
                Object sender = null;


                // DO transfers pass no cancel event in the dialog data, and other transfers pass
                // m_transCancelEvent.
                if (isDO == true)
                {
                    sender = new MainWindow_Controller.DLGDataWk(
                        CommonExecutionWindow.DIALOG_MODE.CAMERATOPC,
                        true,
                        null);
                }
                else
                {
                    sender = new MainWindow_Controller.DLGDataWk(
                        CommonExecutionWindow.DIALOG_MODE.CAMERATOPC,
                        true,
                        this.m_transCancelEvent);

                }

                this.m_transProgressCB(ProgressKind.Start, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, sender);
            }

            // DOのみ進捗通知(初回)
            if (isDO == true)
            {
                // The camera receives a count report before the first item and after each skipped
                // or finished one; a failed report aborts the run.
                c3sErr = this.m_itfDO.NotifyProgress((uint)this.m_transedCount, (uint)this.m_totalTransCount);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }
            }

            for (int ix = 0; ix < itfGroupArray.Count; ix++)
            {
                this.m_transedCount = this.m_transedCount + 1;



                // 対象画像がある転送先クロスファイルシステムまでのサイズを追加してチェックする
                c3sErr = this.m_itfCamContents.CheckFreeSpace4CachelessTransDrive(itfGroupArray[ix].TotalSize,
                                                                                   MainWindow_Controller.M_LIMIT_FREE_SPACE);
                // Before each group, the cacheless target drive must have room for the group's
                // TotalSize with the M_LIMIT_FREE_SPACE margin. A shortage gives
                // ERROR_TRANSFER_NO_SPACE and stops the run.
                if (c3sErr.IsError == true)
                {
                    if (c3sErr.ErrorID == c3sErrorID.CS_ERR_NO_SUFFICIENT_DISK_SPACE)
                    {
                        uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_NO_SPACE);
                    }
                    else
                    {
                        uiErr.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);

                    }

                    break;
                }

                // 転送対象外の形式はスルー
                if (itfGroupArray[ix].MainObjectFormatCode == PTPObjectFormat.PTP_OFC_UNKNOWN)
                {
                    // Groups of unknown format are not copied but still count as done, in bytes
                    // and items, so the totals are reached.
                    this.m_transedSize += itfGroupArray[ix].TotalSize;

                    if (this.m_transProgressCB != null)
                    {
                        this.m_transProgressCB(ProgressKind.Doing, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
                    }

                    if (isDO == true)
                    {
                        c3sErr = this.m_itfDO.NotifyProgress((uint)this.m_transedCount, (uint)this.m_totalTransCount);
                        if (c3sErr.IsError == true)
                        {
                            uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                            break;
                        }
                    }

                    continue;
                }

                // In Mode_A, each group's Exif data is fetched before its transfer; a failure
                // there ends the run with ERROR_TRANSFER_ERROR.
                if (this.AppliMode == AppMode.Mode_A)
                {
                    // Exif情報取得
                    c3sErr = itfGroupArray[ix].GetExifDataEx();
                    if (c3sErr.IsError == true)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_TRANSFER_ERROR);
                        break;
                    }
                }


                List<string> transPathList = null;
                // Free転送



                c3sErr = itfGroupArray[ix].AutoTransferBodyData4Cacheless(this.TranasSize, 
                                                                          this.m_c3sTransProgressCB,
                                                                          null,
                                                                          this.m_transCancelEvent,
                                                                          out transPathList);


                // Failure mapping: cancel gives OPERATION_CANCELLED, a transfer-count limit gives
                // ERROR_TRANSFER_OVER_COUNT, lack of disk space gives ERROR_TRANSFER_NO_SPACE, and
                // anything else gives ERROR_TRANSFER_ERROR. Every failure ends the run, and groups
                // already copied stay copied.
                if (c3sErr.IsError == true)
                {
                    if (c3sErr.ErrorID == c3sErrorID.CS_ERR_OPERATION_CANCELED)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.OPERATION_CANCELLED);
                        break;
                    }

                    if(c3sErr.ErrorID == c3sErrorID.CS_ERR_TRANSFER_COUNT_OVER)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_TRANSFER_OVER_COUNT);
                        break;
                    }

                    if (c3sErr.ErrorID == c3sErrorID.CS_ERR_NO_SUFFICIENT_DISK_SPACE)
                    {
                        uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_NO_SPACE);
                    }
                    else
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_TRANSFER_ERROR);
                    }

                    break;
                }

                // Success marks the group transferred and records every written path in the
                // application settings.
                itfGroupArray[ix].IsTrans = true;

                for (int jx = 0; jx < transPathList.Count; jx++)
                {
                    MainWindow_Controller.m_appSettings.AddTransFile(transPathList[jx]);
                }
            

                // DOのみ進捗通知
                if (isDO == true)
                {
                    c3sErr = this.m_itfDO.NotifyProgress((uint)this.m_transedCount, (uint)this.m_totalTransCount);
                    if (c3sErr.IsError == true)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                        break;
                    }
                }

            }
        RET:
            // 進捗通知
            if (this.m_transProgressCB != null)
            {
                // End is reported on every exit path once the busy flag has been claimed.
                this.m_transProgressCB(ProgressKind.End, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
            }

            lock (this.m_AsyncObj_CamToPcCancel)
            {
                this.m_wait4CamToPcFunc.Set();
            }

            return uiErr;
        }

        private UIError _CamToPcFreeTrans(IC3SUtilGroupArray itfGroupArray, string transFolderPath, out List<string> transGroupInfoList)
        {
            c3sError c3sErr;
            UIError uiErr = new UIError();
            transGroupInfoList = new List<string>();

            string drive = null;
            // The destination must have a resolvable root. A path that makes GetDirectoryRoot
            // throw ends the call with ERROR_BAD_PATHNAME before the counters or the busy flag are
            // touched.
            try
            {
                drive = Directory.GetDirectoryRoot(transFolderPath);
                drive = drive.Substring(0, 1);
            }
            catch
            {
                uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_BAD_PATHNAME);
                return uiErr;
            }

            lock (this.m_AsyncObj_CamToPcCancel)
            {
                if (this.m_wait4CamToPcFunc.WaitOne(0, false) == false)
                {
                    uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_ACCESS_DENIED);
                    return uiErr;
                }

                this.m_wait4CamToPcFunc.Reset();

                this.m_transedSize = 0;
                this.m_transedCount = 0;
                this.m_totalTransCount = itfGroupArray.Count;
                this.m_totalTransSize = 0;

                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }
            }

            for (int ix = 0; ix < itfGroupArray.Count; ix++)
            {
                m_totalTransSize = m_totalTransSize + itfGroupArray[ix].TotalSize;
            }

            if (this.m_transProgressCB != null)
            {
                // The dialog data is built with the MUY mode and m_transCancelEvent, so
                // CancelAutoTransfer also stops this transfer.
                Object sender = new MainWindow_Controller.DLGDataWk(
                                            CommonExecutionWindow.DIALOG_MODE.MUY,
                                            true,
                                            this.m_transCancelEvent);

                this.m_transProgressCB(ProgressKind.Start, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, sender);
            }

            m_transCancelEvent.Reset();

            for (int ix = 0; ix < itfGroupArray.Count; ix++)
            {
                // 対象画像がある転送先クロスファイルシステムまでのサイズを追加してチェックする
                c3sErr = C3SUtil.CheckFreeSpaceByFolder(itfGroupArray[ix].TotalSize + MainWindow_Controller.M_LIMIT_FREE_SPACE,
                                                          transFolderPath);

                // Before each group, free space is checked on the destination folder itself for
                // the group's size plus the margin.
                if (c3sErr.IsError == true)
                {
                    if (c3sErr.ErrorID == c3sErrorID.CS_ERR_NO_SUFFICIENT_DISK_SPACE)
                    {
                        uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_NO_SPACE);
                    }
                    else
                    {
                        uiErr.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                    }
                    break;
                }

                // Unlike the cacheless path, the item count advances only after the space check
                // passes.
                this.m_transedCount = this.m_transedCount + 1;

                if (this.AppliMode == AppMode.Mode_A)
                {
                    // Exif情報取得

                    c3sErr = itfGroupArray[ix].GetExifDataEx();
                    if (c3sErr.IsError == true)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_TRANSFER_ERROR);
                        break;
                    }
                }

                // Each successful group adds its main name, then its related file names, then a
                // null separator to transGroupInfoList. Example: A.MOV with a1 and a2, then B.MOV
                // with b1, give [A.MOV, a1, a2, null, B.MOV, b1, null]; a failure leaves only the
                // finished groups.
                List<string> transGropuInfoListWk = null;
                // AutoTransferBodyData4Free copies the group into transFolderPath and returns its
                // related file names.
                c3sErr = itfGroupArray[ix].AutoTransferBodyData4Free(this.TranasSize,
                                                                          this.m_c3sTransProgressCB,
                                                                          null,
                                                                          this.m_transCancelEvent,
                                                                          transFolderPath,
                                                                          out transGropuInfoListWk);

                if (c3sErr.IsError == true)
                {
                    if (c3sErr.ErrorID == c3sErrorID.CS_ERR_OPERATION_CANCELED)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.OPERATION_CANCELLED);
                        break;
                    }

                    if (c3sErr.ErrorID == c3sErrorID.CS_ERR_TRANSFER_COUNT_OVER)
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_TRANSFER_OVER_COUNT);
                        break;
                    }

                    if (c3sErr.ErrorID == c3sErrorID.CS_ERR_NO_SUFFICIENT_DISK_SPACE)
                    {
                        uiErr.SetError(ErrorComponentID.UI, UIErrorID.ERROR_TRANSFER_NO_SPACE);
                    }
                    else
                    {
                        uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_TRANSFER_ERROR);
                    }

                    break;
                }


                // 転送グループの名称を入れる
                transGroupInfoList.Add(itfGroupArray[ix].MainName);

                // 転送グループの関連ファイル名を入れる。
                transGroupInfoList.AddRange(transGropuInfoListWk);

                // 一つ分のファイル情報が終了したことを入れる
                transGroupInfoList.Add(null);

            }


        RET:
            // 進捗通知
            if (this.m_transProgressCB != null)
            {
                this.m_transProgressCB(ProgressKind.End, this.m_transedSize, this.m_totalTransSize, this.m_transedCount, this.m_totalTransCount, null);
            }

            lock (this.m_AsyncObj_CamToPcCancel)
            {
                this.m_wait4CamToPcFunc.Set();
            }

            return uiErr;
        }

        /// <summary>
        /// ソートキーに該当する値を取得する
        /// </summary>
        /// <param name="groupInfo"></param>
        /// <param name="sortKind"></param>
        /// <returns></returns>
        private string _GetSortKeyName(IC3SUtilGroup _itfGroup, c3sutilSortKind sortKind)
        {
            string strGroupName = string.Empty;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false) goto RET;

                // Only the two date sort kinds produce a key: the capture date formatted with the
                // current culture's "D" long-date pattern, so groups taken on the same day share a
                // partition. All other kinds return the same empty key.
                switch (sortKind)
                {
                    case c3sutilSortKind.PartitionDate:
                    case c3sutilSortKind.PartitionDateDesc:
                        strGroupName = _itfGroup.MainCaptureDate.ToString("D");
                        break;
                    default:
                        break;
                }
            }
        RET:
            return strGroupName;
        }

        /// <summary>
        /// 回転角度値を取得
        /// </summary>
        /// <param name="angle">caRotationAngle</param>
        /// <returns>角度</returns>
        private int _GetAngleValue(caRotationAngle angle)
        {
            int retValue = 0;

            // Maps the library angle to signed degrees, with right turns positive and left turns
            // negative; ANGLE_CANCEL and any other value give 0.
            switch (angle)
            {
                case caRotationAngle.RIGHT_90:
                    retValue = 90;
                    break;

                case caRotationAngle.RIGHT_180:
                    retValue = 180;
                    break;

                case caRotationAngle.RIGHT_270:
                    retValue = 270;
                    break;

                case caRotationAngle.LEFT_90:
                    retValue = -90;
                    break;

                case caRotationAngle.LEFT_180:
                    retValue = -180;
                    break;

                case  caRotationAngle.LEFT_270:
                    retValue = -270;
                    break;

                default:
                    retValue = 0;
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// 角度値から回転角度を取得
        /// </summary>
        /// <param name="angleValue">角度</param>
        /// <returns>caRotationAngle</returns>
        private caRotationAngle _GetRotationAngle(int angleValue)
        {
            caRotationAngle angle = caRotationAngle.ANGLE_CANCEL;


            // Negative degrees are folded onto right-hand angles (-90 to RIGHT_270, -180 to
            // RIGHT_180, -270 to RIGHT_90), so the value sent to the camera is always a right turn
            // or ANGLE_CANCEL. Anything outside the six listed values, 0 and 360 included, gives
            // ANGLE_CANCEL.
            switch (angleValue)
            {
                case 90:
                    angle = caRotationAngle.RIGHT_90;
                    break;

                case 180:
                    angle = caRotationAngle.RIGHT_180;
                    break;

                case 270:
                    angle = caRotationAngle.RIGHT_270;
                    break;

                case -90:
                    angle = caRotationAngle.RIGHT_270;
                    break;

                case -180:
                    angle = caRotationAngle.RIGHT_180;
                    break;

                case -270:
                    angle = caRotationAngle.RIGHT_90;
                    break;

                default:
                    angle = caRotationAngle.ANGLE_CANCEL;
                    break;
            }

            return angle;
        }


        private UIError _GetCardCapacity(out double freeSpace)
        {
            UIError uiErr = new UIError();
            c3sError c3sErr;

            // Returns only free space, and 0 on any failure. A GetMediaInfo failure is reported
            // here as ERROR_ACCESS_DENIED, unlike GetCardCapacity.
            freeSpace = 0;
            IC3SUtilMediaInfo itfMediaInfo = null;

            lock (this.m_AsyncObj_ActCarp)
            {
                if (this.IsActiveCarpManager == false)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                if (this.m_itfCamContents.ActiveCameraElement == null)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.INTERNAL_ERROR);
                    goto RET;
                }

                c3sErr = this.m_itfCamContents.ActiveCameraElement.GetMediaInfo(out itfMediaInfo);
                if (c3sErr.IsError == true)
                {
                    uiErr.SetError(ErrorComponentID.CARP, UIErrorID.ERROR_ACCESS_DENIED);
                    goto RET;
                }

                freeSpace = itfMediaInfo.FreeSpace;
            }

            RET:
            if (itfMediaInfo != null)
            {
                itfMediaInfo = null;
            }

            return uiErr;
        }


        private MemoryStream _GetCropStream(MemoryStream memStream, Rectangle cropRect)
        {
            // The input stream is returned unchanged when the manager is inactive, the input is
            // null or any imaging step throws; only a complete crop returns a new stream.
            MemoryStream retStream = memStream;

            Bitmap bmp = null;
            Bitmap cloneBmp = null;
            Graphics gra = null;
            MemoryStream resMemStream = null;

            if (this.IsActiveCarpManager == false) goto RET;


            if (memStream == null) goto RET;

            // 取り出しの場合
            try
            {
                bmp = new Bitmap(memStream);
            }
            catch
            {
                goto RET;
            }

            try
            {
                // The target bitmap has the crop size and the source pixel format.
                // Graphics.FromImage throws for indexed pixel formats, and that case lands in the
                // fallback.
                cloneBmp = new Bitmap(cropRect.Width, cropRect.Height, bmp.PixelFormat);
            }
            catch
            {
                goto RET;
            }

            try
            {
                // Graphicsクラスの取得
                gra = Graphics.FromImage(cloneBmp);

                // The source rectangle starts at the crop origin and the destination at 0,0 with
                // the same size, so the pixel at (X, Y) lands at (0, 0) and anything past the crop
                // size is clipped. Example: crop (10, 20, 160, 90) keeps source pixels from x 10
                // to 169 and y 20 to 109.
                gra.DrawImage(bmp,
                       new Rectangle(0, 0, bmp.Width, bmp.Height),
                       new Rectangle(cropRect.X, cropRect.Y, bmp.Width, bmp.Height),
                       GraphicsUnit.Pixel);

            }
            catch
            {
                goto RET;
            }

            try
            {
                // The crop is saved as BMP whatever the input format was, and the MemoryStream is
                // left positioned after the written data.
                resMemStream = new MemoryStream();
                // キャプチャ(画像ファイルの保存)
                cloneBmp.Save(resMemStream, System.Drawing.Imaging.ImageFormat.Bmp);

            }
            catch
            {
                goto RET;
            }

            retStream = resMemStream;

        RET:
            if (bmp != null)
            {
                bmp.Dispose();
                bmp = null;
            }

            if (cloneBmp != null)
            {
                cloneBmp.Dispose();
                cloneBmp = null;
            }

            if (gra != null)
            {
                gra.Dispose();
                gra = null;
            }

            return retStream;
        }


        private UIError _PushDispType(FileKindType dispType, bool isBehind, ref IC3SUtilGroupArray groupArray, out int pushCount)
        {
            UIError uiErr = new UIError();
            IC3SUtilGroupArray soundGroupArray = null;
            IC3SUtilGroupArray otherGroupArray = null;


            pushCount = 0;

            if (groupArray == null)
            {
                uiErr.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                goto RET;
            }

            // Splits the array into groups whose display type equals dispType and all others,
            // keeping the order within each part. The caller's array is refilled with the others
            // first when isBehind is true. Example: [img1, wav1, img2, wav2] with Sound and
            // isBehind gives [img1, img2, wav1, wav2] and pushCount 2.
            C3SUtil.CreateIGroupArray(ref soundGroupArray);
            C3SUtil.CreateIGroupArray(ref otherGroupArray);

            for (int ix = 0; ix < groupArray.Count; ix++)
            {
                if (this._GetDispType(groupArray[ix].MainObjectFormatCode) == dispType)
                {
                    soundGroupArray.Add(groupArray[ix]);
                }
                else
                {
                    otherGroupArray.Add(groupArray[ix]);
                }
            }

            // The caller's array object is cleared and refilled in place rather than replaced, and
            // the two temporary arrays are destroyed in RET.
            groupArray.Clear();

            if (isBehind == true)
            {
                groupArray.AddArray(otherGroupArray);
                groupArray.AddArray(soundGroupArray);
            }
            else
            {
                groupArray.AddArray(soundGroupArray);
                groupArray.AddArray(otherGroupArray);
            }

            pushCount = soundGroupArray.Count;
        RET:

            // 使わないかもしれないので、リリース
            if (soundGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref soundGroupArray);
            }

            // 使わないかもしれないので、リリース
            if (otherGroupArray != null)
            {
                C3SUtil.DestroyIGroupArray(ref otherGroupArray);
            }
            return uiErr;
        }

        private FileKindType _GetDispType(PTPObjectFormat objectFormat)
        {
            FileKindType resFileKindType = FileKindType.Image;

            // Stills map to Image, AVI and the MOV formats to Movie, and WAV to Sound; THM, MP3
            // and every other format keep the Image default.
            switch(objectFormat)
            {
                case PTPObjectFormat.PTP_OFC_CR2:
                case PTPObjectFormat.PTP_OFC_RAW:
                case PTPObjectFormat.PTP_OFC_JPEG:
                    resFileKindType = FileKindType.Image;
                    break;
                case PTPObjectFormat.PTP_OFC_AVI:
                case PTPObjectFormat.PTP_OFC_MOV:
                case PTPObjectFormat.PTP_OFC_MOV2:
                    resFileKindType = FileKindType.Movie;
                    break;
                case PTPObjectFormat.PTP_OFC_WAV:
                    resFileKindType = FileKindType.Sound;
                    break;
                case PTPObjectFormat.PTP_OFC_THM:
                        break;
                case PTPObjectFormat.PTP_OFC_MP3:
                    break;
            }

            return resFileKindType;
        }

        private PTPObjectFormat _ChangeObjFormat4String(string objStr)
        {
            PTPObjectFormat retObjFormat = PTPObjectFormat.PTP_OFC_ARCH;
            // Matching ignores case through ToUpper. Names other than AVI, MOV, MOV2 and THM
            // become PTP_OFC_ARCH, and since GetAttribute4XmlNode never returns null, a missing
            // Name attribute also ends up as ARCH.
            string objStrWk = objStr.ToUpper();

            switch (objStrWk)
            {
                case "AVI":
                    retObjFormat = PTPObjectFormat.PTP_OFC_AVI;
                    break;
                case "MOV":
                    retObjFormat = PTPObjectFormat.PTP_OFC_MOV;
                    break;
                case "MOV2":
                    retObjFormat = PTPObjectFormat.PTP_OFC_MOV2;
                    break;
                case "THM":
                    retObjFormat = PTPObjectFormat.PTP_OFC_THM;
                    break;
                    
            }

            return retObjFormat;
        }

        private bool _CheckSupportType2Muy(MuyLimitedWk muyLimitedWk, IC3SUtilGroup itfGroup)
        {
            bool retResult = false;

            if (muyLimitedWk != null && itfGroup != null)
            {
                // Groups whose main format is not MOV or MOV2 always pass. MOV groups pass only
                // when the registry holds a Muy limited XML version and both the file category and
                // the edit type can be read.
                if (itfGroup.MainObjectFormatCode != PTPObjectFormat.PTP_OFC_MOV &&
                    itfGroup.MainObjectFormatCode != PTPObjectFormat.PTP_OFC_MOV2)
                {
                    retResult = true;
                }
                else
                {
                    IAppRegistryInfo4MUY infoObj4MUY = MainWindow_Controller.m_appSettings.RegInfo4MUY as IAppRegistryInfo4MUY;
                    if (infoObj4MUY.LimitedXmlVersion != null && infoObj4MUY.LimitedXmlVersion != string.Empty)
                    {

                        c3sutilFileCategory fileCategory = c3sutilFileCategory.DC_Movie;
                        c3sError c3sErr;
                        c3sErr = itfGroup.GetFileCategory(out fileCategory);
                        if (c3sErr.IsError == false)
                        {
                            c3sutilEditType editType = c3sutilEditType.AUT;
                            c3sErr = itfGroup.GetEditType(out editType);
                            if (c3sErr.IsError == false)
                            {
                                // A version exactly equal to 1.0 applies exclusion rules: DS files
                                // are rejected when EOS is excluded, and MET or AUT edits are
                                // rejected when MET is excluded; everything else passes. The third
                                // argument is the count of dotted parts in the constant, 2 here.
                                if (AppSettings.IsSupportedVersion(MUY_SUPPORT_INFO_XML_VERSION_1_0,
                                                                        infoObj4MUY.LimitedXmlVersion,
                                                                        MUY_SUPPORT_INFO_XML_VERSION_1_0.Split('.').Length,
                                                                        AppSettings.JudgType.Equal) == true)
                                {
                                    
                                    if (muyLimitedWk.m_isNotSupportJudge_EOS &&
                                        fileCategory == c3sutilFileCategory.DS)
                                    {
                                        // EOSの撮影でないこと
                                        goto RET;
                                    }

                                    if (muyLimitedWk.m_isNotSupportJudge_MET &&
                                        (editType == c3sutilEditType.MET ||
                                        editType == c3sutilEditType.AUT))
                                    {
                                        // MET加工を行っていないこと
                                        goto RET;
                                    }


                                    retResult = true;
                                }
                                else if (AppSettings.IsSupportedVersion(MUY_SUPPORT_INFO_XML_VERSION_1_1,
                                                                        infoObj4MUY.LimitedXmlVersion,
                                                                        MUY_SUPPORT_INFO_XML_VERSION_1_1.Split('.').Length,
                                                                        AppSettings.JudgType.GreaterOrEqual) == true)
                                {

                                    // A version of 1.1 or later applies inclusion rules instead: a
                                    // group passes only if an enabled flag matches, meaning
                                    // unedited DC or DS files for the DC and DS flags and
                                    // MET-edited files for the MET flag. Any other version fails.
                                    if (muyLimitedWk.m_isSupportJudge_DC &&
                                    fileCategory == c3sutilFileCategory.DC &&
                                    editType == c3sutilEditType.INVALID_EDIT)
                                    {
                                        retResult = true;
                                    }

                                    if (muyLimitedWk.m_isSupportJudge_DS &&
                                        fileCategory == c3sutilFileCategory.DS &&
                                        editType == c3sutilEditType.INVALID_EDIT)
                                    {
                                        retResult = true;

                                    }

                                    if (muyLimitedWk.m_isSupportJudge_MET &&
                                        editType == c3sutilEditType.MET)
                                    {
                                        retResult = true;

                                    }

                                }
                            }
                        }
                    }
                }
            }

        RET:
            return retResult;
        }
        #endregion

        #region クラス・デリゲート・列挙 定義
        /// <summary>
        /// Progress contract used by every operation here: one Start call carrying the dialog data
        /// as sender, any number of Doing calls, then one End call, both of the latter with a null
        /// sender.
        /// </summary>
        public delegate void ProgressCBR(ProgressKind kind, ulong transedSize, ulong totalTransSize, int transedCount, int totalTransCount, object sender);
        public delegate void DOEventCBR(DOEventType doEventType);

        public enum MEMORYCARD_STATE
        {
            /// <summary>通常のCF</summary>
            NORMARL_CARD,
            /// <summary>ロックされているCF</summary>
            LOCK_CARD,
            /// <summary>CF未挿入</summary>
            NON_CARD
        }

        public enum ProgressKind : byte
        {
            Start,
            Doing,
            End
        }

        /// <summary>
        /// Values AddCamera copies from the camera element's CardType.
        /// </summary>
        public enum cmCardType : byte
        {
            Unknown = 0,
            Cf = 1,
            Sd = 2,
            Dv = 3
        }


        /// <summary>
        /// Set from the generation number in AddCamera: 1 to 3 give Mode_A, 4 to 6 give Mode_B, and
        /// higher numbers give Mode_C.
        /// </summary>
        public enum AppMode : byte
        {
            Unknown = 0,
            Mode_A = 1,
            Mode_B = 2,
            Mode_C = 3
        }

        /// <summary>
        /// Values raised through DOEvent by _DORequestCB and _DOCancelCB.
        /// </summary>
        public enum DOEventType : byte
        {
            Non = 0,
            Transfer = 1,
            Cancel = 2
        } 
        #endregion

        #region 内部クラス用メモリー定義
        /// <summary>
        /// One Format entry from the Muy limited XML: the exact set of object formats, the size and
        /// play-time limits, and the EOS, MET, DC and DS flags consulted by _CheckSupportType2Muy.
        /// </summary>
        private class MuyLimitedWk
        {
            public ulong m_maxSize;
            public bool m_isNotSupportJudge_EOS;
            public bool m_isNotSupportJudge_MET;
            public bool m_isSupportJudge_DC;
            public bool m_isSupportJudge_DS;
            public bool m_isSupportJudge_MET;
            public List<PTPObjectFormat> m_objFomatList = new List<PTPObjectFormat>();
            /// <summary>
            /// Stays double.MinValue when no MaxMovieTimeBySec restriction was read, and any real
            /// play time exceeds it.
            /// </summary>
            public double m_maxPlayTime = double.MinValue;
        }

        /// <summary>
        /// Cached IsUpload2Muy verdict, stored in a group's AssistantData.
        /// </summary>
        private class C3SUtilObjWk
        {
            public bool m_isUpload2Muy;
            public C3SUtilObjWk(bool isUpload2Muy)
            {
                this.m_isUpload2Muy = isUpload2Muy;
            }
        }
        #endregion

        #region （XML用ツールボックス）
        /// <summary>
        /// Small helper around System.Xml used by LoadLimitedXml4Muy. Its methods report failure
        /// through a return value or a default result rather than by throwing.
        /// </summary>
        private class XmlManager
        {
            public XmlManager()
            {
            }

            public bool GetXmlDocument(string filePath, out XmlDocument xmlDoc)
            {
                bool isSuccess = false;
                xmlDoc = null;

                FileStream fileWk = null;

                // Opens the file read-only (it must exist), parses it and closes the stream
                // whether or not parsing succeeded; the loaded document stays usable after the
                // stream is closed.
                isSuccess = this.GetFileStream(filePath, true, out fileWk);
                if (isSuccess == true)
                {
                    isSuccess = this.LoadXmlDoc(fileWk, out xmlDoc);
                    if (isSuccess == true)
                    {
                        isSuccess = true;
                    }
                }

                if (fileWk != null)
                {
                    try
                    {
                        fileWk.Close();
                        fileWk.Dispose();
                    }
                    catch { }
                }

                fileWk = null;
                
                return isSuccess;
            }

            /// <summary>
            /// XMLドキュメントから指定したタグ名のリストを返却
            /// </summary>
            /// <param name="tagName"></param>
            /// <returns></returns>
            public bool GetXmlNodeListByTagName(XmlDocument xmlDoc,
                                                string tagName,
                                                out XmlNodeList resNodeList)
            {
                bool isSuccess = false;
                resNodeList = null;

                if (xmlDoc != null && tagName != null)
                {
                    // GetElementsByTagName searches the whole document, so nested elements with
                    // the tag are included.
                    resNodeList = xmlDoc.GetElementsByTagName(tagName);

                    isSuccess = true;
                }
                return isSuccess;
            }

            public void GetXmlNodeArray(XmlDocument xmlDoc,
                                        string tagName,
                                        string attrName,
                                        string attrValue,
                                        out List<XmlNode> resNodeList)
            {
                resNodeList = new List<XmlNode>();

                XmlNodeList xmlList = null;

                // A null document or tag name leaves the result list empty.
                bool isRes = this.GetXmlNodeListByTagName(xmlDoc, tagName, out xmlList);
                if (isRes == false)
                {
                    goto RET;
                }

                this.GetXmlNodeArray(xmlList, attrName, attrValue, out resNodeList);
            RET:
                return;
            }

            /// <summary>
            /// Keeps nodes whose attribute equals attrValue exactly. A null attrName, attrValue or
            /// node list yields an empty list.
            /// </summary>
            public void GetXmlNodeArray(XmlNodeList xmlNodeList, 
                                       string attrName, 
                                       string attrValue,
                                       out List<XmlNode> resNodeList)
            {
                resNodeList = new List<XmlNode>();

                if (xmlNodeList != null && attrName != null)
                {
                    if (attrValue == null) goto RET;

                    for (int ix = 0; ix < xmlNodeList.Count; ix++)
                    {

                        string valueWk = this.GetAttribute4XmlNode(xmlNodeList[ix], attrName);

                        if (attrValue == valueWk)
                        {
                            resNodeList.Add(xmlNodeList[ix]);
                        }
                    }
                }

            RET:
                return;
            }

            /// <summary>
            /// XMLノードから子ノードのリストを取得
            /// </summary>
            /// <param name="xmlNode"></param>
            /// <returns></returns>
            public bool GetChildXmlNodeList(XmlNode xmlNode,
                                            out List<XmlNode> childNodeList)
            {
                return this.GetChildXmlNodeList(xmlNode, null, out childNodeList);
            }

            /// <summary>
            /// Only direct children are examined; a null nodeName takes all of them, text and
            /// comment nodes included.
            /// </summary>
            public bool GetChildXmlNodeList(XmlNode xmlNode,
                                            string nodeName,
                                            out List<XmlNode> childNodeList)
            {
                bool isSuccess = false;
                childNodeList = null;

                if (xmlNode != null)
                {
                    XmlNodeList childNodes = xmlNode.ChildNodes;

                    childNodeList = new List<XmlNode>();

                    for (int ix = 0; ix < childNodes.Count; ix++)
                    {
                        XmlNode childNode = childNodes[ix];

                        if (nodeName == null ||
                            childNode.Name == nodeName)
                        {
                            childNodeList.Add(childNode);
                        }
                    }

                    isSuccess = true;
                }

                return isSuccess;
            }

            /// <summary>
            /// 親ノードを返却
            /// </summary>
            /// <param name="xmlNode">子ノード</param>
            /// <param name="parentXmlNode">親ノード</param>
            /// <returns></returns>
            public bool GetParentXmlNode(XmlNode xmlNode,
                                         out XmlNode parentXmlNode)
            {
                bool isSuccess = false;
                parentXmlNode = null;

                if (xmlNode != null)
                {
                    // Succeeds for any non-null node, even when ParentNode itself is null.
                    parentXmlNode = xmlNode.ParentNode;

                    isSuccess = true;
                }

                return isSuccess;

            }

            /// <summary>
            /// XMLノードから属性情報を取得
            /// </summary>
            /// <param name="xmlNode"></param>
            /// <param name="attrName"></param>
            /// <returns></returns>
            public string GetAttribute4XmlNode(XmlNode xmlNode, 
                                                string attrName)
            {
                string attrValue = string.Empty;

                // A missing attribute makes the indexer return null, so reading .Value throws; the
                // catch turns that into string.Empty.
                if (xmlNode != null && attrName != null)
                {
                    try
                    {
                        XmlAttributeCollection xmlAttrCollection = xmlNode.Attributes;
                        attrValue = xmlAttrCollection[attrName].Value;
                    }
                    catch { }
                }

                return attrValue;
            }

            /// <summary>
            /// タグ要素を取得
            /// </summary>
            /// <param name="xmlNode"></param>
            /// <param name="tagValue"></param>
            /// <returns></returns>
            public string GetText4XmlNode(XmlNode xmlNode)
            {
                string tagValue = string.Empty;

                // InnerText joins the text of all descendant nodes.
                if (xmlNode != null)
                {
                    tagValue = xmlNode.InnerText;
                }
                return tagValue;
            }

            private bool GetFileStream(string filePath, bool isReadOnly, out FileStream fileStream)
            {
                bool isSuccess = false;
                fileStream = null;

                // Read-only opening requires an existing file, while writable opening creates the
                // file when needed.
                if ((filePath != null && File.Exists(filePath)) || 
                    (isReadOnly == false))
                {
                    try
                    {
                        if (isReadOnly == true)
                        {
                            fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                        }
                        else
                        {
                            fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                        }

                        isSuccess = true;
                    }
                    catch { }
                    
                }

                return isSuccess;
            }

            private bool LoadXmlDoc(FileStream fileStream, out XmlDocument xmlDoc)
            {
                bool isSuccess = false;
                xmlDoc = null;

                // An empty file is rejected before parsing. XmlResolver is null, so external
                // resources the file refers to, such as DTDs, are not fetched.
                if (fileStream != null && fileStream.Length != 0)
                {
                    try
                    {
                        XmlDocument xmlDocWk = new XmlDocument();
                        xmlDocWk.XmlResolver = null;
                        xmlDocWk.Load(fileStream);
                        xmlDoc = xmlDocWk;

                        isSuccess = true;
                    }
                    catch { }
                }

                return isSuccess;
            }


            private bool SaveXmlDoc(XmlDocument xmlDoc, FileStream fileStream, Encoding encode)
            {
                bool isSuccess = false;
                XmlTextWriter xmlWriter = null;

                if (xmlDoc != null && fileStream != null && encode != null)
                {
                    // 書き込み用
                    try
                    {
                        xmlWriter = new XmlTextWriter(fileStream, encode);
                        xmlWriter.Formatting = System.Xml.Formatting.Indented;
                    }
                    catch
                    {
                        goto RET;
                    }


                    try
                    {
                        // Writes from the start and then truncates the stream at the end of the
                        // new content, so a shorter document leaves no tail of the old file.
                        // Example: 500 bytes replaced by 300 leave a 300-byte file.
                        xmlWriter.BaseStream.Position = 0;
                        xmlDoc.Save(xmlWriter);
                        xmlWriter.BaseStream.SetLength(xmlWriter.BaseStream.Position);
                        isSuccess = true;
                    }
                    catch { }
                }
                RET:
                return isSuccess;
            }

            private bool GetEncoding(XmlDocument xmlDoc, out Encoding encode)
            {
                bool isRes = false;
                encode = null;
                try
                {
                    // Reads the encoding named in the XML declaration. A document whose first node
                    // is not a declaration, or a name Encoding.GetEncoding rejects, gives false.
                    if (xmlDoc.FirstChild.NodeType != XmlNodeType.XmlDeclaration)
                    {
                        goto RET;
                    }

                    XmlDeclaration xmlDoub =
                         xmlDoc.FirstChild as XmlDeclaration;

                    if (xmlDoub == null)
                    {
                        goto RET;
                    }

                    encode = Encoding.GetEncoding(xmlDoub.Encoding);

                    isRes = true;
                }
                catch { }

            RET:
                return isRes;
            }
        }
        #endregion


    }
}
