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
				if (showCompleteEventHandler != null)
				{
					storyboard.Completed += new EventHandler(showCompleteEventHandler);
				}
				storyboard.Begin(this);
			}
		}
		public void Hide()
		{
			Storyboard storyboard = this.FindResource("v1100_hideThumbnailMyCategory_Storyboard") as Storyboard;
			if (storyboard != null)
			{
				if (hideCompleteEventHandler != null)
				{
					storyboard.Completed += new EventHandler(hideCompleteEventHandler);
				}
				storyboard.Begin(this);
			}
		}

		#region IView メンバ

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
