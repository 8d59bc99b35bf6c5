using System;
using System.Collections.Generic;
using System.IO;
using MDPLib;		// MDPライブラリの宣言
using System.Windows.Forms;
using AxMDPLib;					// OCX wrapper

namespace MDPAxLib
{
	/// <summary>
	/// 拡張エラー情報構造体。
	/// </summary>
	public struct MDPError {

		/// <summary>
		/// エラーを発生したコンポーネントの識別子。
		/// </summary>
		private ErrorComponentID m_componentID;

		/// <summary>
		/// 発生したエラーの識別子。
		/// </summary>
		private MDPErrorID m_errorID;

		/// <summary>
		/// 
		/// Constructor
		/// 
		/// </summary>
		public MDPError(ErrorComponentID _componentID, MDPErrorID _errorID)
		{
			m_componentID	= _componentID;
			m_errorID		= _errorID;
		}// method MDPError (Constructor)


		/// <summary>
		/// エラーの有無をBool値で返します。
		/// </summary>
		public bool IsError {
			get {
				if ( (m_componentID == ErrorComponentID.None) && (m_errorID == MDPErrorID.OK) )
					return(false);
				else
					return(true);
			}// get
		}// property IsError

		/// <summary>
		/// エラーを発生したコンポーネントの識別子。
		/// </summary>
		public ErrorComponentID ComponentID {
			get {
				return (m_componentID);
			}// get

			set {
				m_componentID = value;
			}// set
		}// property ComponentID

		/// <summary>
		/// 発生したエラーの識別子。
		/// </summary>
		public MDPErrorID ErrorID {
			get {
				return (m_errorID);
			}// get

			set {
				m_errorID = value;
			}// set
		}// property ErrorID


		/// <summary>
		/// エラーをセットする。
		/// </summary>
		public void SetError(ErrorComponentID _componentID, MDPErrorID _errorID)
		{
			m_componentID	= _componentID;
			m_errorID		= _errorID;
			return;
		}// method SetError()

		/// <summary>
		/// エラーにOKをセットする。
		/// </summary>
		public void SetNoError()
		{
			m_componentID	= ErrorComponentID.None;
			m_errorID		= MDPErrorID.OK;
			return;
		}// method SetNoError()

	}// structure MDPError



	/// <summary>
	/// エラーのコンポーネント識別を表す列挙型。
	/// </summary>
	public enum ErrorComponentID : byte {

		/// <summary>
		/// どのコンポーネントも関与していない。
		/// </summary>
		None		= 0,

		/// <summary>
		/// MDPコンポーネント自身が返すエラー。
		/// 未定義関数、現在は未実装の機能呼び出しなど。
		/// </summary>
		MDP			= 1,

		/// <summary>
		/// MDPコンポーネントが返すエラー。
		/// </summary>
		MDPControl	= 2,

		/// <summary>
		/// the system runtime layer with which MDP is built on.
		/// </summary>
		System		= 4
	}// enum ErrorComponentID

	/// <summary>
	/// The enumeration values used to specify the error type at the time of the
	/// error.
	/// </summary>
	public enum MDPErrorID : ushort {

		/// <summary>
		/// Operation successfully terminated.
		/// </summary>
		OK							= 0,

		/// <summary>
		/// The feature you're trying to use is not currently available.
		/// </summary>
		Unimplemented				= 1,

		/// <summary>
		/// A failure occured with MDP internal routines.
		/// </summary>
		InternalError				= 2,

		/// <summary>
		/// An error has occured in running the MDP memory allocator.
		/// </summary>
		MemoryAllocateFailed		= 3,

		/// <summary>
		/// An error has occured in running the MDP memory de-allocator.
		/// </summary>
		MemoryFreeFailed			= 4,

		/// <summary>
		/// Operation cancelled.
		/// </summary>
		OperationCancelled			= 5,

		/// <summary>
		/// The structure size given as an argument is invalid.
		/// In this case, an error is returned to maintain compatibility
		/// with a future extension.
		/// </summary>
		IncompatibleVersion			= 6,

		/// <summary>
		/// Attempted to request an un-available functionality.
		/// </summary>
		NotSupported				= 7,

		/// <summary>
		/// A unexpected exception has occured in MDP internal processing.
		/// </summary>
		UnexpectedException			= 8,

		/// <summary>
		/// A protection violation has occured in the MDPStreamPtr structure
		/// etc.
		/// </summary>
		ProtectionViolation			= 9,

		/// <summary>
		/// The error occured and not matched with existing error code.
		/// </summary>
		MissingSubcomponent			= 10,

		/// <summary>
		/// Error occured by selecting the source track unsuccessful in
		/// transcoding.
		/// </summary>
		SelectionUnavailable		= 11,

		/// <summary>
		/// MDP recognizes the lacking conformity with the string acquired
		/// with the argument.
		/// </summary>
		InvalidParameter			= 12,

		/// <summary>
		/// MDP function attempted to refer to the handle which is not
		/// MDPPortPtr struct.
		/// </summary>
		InvalidHandle				= 13,

		/// <summary>
		/// The function was called in the state in which the process
		/// could not be executed normally.
		/// For example, exceeded the predefined order in the event
		/// notification to client application.
		/// </summary>
		InvalidFunctionCall			= 14,

		/// <summary>
		/// The operation for which the time limit has expired.
		/// </summary>
		WaitTimeout					= 15,

		/// <summary>
		/// The area specified by the client application etc is insufficient.
		/// </summary>
		InsufficientBuffer			= 16,

		/// <summary>
		/// Another event callback function is already registered
		/// in your application.
		/// </summary>
		EventCallbackExist			= 17,

		// MDPPlayer's names for the same errors.
		MDP_ERROR_NONE				= OK,
		MDP_ERROR_NOTIMPL			= Unimplemented,
		MDP_ERROR_INVALIDARG		= InvalidParameter,
		MDP_ERROR_INSUFFICIENTBUFFER	= InsufficientBuffer,
		MDP_ERROR_EXCEPTION			= UnexpectedException
	}// enum MDPErrorID

	///	<summary>Class for specifying the decode level</summary>
	public enum DecodeLevel : uint {

		///	<summary>MDP automatically determines the optimum decode level</summary>
		Auto		= 1,

		///	<summary>Sets the decode level to 1/4</summary>
		Quarter		= 2,

		///	<summary>Sets the decode level to 1/2</summary>
		Half		= 4,

		///	<summary>The decode level will be 1/1.</summary>
		Full		= 8,

		///	<summary>MDPPlayer's name for Auto</summary>
		MDP_DECODE_LEVEL_GPU_MAX	= Auto
	}// enum DecodeLevel



	/// <summary>
	/// Deligate for PlayState event handler.
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="state">new player state</param>
	public delegate void PlayStateEventHandler(object sender, PlayerState state);
	
	/// <summary>
	/// Deligate for MDP event handler.
	/// </summary>
	/// <param name="sender">event sender</param>
	/// <param name="e">event data</param>
	public delegate void MDPEventHandler(object sender, MDPEventArgs e);


	/// <summary>
	/// provide member functin members for using MDP easily.
	/// </summary>
	public interface IMDPController {


		/// <summary>
		/// Event for return of playstate.
		/// </summary>
		event PlayStateEventHandler	PlayStateChanged;

		/// <summary>
		/// minimum of volume value
		/// </summary>
		int MinVolume { get; }

		/// <summary>
		/// maximum of volume value
		/// </summary>
		int MaxVolume { get; }


		/// <summary>
		/// put for URL to play
		/// </summary>
		/// <param name="url">URL</param>
		MDPError put_URL( string url );

		/// <summary>
		/// get URL to play
		/// </summary>
		/// <param name="url">URL</param>
		MDPError get_URL( out string url );


		/// <summary>
		/// auto start of open
		/// </summary>
		/// <param name="isAutoStart">true:auto start; false:normal</param>
		MDPError put_autoStart( bool isAutoStart );


		/// <summary>
		/// Deformation reproduction will be carried out if true is specified.
		/// </summary>
		MDPError put_stretchToFit( bool isFitMode );

		/// <summary>
		/// Acquire the playback status of video associated with the MDPAPortPtr.
		/// </summary>
		/// <param name="state">play-state</param>
		MDPError get_playState( out PlayerState state );

		/// <summary>
		/// put the angle to rotate the movie (0-359.9999)
		/// </summary>
		MDPError put_rotateAngle( int angle );

		/// <summary>
		/// get the angle to rotate the movie
		/// </summary>
		MDPError get_rotateAngle( out int angle );

		/// <summary>
		/// Play a video/(transport stream), 
		/// </summary>
		MDPError play();

		/// <summary>
		/// Playback of the designated video/(transport stream) is stopped. 
		/// </summary>
		MDPError stop();

		/// <summary>
		/// Playback of the video/(transport stream) associated with the MDPAPortPtr is paused. 
		/// </summary>
		MDPError pause();

		/// <summary>
		/// Setting of the volume(0-100.0)
		/// </summary>
		/// <param name="volume">value of volume</param>
		MDPError put_volume( int volume );

		/// <summary>
		/// Acquisition of the volume (0-100.0)
		/// </summary>
		/// <param name="volume">value of volume</param>
		MDPError get_volume( out int volume );

		/// <summary>
		/// mute or not
		/// </summary>
		/// <param name="isMute">true:mute; false:normal</param>
		MDPError put_muteState( bool isMute );

		/// <summary>
		/// Get value of mute or not
		/// </summary>
		/// <param name="isMute">true:mute; false:normal</param>
		MDPError get_muteState( out bool isMute );

		
		/// <summary>
		/// Setting of the playback position
		/// </summary>
		/// <param name="pos">100 nano-second</param>
		MDPError set_currentPosLong( long pos );

		/// <summary>
		/// Acquisition of the current playback position
		/// </summary>
		/// <param name="pos">100 nano-second</param>
		MDPError get_currentPosLong( out long pos );


		/// <summary>
		/// Magnification setting of the playback speed
		/// </summary>
		/// <param name="rate">rate</param>
		MDPError put_rate( double rate );
	
		/// <summary>
		/// Acquisition of the playback speed magnification 
		/// </summary>
		/// <param name="rate">rate</param>
		MDPError get_rate(
						out double rate
					);

		/// <summary>
		/// Setting of screen display mode in MDP.
		/// </summary>
		/// <param name="screenMode">screen display mode</param>
		MDPError put_screenMode( ScreenMode screenMode );


		/// <summary>
		/// The automatic screen full-screen/normal toggle by double-click.
		/// </summary>
		/// <param name="isChange">true:toggle on double-click; false:normal</param>
		MDPError put_dblClkScreenChange( bool isChange );

		/// <summary>
		/// Setting of the decode level
		/// </summary>
		/// <param name="level">level</param>
		MDPError set_movDecodeLevel( DecodeLevel level );

		/// <summary>
		/// Retrieving the movie frame data specified at the playback position
		/// </summary>
		/// <param name="pos">The playback position.</param>
		/// <param name="data">retrieved.</param>
		MDPError get_FrameSample(
						long pos,
						out MemoryStream data
					);


		/// <summary>
		/// get total time of media file
		/// </summary>
		/// <param name="duration">time(as 100 nano seconds)</param>
		MDPError get_Duration( out long duration );

		/// <summary>
		/// get original size of movie
		/// </summary>
		/// <param name="width">video original width</param>
		/// <param name="height">video original height</param>
		MDPError get_VideoOriginalSize( out double width, out double height );

		
		/// <summary>
		/// See whether there is audio data in the file.
		/// </summary>
		/// <param name="isAvailable">true or false</param>
		MDPError isAudioInfoAvailable( out bool isAvailable );

		/// <summary>
		/// See whether there is video data in the file.
		/// </summary>
		/// <param name="isAvailable">true or false</param>
		MDPError isVideoInfoAvailable( out bool isAvailable );

		/// <summary>
		/// get capture rate scale
		/// </summary>
		MDPError get_CaptureRateScale( out uint rate, out uint scale );

		/// <summary>
		/// get play-rate scale
		/// </summary>
		MDPError get_PlayRateScale( out uint rate, out uint scale );

		
		/// <summary>
		/// See whether the movie is high-speed capture.
		/// </summary>
		/// <param name="isHighSpeed">true or false</param>
		MDPError isHighSpeedMovie( out bool isHighSpeed );		


		/// <summary>
		/// convert from millisecond to MDP standard class
		/// </summary>
		/// <param name="msc">milli second</param>
		long MSec2MDPStandard( long msc );

		/// <summary>
		/// convert from MDP standard class to millisecond
		/// </summary>
		long MDPStandard2MSec( long std );

	}// interface IMDPController


	

	/// <summary>
	/// Enumeration for indicating player-state. 
	/// </summary>
	public enum PlayerState {
		None		= 0,
		Standby		= 1,
		Play		= 2,
		Pausing		= 3,
		Pause		= 4,
		Stopping	= 5,
		Stop		= 6,
		PlayerStopped	= 7,
		PlayStarting	= 8,
		PlayCompleted	= 9,
		Aborting		= 10,
		Max				= 11,

		// MDPPlayer's names for the same states.
		MDP_STATE_OPEN		= Stop,
		MDP_STATE_PLAYING	= Play,
		MDP_STATE_RECEIVEEOD	= PlayCompleted
	}// enum PlayerState

	/// <summary>
	///	Screen display mode.
	/// </summary>
	public enum ScreenMode {

		/// <summary>
		///	Normal (original size) with controls screen display by the MDP.
		/// </summary>
		Normal			= 0,

		/// <summary>
		///	Full-screen without controls display by the MDP.
		///	In this mode, controls UI will not be displayed.
		/// </summary>
		FullNoControl	= 1,

		/// <summary>
		///	Full-screen with controls display by the MDP.
		///	If you specify only the video for display, the controls UI will be hidden.
		/// </summary>
		Full			= 2,

		/// <summary>
		///	Normal with controls screen display by the MDP.
		///	If you specify only the video for display, the controls UI will be hidden.
		/// </summary>
		NormalNoControl = 3,

		/// <summary>
		///	MDPPlayer's name for NormalNoControl (video only).
		/// </summary>
		MDP_SM_DISPLAY	= NormalNoControl
	}// enum ScreenMode


	/// <summary>
	///	Window Event List.
	/// </summary>
	public enum WinMsg {

		/// <summary>
		///	Unknown event.
		/// </summary>
		Unknown			= -1,

		/// <summary>
		///	Left double-click
		/// </summary>
		WM_LBUTTONDBLCLK = 515
	}// enum WinMsg

}// namespace MDPAxLib
