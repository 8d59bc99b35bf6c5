/*
 * Puts the player engine behind IMDPController so that engine failures come back as MDPError
 * values instead of exceptions. Each public method runs its engine call through Call, which maps
 * the exception type to an error id. Get and GetPair also hand back the value that was read, left
 * at its default on failure. Media properties come from MediaProp, and play-state events reach
 * PlayStateChanged through OnPlayStateChange, which MDPAxControl subscribes after creating the
 * controller.
 */
using System;
using System.IO;
using MDPLib;

namespace MDPAxLib
{
	/// <summary>
	/// IMDPController over the player engine. Each engine failure comes back as an MDPError.
	/// </summary>
	internal class MDPController : IMDPController {

		/// <summary>
		/// 100 nano seconds in a milli second.
		/// </summary>
		private const long MDP_STANDARD_PER_MSEC = 10000;

		/// <summary>
		/// Assigned only in the constructor, and every engine call below goes through it.
		/// </summary>
		private IMDPDispatch6 m_engine;

		public event PlayStateEventHandler PlayStateChanged;

		public MDPController(IMDPDispatch6 engine)
		{
			m_engine = engine;
		}// method MDPController (Constructor)

		/// <summary>
		/// The engine's PlayStateChange event.
		/// </summary>
		internal void OnPlayStateChange(int newState)
		{
			// With no subscribers, the engine's state change is dropped.
			if (null != PlayStateChanged) {
				// The int is cast straight to PlayerState with no range check, so a value with no
				// named member still passes through; for example, 42 arrives as (PlayerState)42.
				PlayStateChanged(this, (PlayerState)newState);
			}
		}// method OnPlayStateChange()

		public int MinVolume {
			get { return (0); }
		}// property MinVolume

		public int MaxVolume {
			get { return (10000); }
		}// property MaxVolume

		/// <summary>
		/// Runs one engine call and turns its failure into an MDPError.
		/// </summary>
		private static MDPError Call(Action call)
		{
			MDPError err = new MDPError();
			try {
				call();
			} catch (NotImplementedException) {
				err.SetError(ErrorComponentID.MDPControl, MDPErrorID.Unimplemented);
			} catch (NotSupportedException) {
				err.SetError(ErrorComponentID.MDPControl, MDPErrorID.NotSupported);
			} catch (ArgumentException) {
				err.SetError(ErrorComponentID.MDPControl, MDPErrorID.InvalidParameter);
			} catch (IOException) {
				err.SetError(ErrorComponentID.MDPControl, MDPErrorID.InvalidParameter);
			} catch (InvalidOperationException) {
				// ObjectDisposedException derives from InvalidOperationException and lands here,
				// as does the throw in MediaProp.
				err.SetError(ErrorComponentID.MDPControl, MDPErrorID.InvalidFunctionCall);
			} catch (Exception) {
				// Any other type, such as COMException or InvalidCastException, becomes
				// UnexpectedException.
				err.SetError(ErrorComponentID.MDPControl, MDPErrorID.UnexpectedException);
			}
			return (err);
		}// method Call()

		/// <summary>
		/// Reads one value through Call; the value stays at its default when the call fails.
		/// </summary>
		private static MDPError Get<T>(Func<T> read, out T value)
		{
			// The lambda captures result. If read throws, the assignment never runs and result
			// stays default(T): null, 0 or false.
			T result = default(T);
			MDPError err = Call(() => result = read());
			// The value is copied out after Call because an out parameter cannot be assigned
			// inside a lambda.
			value = result;
			return (err);
		}// method Get()

		/// <summary>
		/// A named delegate is needed because Func and Action cannot declare out parameters.
		/// </summary>
		private delegate void PairReader(IMDPMediaProp3 prop, out uint first, out uint second);

		/// <summary>
		/// Reads two values of the open media through Call; both stay 0 when the call fails.
		/// </summary>
		private MDPError GetPair(PairReader read, out uint first, out uint second)
		{
			uint a = 0, b = 0;
			// MediaProp runs inside the lambda, so its InvalidOperationException is caught by Call
			// and reported as InvalidFunctionCall.
			MDPError err = Call(() => read(MediaProp(), out a, out b));
			first = a;
			second = b;
			return (err);
		}// method GetPair()

		private IMDPMediaProp3 MediaProp()
		{
			// as gives null both when the engine returns null and when the object lacks
			// IMDPMediaProp3, and both cases throw. Nothing is cached, so each property call asks
			// the engine again.
			IMDPMediaProp3 prop = m_engine.get_mediaProp() as IMDPMediaProp3;
			if (null == prop) {
				throw new InvalidOperationException("no media file is open");
			}
			return (prop);
		}// method MediaProp()

		public MDPError put_URL(string url) { return Call(() => m_engine.put_URL(url)); }

		public MDPError get_URL(out string url) { return Get(() => m_engine.get_URL(), out url); }

		public MDPError put_autoStart(bool isAutoStart) { return Call(() => m_engine.put_autoStart(isAutoStart ? 1 : 0)); }

		public MDPError put_stretchToFit(bool isFitMode) { return Call(() => m_engine.put_stretchToFit(isFitMode ? 1 : 0)); }

		public MDPError get_playState(out PlayerState state) { return Get(() => (PlayerState)m_engine.get_playState(), out state); }

		public MDPError put_rotateAngle(int angle) { return Call(() => m_engine.put_rotateAngle(angle)); }

		public MDPError get_rotateAngle(out int angle) { return Get(() => m_engine.get_rotateAngle(), out angle); }

		public MDPError play() { return Call(() => m_engine.play()); }

		public MDPError stop() { return Call(() => m_engine.stop()); }

		public MDPError pause() { return Call(() => m_engine.pause()); }

		public MDPError put_volume(int volume) { return Call(() => m_engine.put_volume(volume)); }

		public MDPError get_volume(out int volume) { return Get(() => m_engine.get_volume(), out volume); }

		public MDPError put_muteState(bool isMute) { return Call(() => m_engine.put_muteState(isMute ? 1 : 0)); }

		/// <summary>
		/// The engine takes and gives flags as ints; any nonzero value, such as 1 or -1, reads back
		/// as true.
		/// </summary>
		public MDPError get_muteState(out bool isMute) { return Get(() => (0 != m_engine.get_muteState()), out isMute); }

		public MDPError set_currentPosLong(long pos) { return Call(() => m_engine.set_currentPosLong(pos)); }

		public MDPError get_currentPosLong(out long pos) { return Get(() => m_engine.get_currentPosLong(), out pos); }

		public MDPError put_rate(double rate) { return Call(() => m_engine.put_rate(rate)); }

		public MDPError get_rate(out double rate) { return Get(() => m_engine.get_rate(), out rate); }

		public MDPError put_screenMode(ScreenMode screenMode) { return Call(() => m_engine.put_screenMode((int)screenMode)); }

		public MDPError put_dblClkScreenChange(bool isChange) { return Call(() => m_engine.put_dblClkScreenChange(isChange ? 1 : 0)); }

		/// <summary>
		/// The engine chooses its decode level itself; the level is accepted.
		/// </summary>
		public MDPError set_movDecodeLevel(DecodeLevel level) { return (new MDPError()); }

		/// <summary>
		/// A non-array result throws InvalidCastException (UnexpectedException), and null makes
		/// MemoryStream throw ArgumentNullException (InvalidParameter); data stays null in both
		/// cases. The stream wraps the array without copying it.
		/// </summary>
		public MDPError get_FrameSample(long pos, out MemoryStream data) { return Get(() => new MemoryStream((byte[])m_engine.get_FrameSample(pos)), out data); }

		/// <summary>
		/// The ulong-to-long cast is unchecked by default, so a duration above long.MaxValue comes
		/// out negative.
		/// </summary>
		public MDPError get_Duration(out long duration) { return Get(() => (long)MediaProp().get_Duration(), out duration); }

		public MDPError get_VideoOriginalSize(out double width, out double height)
		{
			uint w, h;
			MDPError err = GetPair((IMDPMediaProp3 prop, out uint first, out uint second) => prop.get_VideoOriginalSize(out first, out second), out w, out h);
			width = w;
			height = h;
			return (err);
		}

		public MDPError isAudioInfoAvailable(out bool isAvailable) { return Get(() => MediaProp().isAudioInfoAvailable(), out isAvailable); }

		public MDPError isVideoInfoAvailable(out bool isAvailable) { return Get(() => MediaProp().isVideoInfoAvailable(), out isAvailable); }

		public MDPError get_CaptureRateScale(out uint rate, out uint scale)
		{
			return GetPair((IMDPMediaProp3 prop, out uint first, out uint second) => prop.get_CaptureRateScale(out first, out second), out rate, out scale);
		}

		public MDPError get_PlayRateScale(out uint rate, out uint scale)
		{
			return GetPair((IMDPMediaProp3 prop, out uint first, out uint second) => prop.get_PlayRateScale(out first, out second), out rate, out scale);
		}

		public MDPError isHighSpeedMovie(out bool isHighSpeed) { return Get(() => MediaProp().isHighSpeedMovie(), out isHighSpeed); }

		/// <summary>
		/// Multiplies by 10000, so 1500 ms becomes 15,000,000 units of 100 ns. Any msc above
		/// long.MaxValue / 10000 wraps, since nothing checks for overflow.
		/// </summary>
		public long MSec2MDPStandard(long msc) { return (msc * MDP_STANDARD_PER_MSEC); }

		/// <summary>
		/// Integer division truncates toward zero: 15,009,999 gives 1500 ms, and -9,999 gives 0.
		/// </summary>
		public long MDPStandard2MSec(long std) { return (std / MDP_STANDARD_PER_MSEC); }

	}// class MDPController
}// namespace MDPAxLib
