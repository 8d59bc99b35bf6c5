/*
 * Counts colour histograms from a bitmap and draws them into a WPF panel as a filled outline that
 * fades in. A caller passes the panel to the constructor, loads an image through either
 * SetHistogramData overload, and then calls Show. Show draws the data from the latest load, so a
 * load must come first. Counting fills 256 bins for each channel plus a combined list, and only
 * the combined list is drawn, in black.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Drawing;

using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;

namespace CA301UI
{
	class HistogramManager : IDisposable
	{
		private Panel m_histogramPanel;
		private HistogramData m_hgData;

		public HistogramManager(Panel histogramPanel)
		{
			m_histogramPanel = histogramPanel;
		}

		~HistogramManager()
		{
			this.Dispose();
		}

		public void Dispose()
		{
			m_histogramPanel = null;
			m_hgData = null;
		}

		public void SetHistogramData(System.IO.MemoryStream ms)
		{
			Bitmap image = new Bitmap(ms);
			HistogramData hgData;
			CountHistogramData(image, out hgData);
			image.Dispose();

			m_hgData = hgData;
		}

		public void SetHistogramData(Bitmap bmp)
		{
			HistogramData hgData;
			CountHistogramData(bmp, out hgData);

			m_hgData = hgData;
		}

		public void Show()
		{
			DrawHistogram_Line(m_hgData.brightList, m_histogramPanel, System.Windows.Media.Brushes.Black.Color, m_hgData.MaxHistData);
		}

		/// <summary>
		/// クリアなしの画像を読み込んでヒストグラムのデータを算出
		/// </summary>
		private void CountHistogramData(Bitmap bmp, out HistogramData hgData)
		{
			hgData = new HistogramData();

			// Visits every pixel column by column and adds one to the bin for each channel's 0-255
			// value, so each channel list sums to Width × Height.
			for (int i = 0; i < bmp.Width; i++)
			{
				for (int j = 0; j < bmp.Height; j++)
				{
					byte r = bmp.GetPixel(i, j).R;
					byte g = bmp.GetPixel(i, j).G;
					byte b = bmp.GetPixel(i, j).B;

					hgData.rList[r] += 1;
					hgData.gList[g] += 1;
					hgData.bList[b] += 1;
				}
			}

			uint max = 0;
			hgData.MaxHistData_R = 0;
			hgData.MaxHistData_G = 0;
			hgData.MaxHistData_B = 0;

			for (int i = 0; i < hgData.MaxList; i++)
			{
				// A combined bin is the largest of the three channel counts at that level, not a
				// luminance: counts r=5, g=3, b=9 give 9.
				hgData.brightList[i] = Math.Max(Math.Max(hgData.rList[i], hgData.gList[i]), hgData.bList[i]);
				if (max < hgData.brightList[i])
					max = hgData.brightList[i];

				if (hgData.MaxHistData_R < hgData.rList[i])
					hgData.MaxHistData_R = hgData.rList[i];

				if (hgData.MaxHistData_G < hgData.gList[i])
					hgData.MaxHistData_G = hgData.gList[i];

				if (hgData.MaxHistData_B < hgData.bList[i])
					hgData.MaxHistData_B = hgData.bList[i];
			}

			hgData.MaxHistData = max;
		}

		/// <summary>
		/// ヒストグラムグラフ描画 処理　ライン
		/// </summary>
		/// <param name="histList">List</param>
		/// <param name="panel">描画先パネル</param>
		/// <param name="LineColor">線の色</param>
		/// <param name="Normalization">グラフの最大値</param>
		private void DrawHistogram_Line(List<uint> histList, Panel panel, System.Windows.Media.Color LineColor, uint Normalization)
		{
			//グラフの最大値が未指定、もしくは0なら、リストから最大値を求める

			if (Normalization == 0)
			{
				for (int i = 0; i < histList.Count; i++)
				{
					if (Normalization < histList[i])
						Normalization = histList[i];
				}
			}

			Polygon poly = new Polygon();
			poly.Stroke = new System.Windows.Media.SolidColorBrush(LineColor);
			poly.StrokeThickness = 1;
			poly.FillRule = System.Windows.Media.FillRule.EvenOdd;
			// The fill is the line colour at alpha 120 of 255, and multiplying by 1.0 leaves it
			// unchanged, so the area under the outline shows through.
			poly.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.Multiply(System.Windows.Media.Color.FromArgb(120, LineColor.R, LineColor.G, LineColor.B), 1.0f));
			poly.Name = "histgram";

			// Starting at the bottom-left corner and ending at the bottom-right closes the polygon
			// along the baseline, so it encloses the area under the curve.
			poly.Points.Add(new System.Windows.Point(0, panel.RenderSize.Height));
			for (int i = 0; i < histList.Count; i++)
			{
				double gx = i * panel.RenderSize.Width / histList.Count;
				// Bin i maps to x = i × width / count, and its height is scaled against
				// Normalization. In a 256×100 panel, bin 128 holding 50 against a maximum of 200
				// lands at (128, 75).
				double gy = panel.RenderSize.Height - panel.RenderSize.Height * histList[i] / Normalization;
				poly.Points.Add(new System.Windows.Point(gx, gy));
			}
			poly.Points.Add(new System.Windows.Point(panel.RenderSize.Width, panel.RenderSize.Height));

			//Canvasに追加
			panel.Children.Add(poly);

			DoubleAnimation da = new DoubleAnimation(0, 1, new System.Windows.Duration(TimeSpan.FromMilliseconds(1000)));
			Storyboard sb = new Storyboard();
			sb.Children.Add(da);
			Storyboard.SetTargetProperty(da, new System.Windows.PropertyPath(System.Windows.Controls.Canvas.OpacityProperty));
			// Fades the new polygon's opacity from 0 to 1 over one second, and the true argument
			// makes the storyboard controllable.
			sb.Begin(poly, true);
		}
	}

	public class HistogramData : IDisposable
	{
		public List<uint> rList;
		public List<uint> gList;
		public List<uint> bList;
		public List<uint> brightList;
		public uint MaxHistData;
		public uint MaxHistData_R;
		public uint MaxHistData_G;
		public uint MaxHistData_B;

		/// <summary>
		/// Bins are indexed directly by byte values, so this must stay at least 256.
		/// </summary>
		public int MaxList = 256;
		public HistogramData()
		{
			rList = new List<uint>(MaxList);
			gList = new List<uint>(MaxList);
			bList = new List<uint>(MaxList);
			brightList = new List<uint>(MaxList);

			// Every bin starts at zero so the counting loop can increment by index.
			for (int i = 0; i < MaxList; i++)
			{
				rList.Add(0);
				gList.Add(0);
				bList.Add(0);
				brightList.Add(0);
			}
		}
		
		~HistogramData()
		{
			this.Dispose();
		}

		public void Dispose()
		{
			rList.Clear();
			gList.Clear();
			bList.Clear();
			brightList.Clear();
		}
	}
}
