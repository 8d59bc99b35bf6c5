/*
 * Holds the values for one bundle thumbnail (an image, a name, a count and a rotation angle), set
 * once by the constructor and exposed through read-only properties.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace CA301UI.Common.Controls
{
	public class BundleThumbDataWk
	{
		private BitmapImage m_bmpImg;
		private string m_name;
		private int m_count;
		private double m_rotateAngle;

		/// <summary>
		/// Stores each argument as given, with no null or range checks.
		/// </summary>
		public BundleThumbDataWk(BitmapImage bmpImg,string name,int count,double rotateAngle)
		{
			m_bmpImg = bmpImg;
			m_name = name;
			m_count = count;
			m_rotateAngle = rotateAngle;
		}

		public BitmapImage BmpImage
		{
			get{ return m_bmpImg;}
		}

		public string ThumbName
		{
			get {return m_name;}
		}

		public int BundleCount
		{
			get{ return m_count;}
		}

		public double ThumbAngle
		{
			get { return m_rotateAngle;}
		}

	}
}
