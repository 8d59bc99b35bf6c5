/*
 * A WPF user control that plays show and hide storyboards from its resources and passes their
 * completion on to ShowCompleted and HideCompleted subscribers. SetData does nothing and
 * GetControl returns the control itself.
 */
using System;

using System.Windows;
using System.Windows.Media.Animation;


namespace CA301UI
{
	/// <summary>
	/// OrganizeImagesMyCategoryPane.xaml の相互作用ロジック
	/// </summary>
	public partial class OrganizeImagesMyCategoryPane : System.Windows.Controls.UserControl, IView
	{
		public OrganizeImagesMyCategoryPane()
		{
			this.InitializeComponent();
		}

		public void Show()
		{
			Storyboard storyboard = this.FindResource("v1100_showThumbnailMyCategory_Storyboard") as Storyboard;
			if (storyboard != null)
			{
				// The handler is rewired only while a subscriber exists; with none, a handler
				// attached by an earlier call stays on, and ShowStoryboard_Completed checks again
				// before invoking.
				if (showCompleteEventHandler != null)
				{
					storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
					storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
				}
				storyboard.Begin(this);
			}
		}
		public void Hide()
		{
			Storyboard storyboard = this.FindResource("v1100_hideThumbnailMyCategory_Storyboard") as Storyboard;
			if (storyboard != null)
			{
				// Same rule as Show: with no HideCompleted subscriber, a handler attached earlier
				// stays on, and HideStoryboard_Completed checks for subscribers before invoking.
				if (hideCompleteEventHandler != null)
				{
					storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
					storyboard.Completed += new EventHandler(HideStoryboard_Completed);
				}
				storyboard.Begin(this);
			}
		}

		private void ShowStoryboard_Completed(object sender, EventArgs e)
		{
			if (showCompleteEventHandler != null)
			{
				this.showCompleteEventHandler(sender, e);
			}
		}

		private void HideStoryboard_Completed(object sender, EventArgs e)
		{
			if (hideCompleteEventHandler != null)
			{
				this.hideCompleteEventHandler(sender, e);
			}
		}

		#region IView メンバ

		/// <summary>
		/// Private backing field behind the ShowCompleted accessors.
		/// </summary>
		private event System.EventHandler showCompleteEventHandler;
		public event System.EventHandler ShowCompleted
		{
			add
			{
				showCompleteEventHandler += value;
			}
			remove
			{
				showCompleteEventHandler -= value;
			}
		}
		/// <summary>
		/// Private backing field behind the HideCompleted accessors.
		/// </summary>
		private event System.EventHandler hideCompleteEventHandler;
		public event System.EventHandler HideCompleted
		{
			add
			{
				hideCompleteEventHandler += value;
			}
			remove
			{
				hideCompleteEventHandler -= value;
			}
		}

		public void SetData()
		{
		}

		public System.Windows.Controls.UserControl GetControl()
		{
			return this;
		}

		#endregion
	}
}
