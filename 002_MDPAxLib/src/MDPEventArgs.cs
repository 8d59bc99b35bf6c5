using System;

namespace MDPAxLib
{
	/// <summary>
	/// Event data of a window message raised by the player control.
	/// </summary>
	public class MDPEventArgs : EventArgs {

		/// <summary>
		/// The window message that raised the event.
		/// </summary>
		public WinMsg Message { get; private set; }

		public MDPEventArgs(WinMsg message) {
			this.Message = message;
		}
	}// class MDPEventArgs
}
