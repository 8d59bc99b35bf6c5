/*
 * Keeps a WPF element placed and scaled inside a parent area. It installs a ScaleTransform
 * followed by a TranslateTransform on the element and rewrites the translate offsets according to
 * the current MoveMode. Initialize must run first: until it sets m_bInit, the public operations
 * return early. Move turns a mouse point into a target top-left, takes the drag direction against
 * the point stored by StartMouseCapture, and hands off to the Free, Center, Anchor or ShutIn
 * placement routine, which writes the translate itself. Zoom and SetParentSize recompute the
 * displayed size, may switch between ParentCenter and ParentCornerAnchor (raising ChangeMoveMode),
 * and in those two modes refit the element's own size to the parent and raise ChangeMaxScale.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;

namespace CA301UI
{
	/// <summary>
	/// プレビュー（子）の移動に関するクラス
	/// </summary>
	internal class PreviewChild : IDisposable
	{
		#region メンバ変数
		/// <summary>
		/// Set once by Dispose, so a later call or the finalizer skips detaching the handlers
		/// again.
		/// </summary>
		private bool						m_bDisposed;
		/// <summary>
		/// True from Initialize until Uninitialize; the transforms exist only after Initialize, so
		/// most members test this before touching them.
		/// </summary>
		private bool						m_bInit;
		/// <summary>
		/// The element being moved; Initialize replaces its RenderTransform and alignment, and the
		/// Center, Anchor and Maximize handling rewrite its Width and Height.
		/// </summary>
		private FrameworkElement			m_ownControl;
		/// <summary>
		/// Reference point for drag direction: StartMouseCapture sets it and EndMouseCapture resets
		/// it to (0,0). Move compares each mouse point against it without updating it, so direction
		/// is measured from the press point.
		/// </summary>
		private Point						m_basePoint;
		/// <summary>
		/// Placement rule used by Move; Zoom and SetParentSize may flip it between ParentCenter and
		/// ParentCornerAnchor.
		/// </summary>
		private MoveMode					m_currMoveMode;
		/// <summary>
		/// Space reserved inside the parent; the placement routines and GetParentFitSize add it to
		/// the image size or subtract it from the parent size.
		/// </summary>
		private Thickness					m_baseMargin;
		/// <summary>
		/// Size of the area the element is placed in, set by Initialize and SetParentSize.
		/// </summary>
		private Size						m_parentSize;
		/// <summary>
		/// Unscaled element size; the displayed size is this times the scale. It starts from
		/// ActualWidth/ActualHeight and is replaced by the parent fit size in the centered and
		/// anchored modes.
		/// </summary>
		private Size						m_ownSize;
		/// <summary>
		/// Size the content reaches at full scale; GetMaxScale divides it by m_ownSize, and
		/// GetParentFitSize keeps its aspect ratio.
		/// </summary>
		private Size						m_maxSize;
		/// <summary>
		/// Scale is added to the group before translate, so the translate offsets are in parent
		/// units and are not multiplied by the scale.
		/// </summary>
		private ScaleTransform				m_scaleTransform;
		private TranslateTransform			m_translateTransform;
		#endregion

		#region イベント
		/// <summary>
		/// 左クリック
		/// </summary>
		public event MouseButtonEventHandler		MouseLeftButtonDown;
		/// <summary>
		/// 左クリック離す
		/// </summary>
		public event MouseButtonEventHandler		MouseLeftButtonUp;
		/// <summary>
		/// カメラ操作で移動モード
		/// </summary>
		public event ChangeMoveModeDelegate			ChangeMoveMode;
		/// <summary>
		/// 最大拡大度
		/// </summary>
		public event ChangeMaxScaleDelegate			ChangeMaxScale;
		#endregion

		#region デリゲート
		/// <summary>
		/// 移動モード変更イベントデリゲート
		/// </summary>
		/// <param name="sender">自クラス</param>
		/// <param name="moveMode">現在の設定</param>
		public delegate void ChangeMoveModeDelegate(PreviewChild sender, PreviewChild.MoveMode moveMode);

		/// <summary>
		/// 現在の最大拡大倍率の変更イベント
		/// </summary>
		/// <param name="sender">自クラス</param>
		/// <param name="maxScale">現在の最大拡大倍率</param>
		/// <param name="newValue">新しい拡大倍率</param>
		public delegate void ChangeMaxScaleDelegate( PreviewChild sender, double maxScale, double newValue );
		#endregion

		#region プロパティ
		/// <summary>
		/// 最大サイズ
		/// </summary>
		public Size maxSize
		{
			get{ return m_maxSize; }
			set{ m_maxSize = value; }
		}

		/// <summary>
		/// 最大拡大倍率
		/// </summary>
		public double maxScale
		{
			// Recomputed on each read from the current m_ownSize; 1.0 before Initialize.
			get{ return GetMaxScale( m_ownSize ); }
		}

		/// <summary>
		/// 現在の拡大倍率
		/// </summary>
		public double currentScale
		{
			get
			{
				// Reads the scale on the axis of the longer side of m_maxSize; a square maximum
				// size reads ScaleY.
				if( m_maxSize.Width > m_maxSize.Height ){
					return m_scaleTransform.ScaleX;
				}else{
					return m_scaleTransform.ScaleY;
				}
			}
		}

		/// <summary>
		/// 現在移っているエリア
		/// </summary>
		public Rect dispArea
		{
			get{
				// Before Initialize the transforms do not exist, so an empty Rect is returned.
				if( !m_bInit ){
					return new Rect();
				}
				// With the scale origin at the top-left, the translate offset is the image's
				// top-left. Example: own 400x300, scale 2, translate (-100,-50) gives
				// Rect(-100,-50,800,600).
				return new Rect( m_translateTransform.X, m_translateTransform.Y,
									m_ownSize.Width * m_scaleTransform.ScaleX,
									m_ownSize.Height * m_scaleTransform.ScaleY );
			}
		}

		/// <summary>
		/// 基準位置Point
		/// </summary>
		public Point basePoint
		{
			get{ return m_basePoint; }
			set{ m_basePoint = value; }
		}

		/// <summary>
		/// 基準位置Thickness
		/// </summary>
		public Thickness baseMargin
		{
			get{ return m_baseMargin; }
			set{ m_baseMargin = value; }
		}

		/// <summary>
		/// 最大拡大時のMargin
		/// </summary>
		public Thickness maxSizeMargin
		{
			get
			{
				Size maxValue = maxSize;
				// Scales the base margin by the ratio of maximum size to displayed size per axis.
				// Example: max 4000x3000, displayed 800x600 gives factor 5, so a left margin of 10
				// becomes 50.
				double scaleWidth = maxValue.Width / dispArea.Width;
				double scaleHeight = maxValue.Height / dispArea.Height;

				return new Thickness( m_baseMargin.Left * scaleWidth, m_baseMargin.Top * scaleHeight,
										m_baseMargin.Right * scaleWidth, m_baseMargin.Bottom * scaleHeight );
			}
		}

		/// <summary>
		/// 親エリストの内側か
		/// </summary>
		public bool isInParent
		{
			get
			{
				Rect dispValue = dispArea;
				// Only the displayed size is compared with the parent; the position is not
				// considered, so an image that is small enough but shifted partly outside still
				// counts as inside.
				if( dispValue.Width <= m_parentSize.Width ){
					if( dispArea.Height <= m_parentSize.Height ){
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// 拡大率100%も位置を使われてエリア（Anchorモードのみ）
		/// </summary>
		public Rect visibleArea
		{
			get
			{
				// Only anchor mode has a visible area; every other mode yields an empty Rect.
				if( m_currMoveMode != MoveMode.ParentCornerAnchor ){
					return new Rect( 0d, 0d, 0d, 0d );
				}

				Size maxValue = maxSize;
				// These factors convert displayed pixels into maximum-size units for the returned
				// rectangle.
				double scaleWidth = maxValue.Width / dispArea.Width;
				double scaleHeight = maxValue.Height / dispArea.Height;

				// A negative translate hides that many pixels at the left or top; a positive one
				// hides nothing, so the start is clamped to 0.
				Point showPoint = new Point( 0d - m_translateTransform.X, 0d - m_translateTransform.Y );
				Size showSize = new Size( m_parentSize.Width, m_parentSize.Height );
				if( showPoint.X < 0d ){
					showPoint.X = 0d;
				}
				if( showPoint.Y < 0d ){
					showPoint.Y = 0d;
				} 
				// dispArea.Right minus the translate X equals the displayed width. An image
				// narrower than the parent therefore shows its full width, a wider one shows
				// exactly the parent width, and equal widths use the parent width less the offset.
				// Example: displayed 800 wide, parent 600, translate -100, max 4000: start 100,
				// width 600, scaled to X 500 and width 3000.
				if( dispArea.Right - m_translateTransform.X < m_parentSize.Width ){
					showSize.Width = dispArea.Right - m_translateTransform.X;
				}else if( dispArea.Width > m_parentSize.Width ){
					showSize.Width = m_parentSize.Width;
				}else{
					showSize.Width = m_parentSize.Width - m_translateTransform.X;
				}

				// Same three cases as the horizontal size, applied to heights and the translate Y.
				if( dispArea.Bottom - m_translateTransform.Y < m_parentSize.Height ){
					showSize.Height = dispArea.Bottom - m_translateTransform.Y;
				}else if( dispArea.Height > m_parentSize.Height ){
					showSize.Height = m_parentSize.Height;
				}else{
					showSize.Height = m_parentSize.Height - m_translateTransform.Y;
				}

				Rect visibleValue = new Rect( showPoint.X * scaleWidth, showPoint.Y * scaleHeight,
												showSize.Width * scaleWidth, showSize.Height * scaleHeight );
				return visibleValue;
			}
		}
		#endregion

		#region 内部クラス
		/// <summary>
		/// 水平の移動方向だが
		/// </summary>
		private enum HorizontalMoveDirection
		{
			/// <summary>
			/// Derived by comparing two points; None means the coordinate did not change, and it is
			/// also passed when placement is repeated without a drag.
			/// </summary>
			None,
			Left,
			Right,
		}

		/// <summary>
		/// 上下の移動方向だが
		/// </summary>
		private enum VerticalMoveDirection
		{
			None,
			Up,
			Down,
		}
		#endregion

		#region 移動種類
		/// <summary>
		/// 移動モード
		/// </summary>
		public enum MoveMode
		{
			/// <summary>
			/// 不明
			/// </summary>
			Unkown,
			/// <summary>
			/// 自由
			/// </summary>
			Free,
			/// <summary>
			/// 親の中央
			/// </summary>
			ParentCenter,
			/// <summary>
			/// 親に固定
			/// </summary>
			ParentCornerAnchor,
			/// <summary>
			/// 親の内部
			/// </summary>
			ParentShutIn,
			/// <summary>
			/// 拡大表示
			/// </summary>
			Maximize,
		}
		#endregion

		#region 構築／消滅
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ownControl">自分</param>
		public PreviewChild( FrameworkElement ownControl )
		{
			m_bDisposed = false;
			m_bInit = false;
			m_ownControl = ownControl;
			m_basePoint = new Point( 0d, 0d );
			m_baseMargin = new Thickness( 0d, 0d, 0d, 0d );
			// These handlers relay the element's left-button events through this class's own
			// events; Dispose removes them.
			m_ownControl.MouseLeftButtonDown += new MouseButtonEventHandler( m_ownControl_MouseLeftButtonDown );
			m_ownControl.MouseLeftButtonUp += new MouseButtonEventHandler( m_ownControl_MouseLeftButtonUp );
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~PreviewChild()
		{
			Dispose();
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public virtual void Dispose()
		{
			// Makes repeated Dispose calls, including the one from the finalizer, do nothing.
			if( m_bDisposed )
			{
				return;
			}

			m_bDisposed = true;
			// Removing a newly created delegate still works because delegate equality compares
			// target and method.
			m_ownControl.MouseLeftButtonDown -= new MouseButtonEventHandler( m_ownControl_MouseLeftButtonDown );
			m_ownControl.MouseLeftButtonUp -= new MouseButtonEventHandler( m_ownControl_MouseLeftButtonUp );
			// Cleanup is done, so the finalizer does not need to run it again.
			GC.SuppressFinalize( this );
		}
		#endregion

		#region private メソッド
		/// <summary>
		/// 左クリック時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_ownControl_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
		{
			// Relays only when someone has subscribed; the sender passed on is the element's
			// sender, not this object.
			if( MouseLeftButtonDown != null ){
				MouseLeftButtonDown( sender, e );
			}
		}

		/// <summary>
		/// 左クリック離す
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_ownControl_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
		{
			if( MouseLeftButtonUp != null ){
				MouseLeftButtonUp( sender, e );
			}
		}

		/// <summary>
		/// サイズ変更時（保険）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_ownControl_SizeChanged( object sender, SizeChangedEventArgs e )
		{
			// Copies the rendered size into m_ownSize, replacing any fit size set by the centered
			// or anchored handling.
			m_ownSize.Width = m_ownControl.ActualWidth;
			m_ownSize.Height = m_ownControl.ActualHeight;
		}

		/// <summary>
		/// 移動方法を設定
		/// </summary>
		/// <param name="newPoint">Point=Thickness適用前の位置</param>
		/// <param name="dispSize">Size=表示サイズ</param>
		/// <param name="horizontal">HorizontalMoveDirection=水平方向</param>
		/// <param name="vertical">VerticalMoveDirection=垂直方向</param>
		/// <returns>Point=このあと移動する場所</returns>
		private Point Move( Point newPoint, Size dispSize,
								HorizontalMoveDirection horizontal,
								VerticalMoveDirection vertical )
		{
			// Maximize and Unkown reach the default branch, which leaves the translate unchanged
			// and returns the input point.
			Point checkPoint = newPoint;
			switch( m_currMoveMode )
			{
				case MoveMode.Free:
					checkPoint = Move4FreeMode( newPoint );
					break;
				case MoveMode.ParentCenter:
					checkPoint = Move4CenterMode( dispSize );
					break;
				case MoveMode.ParentCornerAnchor:
					checkPoint = Move4AnchorMode( newPoint, dispSize, horizontal, vertical );
					break;
				case MoveMode.ParentShutIn:
					checkPoint = Move4ShutInMode( newPoint, dispSize, horizontal, vertical );
					break;
				default:
					// なにもしない
					break;
			}
			return checkPoint;
		}

		/// <summary>
		/// 自由移動
		/// </summary>
		/// <param name="newPoint">Point=移動開始位置</param>
		/// <returns>Point=このあと移動する場所</returns>
		private Point Move4FreeMode( Point newPoint )
		{
			// 指定位置へそのまま移動する
			Point movePoint = newPoint;
			// No bounds are applied; the image may leave the parent entirely.
			m_translateTransform.X = movePoint.X;
			m_translateTransform.Y = movePoint.Y;
			return movePoint;
		}

		/// <summary>
		/// 始点を省いた／始点込みのサイズの50%移動して、移動する座標を返す
		/// </summary>
		/// <param name="dispSize">Size=表示中サイズ</param>
		/// <returns></returns>
		private Point Move4CenterMode( Size dispSize )
		{
			// 親の中央へ（Thicknessは左上と右下のみ変更可能）
			Point movePoint = new Point();

			// Centres the image together with its margin, then offsets by the left/top margin.
			// Example: parent 1000x800, image 600x400, margin 10 all round: padded 620x420, point
			// (190,190), translate (200,200). The returned point excludes the margin.
			Size dispWithMarginSize = dispSize;
			dispWithMarginSize.Width += m_baseMargin.Left + m_baseMargin.Right;
			dispWithMarginSize.Height += m_baseMargin.Top + m_baseMargin.Bottom;

			movePoint.X = m_parentSize.Width / 2.0d - dispWithMarginSize.Width / 2.0d;
			movePoint.Y = m_parentSize.Height / 2.0d - dispWithMarginSize.Height / 2.0d;
			m_translateTransform.X = movePoint.X + m_baseMargin.Left;
			m_translateTransform.Y = movePoint.Y + m_baseMargin.Top;
			return movePoint;
		}

		/// <summary>
		/// コーナー付近で固定される
		/// </summary>
		/// <param name="newPoint">Point=移動開始位置</param>
		/// <param name="dispSize">Size=表示サイズ</param>
		/// <param name="horizontal">HorizontalMoveDirection=水平方向</param>
		/// <param name="vertical">VerticalMoveDirection=垂直方向</param>
		/// <returns>Point=このあと移動する場所</returns>
		private Point Move4AnchorMode( Point newPoint, Size dispSize,
										HorizontalMoveDirection horizontal,
										VerticalMoveDirection vertical )
		{
			// parentRect is the parent shrunk by the margin; dispRect is the image grown by the
			// margin at the target position.
			Point calcPoint = newPoint;
			Rect dispRect = new Rect();
			Rect parentRect = new Rect();
			parentRect.Location = new Point( m_baseMargin.Left, m_baseMargin.Top );
			parentRect.Size = new Size( m_parentSize.Width - ( m_baseMargin.Left + m_baseMargin.Right ),
										m_parentSize.Height - ( m_baseMargin.Top + m_baseMargin.Bottom ) );
			dispRect.Location = new Point( newPoint.X - m_baseMargin.Left, newPoint.Y - m_baseMargin.Top );
			dispRect.Size = new Size( dispSize.Width + ( m_baseMargin.Left + m_baseMargin.Right ),
										dispSize.Height + ( m_baseMargin.Top + m_baseMargin.Bottom ) );
			// Direction matters only when the padded image is at least as wide as the parent; a
			// narrower image is centred horizontally without regard to the margin.
			if( dispRect.Width >= m_parentSize.Width ){
				// 水平
				switch( horizontal )
				{
					// Dragging left: once the padded right edge has come inside the parent, the
					// image's right edge is pinned to the inner margin. Example: parent 1000,
					// margin 10, image 1200, target X -250: padded right 960, so X becomes
					// 990-1200 = -210.
					case HorizontalMoveDirection.Left:
						if( m_parentSize.Width >= dispRect.Right ){
							calcPoint.X = parentRect.Right - dispSize.Width;
						}
						break;
					// Dragging right: once the padded left edge reaches 0 or beyond, the image is
					// pinned at the left margin.
					case HorizontalMoveDirection.Right:
						if( dispRect.X >= 0.0d ){
							calcPoint.X = parentRect.Left;
						}
						break;
					case HorizontalMoveDirection.None:
						// Both checks run for a non-drag placement; the left-edge check comes
						// last, so it wins when both hold.
						if( m_parentSize.Width >= dispRect.Right ){
							calcPoint.X = parentRect.Right - dispSize.Width;
						}
						if( dispRect.X >= 0.0d ){
							calcPoint.X = parentRect.Left;
						}
						break;
					default:
						break;
				}
			}else{
				// 画像が親エリアよりも小さいので子エリアの中央で固定
				calcPoint.X = m_parentSize.Width / 2.0d - dispSize.Width / 2.0d;
			}
			// The vertical axis repeats the horizontal rules, with Up acting like Left and Down
			// like Right.
			if( dispRect.Height >= m_parentSize.Height ){
				// 垂直
				switch( vertical )
				{
					case VerticalMoveDirection.Up:
						if( m_parentSize.Height >= dispRect.Bottom ){
							calcPoint.Y = parentRect.Bottom - dispSize.Height;
						}
						break;
					case VerticalMoveDirection.Down:
						if( dispRect.Y >= 0.0d ){
							calcPoint.Y = parentRect.Top;
						}
						break;
					case VerticalMoveDirection.None:
						if( m_parentSize.Height >= dispRect.Bottom ){
							calcPoint.Y = parentRect.Bottom - dispSize.Height;
						}
						if( dispRect.Y >= 0.0d ){
							calcPoint.Y = parentRect.Top;
						}
						break;
					default:
						break;
				}
			}else{
				// 垂直軸も縮小時（同様）
				calcPoint.Y = m_parentSize.Height / 2.0d - dispSize.Height / 2.0d;
			}
			// Each placement routine writes the translate itself; the returned point is for the
			// caller only.
			m_translateTransform.X = calcPoint.X;
			m_translateTransform.Y = calcPoint.Y;
			return calcPoint;
		}

		/// <summary>
		/// 親の範囲内
		/// </summary>
		/// <param name="newPoint">Point=移動開始位置</param>
		/// <param name="dispSize">Size=表示サイズ</param>
		/// <param name="horizontal">HorizontalMoveDirection=水平方向</param>
		/// <param name="vertical">VerticalMoveDirection=垂直方向</param>
		/// <returns>Point=このあと移動する場所</returns>
		private Point Move4ShutInMode( Point newPoint, Size dispSize,
										HorizontalMoveDirection horizontal,
										VerticalMoveDirection vertical )
		{
			// Keeps the image inside the parent less the margin, but only on the edge it is moving
			// toward.
			Point calcPoint = newPoint;
			Rect parentRect = new Rect();
			parentRect.Location = new Point( m_baseMargin.Left, m_baseMargin.Top );
			parentRect.Size = new Size( m_parentSize.Width - ( m_baseMargin.Left + m_baseMargin.Right ),
										m_parentSize.Height - ( m_baseMargin.Top + m_baseMargin.Bottom ) );

			// 水平方向
			switch( horizontal )
			{
				// Moving left only clamps the left edge to the margin.
				case HorizontalMoveDirection.Left:
					if( newPoint.X < parentRect.Left ){
						calcPoint.X = parentRect.Left;
					}
					break;
				case HorizontalMoveDirection.None:
				case HorizontalMoveDirection.Right:
					// Moving right or standing still clamps the right edge, and only when the
					// image starts right of the left margin and overflows. Example: inner area
					// 10..990, image 300, X 800: 1100 exceeds 990, so X becomes 690. A point left
					// of the margin is not pulled back here.
					if( newPoint.X > parentRect.Left && newPoint.X + dispSize.Width > parentRect.Right ){
						calcPoint.X = parentRect.Right - dispSize.Width;
					}
					break;
				default:
					break;
			}
			// 垂直方向
			switch( vertical )
			{
				// Vertical clamping follows the horizontal rules, with Up acting like Left.
				case VerticalMoveDirection.Up:
					if( newPoint.Y < parentRect.Top ){
						calcPoint.Y = parentRect.Top;
					}
					break;
				case VerticalMoveDirection.None:
				case VerticalMoveDirection.Down:
					if( newPoint.Y > parentRect.Top && newPoint.Y + dispSize.Height > parentRect.Bottom ){
						calcPoint.Y = parentRect.Bottom - dispSize.Height;
					}
					break;
				default:
					break;
			}

			m_translateTransform.X = calcPoint.X;
			m_translateTransform.Y = calcPoint.Y;
			return calcPoint;
		}

		/// <summary>
		/// 親エリアに合った最大サイズを求める
		/// </summary>
		/// <param name="parentSize">Size=親エリアのサイズ</param>
		/// <returns>Size</returns>
		private Size GetParentFitSize( Size parentSize )
		{
			// 余白引く
			parentSize.Width -= m_baseMargin.Left + m_baseMargin.Right;
			parentSize.Height -= m_baseMargin.Top + m_baseMargin.Bottom;

			// Subtracting the margins above changes only this method's copy of the parent size,
			// since Size is a value type.
			Size fitSize = new Size();
			// If the inner parent exceeds the maximum size on both axes, the maximum size is used
			// unchanged; otherwise the maximum's aspect ratio is scaled to fill the limiting axis.
			if( parentSize.Width > m_maxSize.Width )
			{
				// [親横＞最大横]
				if( parentSize.Height > m_maxSize.Height )
				{
					// [親縦＞最大縦]
					fitSize.Width = m_maxSize.Width;
					fitSize.Height = m_maxSize.Height;
				}else{
					// [親縦≦最大縦]
					fitSize.Height = parentSize.Height;
					fitSize.Width = fitSize.Height * m_maxSize.Width / m_maxSize.Height;
				}
			}else
			{
				// [親横≦最大横]
				if( parentSize.Height < m_maxSize.Height )
				{
					// [親縦＜最大縦]
					double parentRate = parentSize.Width / parentSize.Height;
					// Comparing aspect ratios picks the axis that limits the fit. Example: max
					// 4000x3000, parent 1000x800: 1.25 is below 1.333, so the width fills, giving
					// 1000x750.
					double maxRate = m_maxSize.Width / m_maxSize.Height;
					if( parentRate < maxRate )
					{
						// [親のアスペクト＜主部のアスペクト]
						fitSize.Width = parentSize.Width;
						fitSize.Height = fitSize.Width * m_maxSize.Height / m_maxSize.Width;
					}else{
						// [親のアスペクト≧主部のアスペクト]
						fitSize.Height = parentSize.Height;
						fitSize.Width = fitSize.Height * m_maxSize.Width / m_maxSize.Height;
					}
				}else{
					// [親縦≧最大縦]
					fitSize.Width = parentSize.Width;
					fitSize.Height = fitSize.Width * m_maxSize.Height / m_maxSize.Width;
				}
			}
			return fitSize;
		}

		/// <summary>
		/// 最大拡大時の移動モードを修正する
		/// </summary>
		/// <param name="dispSize">Size=表示サイズ</param>
		/// <param name="currMode">MoveMode=現在の移動モード</param>
		/// <returns>MoveMode=設定すべきモード</returns>
		private MoveMode GetRealMoveMode( Size dispSize, MoveMode currMode )
		{
			// Only the pair ParentCenter/ParentCornerAnchor is ever switched; every other mode is
			// returned unchanged.
			MoveMode setMode = currMode;
			Size dispWithMarginSize = dispSize;
			dispWithMarginSize.Width += m_baseMargin.Left + m_baseMargin.Right;
			dispWithMarginSize.Height += m_baseMargin.Top + m_baseMargin.Bottom;

			switch( currMode )
			{
				case MoveMode.ParentCenter:
					// Centred mode turns into anchored mode only when zoomed past 1.0 and the
					// padded image overflows the parent on either axis. At 1.0 it stays centred
					// even if the margin makes it overflow.
					if( m_scaleTransform.ScaleX > 1.0d ){
						if( dispWithMarginSize.Width > m_parentSize.Width
							|| dispWithMarginSize.Height > m_parentSize.Height )
						{
							// 拡大時になったら固定
							setMode = MoveMode.ParentCornerAnchor;
						}
					}
					break;
				case MoveMode.ParentCornerAnchor:
					// Anchored mode goes back to centred only when the padded image fits on both
					// axes.
					if( dispWithMarginSize.Width <= m_parentSize.Width
						&& dispWithMarginSize.Height <= m_parentSize.Height )
					{
						// 縮小時になったら中央表示
						setMode = MoveMode.ParentCenter;
					}
					break;
				case MoveMode.Free:
					break;
				case MoveMode.ParentShutIn:
					break;
				default:
					break;
			}
			return setMode;
		}

		/// <summary>
		/// 移動の方向を求める
		/// </summary>
		/// <param name="oldPoint">Point=前の地点</param>
		/// <param name="currPoint">Point=今の地点</param>
		/// <returns></returns>
		private HorizontalMoveDirection GetHorizontalMoveDirection( Point oldPoint, Point currPoint )
		{
			HorizontalMoveDirection dir;
			// Equal X gives None; screen X grows to the right.
			if( currPoint.X < oldPoint.X ){
				dir = HorizontalMoveDirection.Left;
			}else if( currPoint.X > oldPoint.X ){
				dir = HorizontalMoveDirection.Right;
			}else{
				dir = HorizontalMoveDirection.None;
			}
			return dir;
		}
			
		/// <summary>
		/// 垂直方面への移動方向を調べ返す
		/// </summary>
		/// <param name="oldPoint">Point=前の地点</param>
		/// <param name="currPoint">Point=今の地点</param>
		/// <returns></returns>
		private VerticalMoveDirection GetVerticalMoveDirection( Point oldPoint, Point currPoint )
		{
			VerticalMoveDirection dir;
			// Screen Y grows downward, so a smaller Y means Up.
			if( currPoint.Y < oldPoint.Y ){
				dir = VerticalMoveDirection.Up;
			}else if( currPoint.Y > oldPoint.Y ){
				dir = VerticalMoveDirection.Down;
			}else{
				dir = VerticalMoveDirection.None;
			}
			return dir;
		}

		/// <summary>
		/// 最大拡大率を求める
		/// </summary>
		/// <param name="ownSize">Size=この状態のオリジナル画像</param>
		/// <returns></returns>
		private double GetMaxScale( Size ownSize )
		{
			// The maximum scale takes the longer side of the current size (height on a tie) and is
			// never below 1.0. Example: max 4000x3000, own 1000x750 gives 4.0.
			double maxScale = 1.0;

			if( !m_bInit )
			{
				return maxScale;
			}

			// 現在の画像サイズから計算する
			if( ownSize.Width > ownSize.Height )
			{
				// 横長
				maxScale = m_maxSize.Width / ownSize.Width;
			}
			else
			{
				// 縦長
				maxScale = m_maxSize.Height / ownSize.Height;
			}

			// 最大縮小率
			if( maxScale < 1.0 )
			{
				maxScale = 1.0;
			}

			return maxScale;
		}
		#endregion

		#region public メソッド
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="ownMaxSize">Size=自分のオリジナルサイズ</param>
		/// <param name="parentSize">Size=親のサイズ</param>
		/// <param name="moveMode">MoveMode=表示モード</param>
		/// <returns>bool=初期化成否　true:成功/false:失敗</returns>
		public bool Initialize( Size ownMaxSize, Size parentSize, MoveMode moveMode )
		{
			bool success = false;
			// Only the first call does work; later calls return false until Uninitialize clears
			// the flag.
			if( !m_bInit )
			{
				// 基本を初期化
				m_maxSize = ownMaxSize;
				m_parentSize = parentSize;

				// 自分はLeft/Topに統一する
				m_ownControl.HorizontalAlignment = HorizontalAlignment.Left;
				m_ownControl.VerticalAlignment = VerticalAlignment.Top;
				// ActualWidth and ActualHeight are 0 before the element has been laid out, which
				// makes the displayed size 0 until a fit size replaces it.
				double ownWidth = m_ownControl.ActualWidth;
				double ownHeight = m_ownControl.ActualHeight;
				m_ownSize = new Size( ownWidth, ownHeight );

				TransformGroup transGroup = new TransformGroup();
				m_scaleTransform = new ScaleTransform( 1.0, 1.0 );
				m_translateTransform = new TranslateTransform( 0.0d, 0.0d );
				transGroup.Children.Add( m_scaleTransform );
				transGroup.Children.Add( m_translateTransform );
				m_ownControl.RenderTransform = transGroup;
				// Scaling from the top-left keeps the image's top-left at the translate offset,
				// which the placement arithmetic and dispArea rely on.
				m_ownControl.RenderTransformOrigin = new Point( 0.0, 0.0 );

				// The flag must be set before SetMoveMode, which returns Unkown without doing
				// anything while uninitialized.
				m_bInit = true;

				// 動作開始
				SetMoveMode( moveMode );
				success = true;
			}
			return success;
		}

		/// <summary>
		/// 初期化解除
		/// </summary>
		public void Uninitialize()
		{
			if( !m_bInit )
			{
				return;
			}

			// Only the flag is cleared; the transforms and sizes stay, and a later Initialize
			// rebuilds them.
			m_bInit = false;
		}

		/// <summary>
		/// マウスで移動作業開始
		/// </summary>
		/// <param name="clickPoint">移動基準地点</param>
		public void StartMouseCapture( Point clickPoint )
		{
			if( !m_bInit )
			{
				return;
			}
			// The press point stays the direction reference for the whole drag.
			m_basePoint = clickPoint;
		}

		/// <summary>
		/// マウスでの移動作業終了
		/// </summary>
		public void EndMouseCapture()
		{
			if( !m_bInit )
			{
				return;
			}
			// 移動終わったら基準点解除
			m_basePoint.X = 0;
			m_basePoint.Y = 0;
		}

		/// <summary>
		/// 移動モードの変更
		/// </summary>
		/// <param name="moveMode">Point=表示モード</param>
		/// <returns>Point=設定された移動モード</returns>
		public MoveMode SetMoveMode( MoveMode moveMode )
		{
			if( !m_bInit )
			{
				return MoveMode.Unkown;
			}

			// 詳細計算時にいるので現在の移動モードとして覚える
			m_currMoveMode = moveMode;

			// モードチェンジ
			Point dispPoint = new Point( m_translateTransform.X, m_translateTransform.Y );
			Size dispSize = new Size( m_ownSize.Width * m_scaleTransform.ScaleX,
										m_ownSize.Height * m_scaleTransform.ScaleY );
			switch( moveMode )
			{
				case MoveMode.Free:
					Move4FreeMode( dispPoint );
					break;

				case MoveMode.ParentCenter:
					{
						// The element is resized to fit the parent and centred at that unscaled
						// size. Listeners receive the new maximum scale with 1.0 as the new value;
						// the scale transform itself is not changed here.
						Size fitSize = GetParentFitSize( m_parentSize );

						// これからこの方法にもなるから
						m_ownSize = fitSize;
						m_ownControl.Width = m_ownSize.Width;
						m_ownControl.Height = m_ownSize.Height;
						if( ChangeMaxScale != null ){
							ChangeMaxScale( this, GetMaxScale( m_ownSize ), 1.0d );
						}

						Move4CenterMode( m_ownSize );
					}
					break;

				case MoveMode.ParentCornerAnchor:
					Move4AnchorMode( dispPoint, dispSize,
										HorizontalMoveDirection.None,
										VerticalMoveDirection.None );
					break;

				case MoveMode.ParentShutIn:
					Move4ShutInMode( dispPoint, dispSize,
										HorizontalMoveDirection.None,
										VerticalMoveDirection.None );
					break;

				// The element fills the parent from its top-left; Move and Zoom ignore input while
				// this mode is set.
				case MoveMode.Maximize:
					// 表示初期化
					m_translateTransform.X = 0;
					m_translateTransform.Y = 0;
					m_ownControl.Width = m_parentSize.Width;
					m_ownControl.Height = m_parentSize.Height;
					break;
			}
			return m_currMoveMode;
		}

		/// <summary>
		/// 移動させる
		/// </summary>
		/// <param name="setPoint">Point=マウスのポイント</param>
		/// <param name="childPoint">Point=追随している画像の位置</param>
		public void Move( Point setPoint, Point childPoint )
		{
			// childPoint is the grab position inside the element, so scaling it gives its offset
			// in parent units. Example: mouse (500,400), grabbed at (100,50), scale 2 gives target
			// (300,300).
			Point calcSetPoint = setPoint;
			if( !m_bInit )
			{
				return;
			}

			if( m_currMoveMode == MoveMode.Maximize ){
				// 何かあっても拡大状態では動かさないようにする
				return;
			}

			Size dispSize = new Size( m_ownSize.Width * m_scaleTransform.ScaleX,
										m_ownSize.Height * m_scaleTransform.ScaleY );

			// 方向を計算
			HorizontalMoveDirection horizontal = GetHorizontalMoveDirection( m_basePoint, setPoint );
			VerticalMoveDirection vertical = GetVerticalMoveDirection( m_basePoint, setPoint );

			// マウスポイントから移動補正
			calcSetPoint.Offset( -( childPoint.X * m_scaleTransform.ScaleX ),
									-( childPoint.Y * m_scaleTransform.ScaleY ) );
			// 移動
			Move( calcSetPoint, dispSize, horizontal, vertical );
		}

		/// <summary>
		/// 画像全体で拡大・縮小する
		/// </summary>
		/// <param name="newScale">Zoom後の拡大率</param>
		public void Zoom( double newScale )
		{
			if( !m_bInit )
			{
				return;
			}

			if( m_currMoveMode == MoveMode.Maximize ){
				// 何かあっても拡大状態では動かさないようにする
				return;
			}

			// 親エリア中央が画像のどの位置にあるかを記録
			double deltaX = ( m_parentSize.Width / 2.0d - m_translateTransform.X )
							/ ( m_ownSize.Width * m_scaleTransform.ScaleX );
			double deltaY = ( m_parentSize.Height / 2.0d - m_translateTransform.Y )
							/ ( m_ownSize.Height * m_scaleTransform.ScaleY );

			// 拡大処理開始
			m_scaleTransform.ScaleX = newScale;
			m_scaleTransform.ScaleY = newScale;
			Size dispSize = new Size( m_ownSize.Width * newScale, m_ownSize.Height * newScale );

			// 変更したので画面位置チェック
			MoveMode checkMode = GetRealMoveMode( dispSize, m_currMoveMode );
			if( checkMode != m_currMoveMode )
			{
				// 移動モードが変わるので再計算
				m_currMoveMode = checkMode;
				if( ChangeMoveMode != null )
				{
					ChangeMoveMode( this, checkMode );
				}
			}

			Point dispPoint = new Point();
			dispPoint.X = m_parentSize.Width / 2.0d - dispSize.Width * deltaX;
			dispPoint.Y = m_parentSize.Height / 2.0d - dispSize.Height * deltaY;

			// Placing through the dispatcher with no direction still applies the current mode's
			// clamping.
			Move( dispPoint, dispSize, HorizontalMoveDirection.None, VerticalMoveDirection.None );
		}

		/// <summary>
		/// 親のサイズ変更に追従する（親の内容が変わるので）
		/// </summary>
		/// <param name="parentSize">Size=親の新しいサイズ</param>
		public void SetParentSize( Size parentSize )
		{
			// Taken before the parent size changes, so it reflects the old fit size.
			double oldMaxScale = GetMaxScale( m_ownSize );

			if( !m_bInit )
			{
				return;
			}

			// 親エリア情報を保持
			m_parentSize = parentSize;
			// 現在の表示サイズ
			Size dispSize = new Size( m_ownSize.Width * m_scaleTransform.ScaleX,
										m_ownSize.Height * m_scaleTransform.ScaleY );

			// 変更したので画面位置チェック
			MoveMode checkMode = GetRealMoveMode( dispSize, m_currMoveMode );
			if( checkMode != m_currMoveMode )
			{
				// 移動モードが変わるので再計算
				m_currMoveMode = checkMode;
				if( ChangeMoveMode != null )
				{
					ChangeMoveMode( this, checkMode );
				}
			}
			
			// 移動開始
			Point moveBase = new Point( m_translateTransform.X, m_translateTransform.Y );
			// Free and ShutIn re-place at the current offset; the centred and anchored modes first
			// refit the element to the new parent.
			switch( m_currMoveMode )
			{
				case MoveMode.Free:
				case MoveMode.ParentShutIn:
					Move( moveBase, dispSize, HorizontalMoveDirection.None, VerticalMoveDirection.None );
					break;

				case MoveMode.ParentCenter:
					{
						Size fitSize = GetParentFitSize( m_parentSize );

						// これからこの方法にもなるから
						m_ownSize = fitSize;
						m_ownControl.Width = m_ownSize.Width;
						m_ownControl.Height = m_ownSize.Height;
						double newMaxScale = GetMaxScale( m_ownSize );
						// Listeners hear only of an actual change in the maximum scale.
						if( newMaxScale != oldMaxScale ){
							if( ChangeMaxScale != null ){
								ChangeMaxScale( this, newMaxScale, 1.0d );
							}
						}

						Move4CenterMode( fitSize );
					}
					break;

				case MoveMode.ParentCornerAnchor:
					{
						Size fitSize = GetParentFitSize( m_parentSize );

						// これからこの方法にもなるから
						m_ownSize = fitSize;
						m_ownControl.Width = m_ownSize.Width;
						m_ownControl.Height = m_ownSize.Height;
						double newMaxScale = GetMaxScale( m_ownSize );
						if( newMaxScale != oldMaxScale ){
							if( ChangeMaxScale != null ){
								// The new value keeps the current scale at the same fraction of
								// the maximum. Example: scale 2, maximum 4 growing to 5 gives 2.5.
								ChangeMaxScale( this, newMaxScale, m_scaleTransform.ScaleX * newMaxScale / oldMaxScale );
							}
						}

						// The displayed size is recomputed because m_ownSize has just changed
						// while the scale stays as it was.
						dispSize = new Size( m_ownSize.Width * m_scaleTransform.ScaleX,
												m_ownSize.Height * m_scaleTransform.ScaleY );
						Move( moveBase, dispSize, HorizontalMoveDirection.None, VerticalMoveDirection.None );
					}
					break;

				// Same as entering Maximize: origin offset and the element sized to the new
				// parent.
				case MoveMode.Maximize:
					// 表示初期化
					m_translateTransform.X = 0;
					m_translateTransform.Y = 0;
					m_ownControl.Width = m_parentSize.Width;
					m_ownControl.Height = m_parentSize.Height;
					break;
			}
		}
		#endregion
	}
}
