using System.Diagnostics;
using System.Collections.Specialized;

namespace CA301UI.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		/// <summary>開始画面の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		[DebuggerNonUserCode]
		public int StartView
		{
			get
			{
				return ((int)(this["StartView"]));
			}
			set
			{
				this["StartView"] = value;
			}
		}

		/// <summary>オーナー（氏名）の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		[DebuggerNonUserCode]
		public string OwnerName
		{
			get
			{
				return ((string)(this["OwnerName"]));
			}
			set
			{
				this["OwnerName"] = value;
			}
		}

		/// <summary>撮影画像の縮小の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public bool UseReductionImage
		{
			get
			{
				return ((bool)(this["UseReductionImage"]));
			}
			set
			{
				this["UseReductionImage"] = value;
			}
		}

		/// <summary>撮影画像の自動カメラトランスファー転送の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public bool UseAutoCameraToPC
		{
			get
			{
				return ((bool)(this["UseAutoCameraToPC"]));
			}
			set
			{
				this["UseAutoCameraToPC"] = value;
			}
		}

		/// <summary>撮影画像連携（画像フォルダ）の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		[DebuggerNonUserCode]
		public int ImageCameraToPC
		{
			get
			{
				return ((int)(this["ImageCameraToPC"]));
			}
			set
			{
				this["ImageCameraToPC"] = value;
			}
		}

		/// <summary>撮影画像連携時のサブフォルダ名の作成方法の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		[DebuggerNonUserCode]
		public int SubFolderNameType
		{
			get
			{
				return ((int)(this["SubFolderNameType"]));
			}
			set
			{
				this["SubFolderNameType"] = value;
			}
		}

		/// <summary>撮影画像の自動削除の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public bool UseDeleteImage
		{
			get
			{
				return ((bool)(this["UseDeleteImage"]));
			}
			set
			{
				this["UseDeleteImage"] = value;
			}
		}

		/// <summary>
		/// 撮影直後のカメラトランスファー処理完了時の設定項目
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		[DebuggerNonUserCode]
		public int CompletedCameraToPCExecution
		{
			get
			{
				return ((int)(this["CompletedCameraToPCExecution"]));
			}
			set
			{
				this["CompletedCameraToPCExecution"] = value;
			}
		}

		/// <summary>
		/// 撮影直後のカメラトランスファー処理完了時の任意のアプリケーション起動の設定項目
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		[DebuggerNonUserCode]
		public string CameraToPCExecutionApplication
		{
			get
			{
				return ((string)(this["CameraToPCExecutionApplication"]));
			}
			set
			{
				this["CameraToPCExecutionApplication"] = value;
			}
		}

		/// <summary>
		/// ビュアー画面のサムネイル表示時のイメージ表示を使用する設定項目
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		[DebuggerNonUserCode]
		public int ThumbnailDetail
		{
			get
			{
				return ((int)(this["ThumbnailDetail"]));
			}
			set
			{
				this["ThumbnailDetail"] = value;
			}
		}

		/// <summary>
		/// ビュアー画面でバーチャルフォルダを使用する設定項目
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[DebuggerNonUserCode]
		public System.Collections.Specialized.StringCollection ViewVirtualFolder
		{
			get
			{
				return ((System.Collections.Specialized.StringCollection)(this["ViewVirtualFolder"]));
			}
			set
			{
				this["ViewVirtualFolder"] = value;
			}
		}

		/// <summary>
		/// 撮影直後のカメラトランスファー処理完了時の任意のアプリケーション起動の
		/// アプリケーションリストの設定項目
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[DebuggerNonUserCode]
		public System.Collections.Specialized.StringCollection CameraToPCExecutionApplicationList
		{
			get
			{
				return ((System.Collections.Specialized.StringCollection)(this["CameraToPCExecutionApplicationList"]));
			}
			set
			{
				this["CameraToPCExecutionApplicationList"] = value;
			}
		}
		
		/// <summary>
		/// 撮影直後のカメラトランスファー処理のフォルダパス名の設定項目
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		[DebuggerNonUserCode]
		public string CameraToPCLocation
		{
			get
			{
				return ((string)(this["CameraToPCLocation"]));
			}
			set
			{
				this["CameraToPCLocation"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public bool UseInteraction
		{
			get
			{
				return ((bool)(this["UseInteraction"]));
			}
			set
			{
				this["UseInteraction"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderOpticalMeasurement
		{
			get
			{
				return ((string)(this["VirtualFolderOpticalMeasurement"]));
			}
			set
			{
				this["VirtualFolderOpticalMeasurement"] = value;
			}
		}

		/// <summary>バーチャルフォルダのISO感度の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderIso
		{
			get
			{
				return ((string)(this["VirtualFolderIso"]));
			}
			set
			{
				this["VirtualFolderIso"] = value;
			}
		}

		/// <summary>バーチャルフォルダのシャッタースピードの設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderShutterSpeed
		{
			get
			{
				return ((string)(this["VirtualFolderShutterSpeed"]));
			}
			set
			{
				this["VirtualFolderShutterSpeed"] = value;
			}
		}

		/// <summary>バーチャルフォルダの絞り値の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderAperture
		{
			get
			{
				return ((string)(this["VirtualFolderAperture"]));
			}
			set
			{
				this["VirtualFolderAperture"] = value;
			}
		}

		/// <summary>バーチャルフォルダの露出補正の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderExposureCompensation
		{
			get
			{
				return ((string)(this["VirtualFolderExposureCompensation"]));
			}
			set
			{
				this["VirtualFolderExposureCompensation"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderExposureCorrection
		{
			get
			{
				return ((string)(this["VirtualFolderExposureCorrection"]));
			}
			set
			{
				this["VirtualFolderExposureCorrection"] = value;
			}
		}

		/// <summary>バーチャルフォルダのホワイトバランスの設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderWhiteBalance
		{
			get
			{
				return ((string)(this["VirtualFolderWhiteBalance"]));
			}
			set
			{
				this["VirtualFolderWhiteBalance"] = value;
			}
		}

		/// <summary>バーチャルフォルダの 撮影設定 > My Color モードの設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderMyColor
		{
			get
			{
				return ((string)(this["VirtualFolderMyColor"]));
			}
			set
			{
				this["VirtualFolderMyColor"] = value;
			}
		}

		/// <summary>バーチャルフォルダのその他 撮影設定の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderShooting
		{
			get
			{
				return ((string)(this["VirtualFolderShooting"]));
			}
			set
			{
				this["VirtualFolderShooting"] = value;
			}
		}

		/// <summary>バーチャルフォルダのフラッシュ設定の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderFlash
		{
			get
			{
				return ((string)(this["VirtualFolderFlash"]));
			}
			set
			{
				this["VirtualFolderFlash"] = value;
			}
		}

		/// <summary>バーチャルフォルダのコマ速の設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		[DebuggerNonUserCode]
		public string VirtualFolderFrameRate
		{
			get
			{
				return ((string)(this["VirtualFolderFrameRate"]));
			}
			set
			{
				this["VirtualFolderFrameRate"] = value;
			}
		}

		/// <summary>開始画面のサムネイル画像サイズの設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		[DebuggerNonUserCode]
		public int StartThumbnailSize
		{
			get
			{
				return ((int)(this["StartThumbnailSize"]));
			}
			set
			{
				this["StartThumbnailSize"] = value;
			}
		}

		/// <summary>縮小画像サイズの設定項目</summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		[DebuggerNonUserCode]
		public int ReductionImageSize
		{
			get
			{
				return ((int)(this["ReductionImageSize"]));
			}
			set
			{
				this["ReductionImageSize"] = value;
			}
		}
	}
}
