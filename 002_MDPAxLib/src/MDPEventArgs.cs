using System;

namespace MDPAxLib
{
	/// <summary>
	/// Event data of a window message raised by the player control.
	/// </summary>
	public class MDPEventArgs : EventArgs {
	}// class MDPEventArgs
}
