using System;
using System.Drawing;
using System.Windows.Forms;
using MDPLib;
using AxMDPLib;

namespace MDPAxLib
{
	/// <summary>
	/// Callback for the play position.
	/// </summary>
	/// <param name="msec">play position (milli second)</param>
	public delegate void MDPPlayPositionCB(long msec);

	/// <summary>
	/// Player control: the window the movie is shown in. It creates the player engine
	/// and hands out an IMDPController that drives it.
	/// </summary>
	public class MDPAxControl : UserControl {

		/// <summary>
		/// Left double-click on the movie screen.
		/// </summary>
		public event MDPEventHandler LButtonDoubleClick;

		private MDPController m_controller;

		public MDPAxControl()
		{
			this.BackColor = Color.Black;
		}// method MDPAxControl (Constructor)

		/// <summary>
		/// Creates the player engine and its controller.
		/// </summary>
		/// <param name="controller">controller of the player</param>
		public MDPError CreateIMDPController(out IMDPController controller)
		{
			controller = null;
			if (null != m_controller) {
				return (new MDPError(ErrorComponentID.MDP, MDPErrorID.InvalidFunctionCall));
			}

			MDPPlayerEngine engine = new MDPPlayerEngine();
			m_controller = new MDPController(engine);
			engine.PlayStateChange += new IMDPPlayerEvents_PlayStateChangeEventHandler(m_controller.OnPlayStateChange);
			controller = m_controller;
			return (new MDPError());
		}// method CreateIMDPController()

		/// <summary>
		/// Closes the player and releases its controller.
		/// </summary>
		/// <param name="controller">controller made by CreateIMDPController</param>
		public MDPError DestroyIMDPController(ref IMDPController controller)
		{
			if (null == controller || controller != m_controller) {
				return (new MDPError(ErrorComponentID.MDP, MDPErrorID.InvalidParameter));
			}

			MDPError err = m_controller.put_URL(String.Empty);
			m_controller = null;
			controller = null;
			return (err);
		}// method DestroyIMDPController()

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (MouseButtons.Left == e.Button && null != LButtonDoubleClick) {
				LButtonDoubleClick(this, new MDPEventArgs());
			}
		}// method OnMouseDoubleClick()

	}// class MDPAxControl
}// namespace MDPAxLib
