/*
 * A WPF user control that shows one image thumbnail and drives its look through storyboards found
 * by key in its resources: focus and selection highlights, add and delete animations, rotation,
 * and show/hide. The animated paths begin a storyboard and, when it finishes, raise the matching
 * Completed event so the owner can order the next step. The non-animated focus and select paths
 * set Visibility directly and raise nothing. Rotation keeps the last applied angle in a field, so
 * right and left turns add up in steps of 90 degrees. On load, the image's shape picks which of
 * two adjust rectangles is visible, and the get/set adjust-size methods act on that one.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace CA301UI.Common.Controls
{
	/// <summary>
	/// MiniThumbnailPane.xaml の相互作用ロジック
	/// </summary>
	public partial class MiniThumbnailPane : System.Windows.Controls.UserControl, IView
	{
		public event EventHandler CompletedShowThumbnailFocus;
		public event EventHandler CompletedShowThumbnailSelect;
		public event EventHandler CompletedAddThumbnail;
		public event EventHandler CompletedDeleteThumbnail;
		public event EventHandler CompletedRotateThumbnail;
		public event EventHandler Selected;

		/// <summary>
		/// Path last passed to SetImageFilePath; it is turned into the absolute Uri of the bitmap.
		/// </summary>
		string m_imageFilePath;
		/// <summary>
		/// Last angle sent to a rotate storyboard; it starts at 0 and is never wrapped, so three
		/// left turns from 0 give -270.
		/// </summary>
		double m_rotateAngle;

		/// <summary>
		/// Rotate storyboard currently holding RotateThumbnail_Completed, kept so that handler can
		/// be taken off before the next rotation or once this one ends.
		/// </summary>
		Storyboard m_rotateStoryboard;

		public MiniThumbnailPane()
		{
			this.InitializeComponent();
			this.MouseLeftButtonDown += new MouseButtonEventHandler(MiniThumbnailPane_MouseLeftButtonDown);
			// The orientation check waits for Loaded because ActualWidth and ActualHeight are 0
			// until layout has run.
			this.v_ThumbnailImage.Loaded += new RoutedEventHandler(v_ThumbnailImage_Loaded);
		}
		void v_ThumbnailImage_Loaded(object sender, RoutedEventArgs e)
		{
			// Square or tall images (e.g. 100x100 or 80x120) show the height-adjust rectangle, and
			// wider ones show the width-adjust rectangle, so exactly one is visible; the
			// adjust-size methods depend on that.
			if (this.v_ThumbnailImage.ActualHeight >= this.v_ThumbnailImage.ActualWidth)
			{
				this.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Collapsed;
				this.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Visible;
			}
			else
			{
				this.v_ThumbnailImageWidthAdjustRectangle.Visibility = Visibility.Visible;
				this.v_ThumbnailImageHeightAdjustRectangle.Visibility = Visibility.Collapsed;
			}
		}

		//回転
		public enum ROTATE
		{
			RIGHT,	//右回転
			LEFT	//左回転
		}
		public void RotateRightThumbnail()
		{
			double rotateAngle = 0;

			// Turns clockwise from the stored angle, e.g. 90 becomes 180, with animation.
			rotateAngle = GetRotateAngle(ROTATE.RIGHT);
			RotateThumbnail(rotateAngle, true);
		}
		public void RotateLeftThumbnail()
		{
			double rotateAngle = 0;

			rotateAngle = GetRotateAngle(ROTATE.LEFT);
			RotateThumbnail(rotateAngle, true);
		}
		/// <summary>
		/// Only computes the target from m_rotateAngle and does not change it; the field is updated
		/// in RotateThumbnail.
		/// </summary>
		private double GetRotateAngle(ROTATE rotate)
		{
			double angle = 0;

			switch (rotate)
			{
				case ROTATE.RIGHT:
					angle = m_rotateAngle + 90;
					break;
				case ROTATE.LEFT:
					angle = m_rotateAngle - 90;
					break;
			}
			return angle;
		}

		public void ShowThumbnailFocus(bool showFlg, bool animationFlg)
		{
			// With animationFlg false the rectangle changes at once, no storyboard runs and
			// CompletedShowThumbnailFocus is not raised.
			Storyboard storyboard = null;
			if (showFlg)
			{
				if (animationFlg)
				{
					storyboard = this.FindResource("showMiniThumbnailFocus_Storyboard") as Storyboard;
				}
				else
				{
					this.v_ThumbnailFocusRectangle.Visibility = Visibility.Visible;
				}
			}
			else
			{
				if (animationFlg)
				{
					storyboard = this.FindResource("hideMiniThumbnailFocus_Storyboard") as Storyboard;
				}
				else
				{
					this.v_ThumbnailFocusRectangle.Visibility = Visibility.Hidden;
				}
			}


			if (storyboard != null)
			{
				// The storyboard is a shared resource, so removing before adding keeps a single
				// subscription and repeated calls raise the event once per completion.
				storyboard.Completed -= new EventHandler(ShowThumbnailFocus_Completed);
				storyboard.Completed += new EventHandler(ShowThumbnailFocus_Completed);
				storyboard.Begin(this);
			}
		}
		void ShowThumbnailFocus_Completed(object sender, EventArgs e)
		{
			if (CompletedShowThumbnailFocus != null)
			{
				this.CompletedShowThumbnailFocus(this, e);
			}
		}

		/// <summary>
		/// Same pattern as ShowThumbnailFocus, for the selection rectangle and
		/// CompletedShowThumbnailSelect.
		/// </summary>
		public void ShowThumbnailSelect(bool showFlg, bool animationFlg)
		{
			Storyboard storyboard = null;
			if (showFlg)
			{
				if (animationFlg)
				{
					storyboard = this.FindResource("showMiniThumbnailSelect_Storyboard") as Storyboard;
				}
				else
				{
					this.v_ThumbnailSelectRectangle.Visibility = Visibility.Visible;
				}
			}
			else
			{
				if (animationFlg)
				{
					storyboard = this.FindResource("hideMiniThumbnailSelect_Storyboard") as Storyboard;
				}
				else
				{
					this.v_ThumbnailSelectRectangle.Visibility = Visibility.Hidden;
				}
			}

			if (storyboard != null)
			{
				storyboard.Completed -= new EventHandler(ShowThumbnailSelect_Completed);
				storyboard.Completed += new EventHandler(ShowThumbnailSelect_Completed);
				storyboard.Begin(this);
			}
		}
		void ShowThumbnailSelect_Completed(object sender, EventArgs e)
		{
			if (CompletedShowThumbnailSelect != null)
			{
				this.CompletedShowThumbnailSelect(this, e);
			}
		}

		/// <summary>
		/// Only plays the animation; the owner hears it has ended through CompletedAddThumbnail.
		/// </summary>
		public void AddThumbnail()
		{
			Storyboard storyboard = this.FindResource("addMiniThumbnail_Storyboard") as Storyboard;
			if (storyboard != null)
			{
				storyboard.Completed -= new EventHandler(AddThumbnail_Completed);
				storyboard.Completed += new EventHandler(AddThumbnail_Completed);
				storyboard.Begin(this);
			}
		}
		void AddThumbnail_Completed(object sender, EventArgs e)
		{
			if (CompletedAddThumbnail != null)
			{
				this.CompletedAddThumbnail(this, e);
			}
		}

		/// <summary>
		/// Only plays the animation; the owner hears it has ended through CompletedDeleteThumbnail.
		/// </summary>
		public void DeleteThumbnail()
		{
			Storyboard storyboard = this.FindResource("deleteMiniThumbnail_Storyboard") as Storyboard;
			if (storyboard != null)
			{
				storyboard.Completed -= new EventHandler(DeleteThumbnail_Completed);
				storyboard.Completed += new EventHandler(DeleteThumbnail_Completed);
				storyboard.Begin(this);
			}
		}
		void DeleteThumbnail_Completed(object sender, EventArgs e)
		{
			if (CompletedDeleteThumbnail != null)
			{
				this.CompletedDeleteThumbnail(this, e);
			}
		}

		public void RotateThumbnail(double angle, bool animationFlg)
		{
			DoubleKeyFrame keyFrame;
			// Detaches from the previous storyboard first, so one started by an earlier call no
			// longer raises CompletedRotateThumbnail after switching.
			if (m_rotateStoryboard != null)
			{
				m_rotateStoryboard.Completed -= new EventHandler(RotateThumbnail_Completed);
			}
			if (animationFlg)
			{
				m_rotateStoryboard = this.FindResource("rotateThumbnailImage_Storyboard") as Storyboard;
				// Relies on the resource's first child being a DoubleAnimationUsingKeyFrames whose
				// first key frame holds the target angle; its Value is overwritten on each call.
				keyFrame = (m_rotateStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as DoubleKeyFrame;
			}
			else
			{
				m_rotateStoryboard = this.FindResource("rotateThumbnailImage_NoAnimation_Storyboard") as Storyboard;
				keyFrame = (m_rotateStoryboard.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as DoubleKeyFrame;
			}
			if (m_rotateStoryboard != null)
			{
				// The angle is stored before the animation runs, so a rotate call during a running
				// animation builds on this target, not on the angle shown on screen.
				m_rotateAngle = angle;
				keyFrame.Value = angle;
				m_rotateStoryboard.Completed += new EventHandler(RotateThumbnail_Completed);
				m_rotateStoryboard.Begin(this);
			}
		}
		void RotateThumbnail_Completed(object sender, EventArgs e)
		{
			// The handler detaches itself so each rotation raises CompletedRotateThumbnail once.
			m_rotateStoryboard.Completed -= new EventHandler(RotateThumbnail_Completed);
			if (CompletedRotateThumbnail != null)
			{
				this.CompletedRotateThumbnail(this, e);
			}
		}

		void MiniThumbnailPane_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (Selected != null)
			{
				// Raised on any left button press on the control, passing the mouse event args on.
				this.Selected(this, e);
			}
		}

		public void SetThumbnailImageScale(double thumbnailWidth, double thumbnailHeight)
		{
			this.v_ThumbnailImage.Width = thumbnailWidth;
			this.v_ThumbnailImage.Height = thumbnailHeight;
		}
		/// <summary>
		/// The path must be absolute; a relative string makes the Uri constructor throw
		/// UriFormatException.
		/// </summary>
		public void SetImageFilePath(string imageFilePath)
		{
			BitmapImage bitmapImage = new BitmapImage();

			m_imageFilePath = imageFilePath;

			bitmapImage.BeginInit();
			bitmapImage.UriSource = new Uri(m_imageFilePath, UriKind.Absolute);
			bitmapImage.EndInit();
			v_ThumbnailImage.Source = bitmapImage;
		}
		public void Show()
		{
			Storyboard storyboard = this.FindResource("showMiniThumbnail_Storyboard") as Storyboard;
			if (storyboard != null)
			{
				storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
				// The completion handler is only attached if ShowCompleted already has a listener
				// when Show is called; a listener added later is not told about this run.
				if (showCompleteEventHandler != null)
				{
					storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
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
		public void Hide()
		{
			Storyboard storyboard = this.FindResource("hideMiniThumbnail_Storyboard") as Storyboard;
			if (storyboard != null)
			{
				storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
				if (hideCompleteEventHandler != null)
				{
					storyboard.Completed += new EventHandler(HideStoryboard_Completed);
				}
				storyboard.Begin(this);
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
		/// Private backing field behind the ShowCompleted accessors; ShowStoryboard_Completed
		/// invokes it.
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
		/// Private backing field behind the HideCompleted accessors; HideStoryboard_Completed
		/// invokes it.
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

		/// <summary>
		/// SetData has an empty body in this control.
		/// </summary>
		public void SetData()
		{
		}

		public System.Windows.Controls.UserControl GetControl()
		{
			return this;
		}

		#endregion

		// 動画サムネイルアイコン表示
		public void ShowMovieThumbnailIcon(bool showFlg)
		{
			if (showFlg)
			{
				v_MovieThumbnailIcon.Visibility = Visibility.Visible;
			}
			else
			{
				v_MovieThumbnailIcon.Visibility = Visibility.Collapsed;
			}
		}
		// サムネイル位置・大きさ微調整（Setting用）
		public void GetThumbAdjustSize(out Size size)
		{
			// Reads ActualWidth and ActualHeight, so before layout the result is 0 by 0.
			size = new Size(0,0);
			if (v_ThumbnailImageHeightAdjustRectangle.Visibility == Visibility.Visible)
			{
				size.Width = this.v_ThumbnailImageHeightAdjustRectangle.ActualWidth;
				size.Height = this.v_ThumbnailImageHeightAdjustRectangle.ActualHeight;
			}
			else
			{
				size.Width = this.v_ThumbnailImageWidthAdjustRectangle.ActualWidth;
				size.Height = this.v_ThumbnailImageWidthAdjustRectangle.ActualHeight;
			}
		}
		/// <summary>
		/// Call after Loaded, so the rectangle resized is the one picked for the image's
		/// orientation.
		/// </summary>
		public void SetThumbAdjustSize(Size size)
		{
			if (v_ThumbnailImageHeightAdjustRectangle.Visibility == Visibility.Visible)
			{
				this.v_ThumbnailImageHeightAdjustRectangle.Width = size.Width;
				this.v_ThumbnailImageHeightAdjustRectangle.Height = size.Height;
			}
			else
			{
				this.v_ThumbnailImageWidthAdjustRectangle.Width = size.Width;
				this.v_ThumbnailImageWidthAdjustRectangle.Height = size.Height;
			}
		}
	}
}
