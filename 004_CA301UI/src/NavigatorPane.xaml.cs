/*
 * SetImage fits the image into the pane and stores two things: the image's pixel size after
 * rotation and its rectangle in the pane. SetNavigatorGuide and the drag handlers use the ratio of
 * those two to convert between full-image pixels and pane coordinates. Nothing can be placed or
 * dragged until SetImage has stored a non-empty image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CA301UI
{
    /// <summary>
    /// Small map of the still image in the preview, with a guide rectangle around the part that
    /// is visible. Dragging the guide reports its new position in full-image pixels.
    /// </summary>
    public partial class NavigatorPane : UserControl
    {
        public delegate void MoveNavigatorGuideDelegate(object sender, Point point);

        /// <summary>Raised while the guide is dragged; the point is in full-image pixels.</summary>
        public event MoveNavigatorGuideDelegate MoveNavigatorGuide;

        /// <summary>True while the pane drags its own guide.</summary>
        public bool isMouseCapture;

        /// <summary>
        /// Image size in pixels after rotation; width and height swap for odd quarter turns. It is
        /// zero when no image is set.
        /// </summary>
        private Size m_imageSize = new Size(0, 0);
        private Rect m_imageRect = new Rect(0, 0, 0, 0);
        /// <summary>
        /// Mouse position relative to the guide's top-left corner at button down, so the guide
        /// keeps its grip point while it moves.
        /// </summary>
        private Point m_dragOffset;

        public NavigatorPane()
        {
            InitializeComponent();
            v_NavigatorGuide.MouseLeftButtonDown += new MouseButtonEventHandler(v_NavigatorGuide_MouseLeftButtonDown);
            v_NavigatorGuide.MouseMove += new MouseEventHandler(v_NavigatorGuide_MouseMove);
            v_NavigatorGuide.MouseLeftButtonUp += new MouseButtonEventHandler(v_NavigatorGuide_MouseLeftButtonUp);
        }

        /// <summary>
        /// Shows the image turned by the angle and fitted into the pane.
        /// </summary>
        public void SetImage(BitmapImage image, double rotateAngle)
        {
            v_NavigatorImage.Source = image;
            v_NavigatorImage.RenderTransform = new RotateTransform(rotateAngle);
            if (image == null)
            {
                m_imageSize = new Size(0, 0);
                m_imageRect = new Rect(0, 0, 0, 0);
                return;
            }

            // Odd quarter turns swap the axes: 90 gives 1 and 270 gives 3, both turned, while 180
            // gives 2. The division truncates, so 45 counts as not turned.
            bool isTurned = ((int)rotateAngle / 90) % 2 != 0;
            m_imageSize = isTurned ? new Size(image.PixelHeight, image.PixelWidth) : new Size(image.PixelWidth, image.PixelHeight);
            // Fits uniformly and centers. Example: a 3000x4000 rotated size in a 200x150 pane
            // gives scale 0.0375, so the rectangle is 112.5x150 at X 43.75, Y 0.
            double scale = Math.Min(Width / m_imageSize.Width, Height / m_imageSize.Height);
            m_imageRect = new Rect((Width - m_imageSize.Width * scale) / 2, (Height - m_imageSize.Height * scale) / 2,
                m_imageSize.Width * scale, m_imageSize.Height * scale);

            // The element is sized before rotation, so a turned image gets the rectangle's size
            // swapped and is offset to share its center. In the example it becomes 150x112.5 at
            // left 25, top 18.75.
            Size drawSize = isTurned ? new Size(m_imageRect.Height, m_imageRect.Width) : m_imageRect.Size;
            v_NavigatorImage.Width = drawSize.Width;
            v_NavigatorImage.Height = drawSize.Height;
            Canvas.SetLeft(v_NavigatorImage, m_imageRect.X + (m_imageRect.Width - drawSize.Width) / 2);
            Canvas.SetTop(v_NavigatorImage, m_imageRect.Y + (m_imageRect.Height - drawSize.Height) / 2);
        }

        /// <summary>
        /// Places the guide over the visible area, given in full-image pixels.
        /// </summary>
        public void SetNavigatorGuide(Rect visibleArea)
        {
            if (m_imageSize.Width <= 0 || m_imageSize.Height <= 0)
            {
                return;
            }
            // One scale serves both axes because the fit is uniform. With 0.0375, a 1000x800 area
            // at (500, 1000) becomes a 37.5x30 guide at (62.5, 37.5).
            double scale = m_imageRect.Width / m_imageSize.Width;
            v_NavigatorGuide.Width = visibleArea.Width * scale;
            v_NavigatorGuide.Height = visibleArea.Height * scale;
            Canvas.SetLeft(v_NavigatorGuide, m_imageRect.X + visibleArea.X * scale);
            Canvas.SetTop(v_NavigatorGuide, m_imageRect.Y + visibleArea.Y * scale);
        }

        private void v_NavigatorGuide_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point pos = e.GetPosition(v_NavigatorCanvas);
            m_dragOffset = new Point(pos.X - Canvas.GetLeft(v_NavigatorGuide), pos.Y - Canvas.GetTop(v_NavigatorGuide));
            // Capture keeps MouseMove events arriving after the pointer leaves the guide, and a
            // drag only proceeds if capture succeeded. Handled stops the press from reaching
            // parent elements.
            isMouseCapture = v_NavigatorGuide.CaptureMouse();
            e.Handled = true;
        }

        private void v_NavigatorGuide_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isMouseCapture || m_imageRect.Width <= 0)
            {
                return;
            }
            Point pos = e.GetPosition(v_NavigatorCanvas);
            // Clamps the guide inside the image rectangle; if the guide is wider than the
            // rectangle, Max wins and the guide sticks to the left edge.
            double left = Math.Max(m_imageRect.Left, Math.Min(pos.X - m_dragOffset.X, m_imageRect.Right - v_NavigatorGuide.Width));
            double top = Math.Max(m_imageRect.Top, Math.Min(pos.Y - m_dragOffset.Y, m_imageRect.Bottom - v_NavigatorGuide.Height));
            Canvas.SetLeft(v_NavigatorGuide, left);
            Canvas.SetTop(v_NavigatorGuide, top);

            if (MoveNavigatorGuide != null)
            {
                // Converts back to full-image pixels; for example, left 62.5 gives (62.5 - 43.75)
                // / 0.0375 = 500.
                double scale = m_imageSize.Width / m_imageRect.Width;
                MoveNavigatorGuide(this, new Point((left - m_imageRect.X) * scale, (top - m_imageRect.Y) * scale));
            }
        }

        private void v_NavigatorGuide_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseCapture)
            {
                v_NavigatorGuide.ReleaseMouseCapture();
                isMouseCapture = false;
            }
        }
    }
}
