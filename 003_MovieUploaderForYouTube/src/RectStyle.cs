namespace MovieUploaderForYouTube
{
	/// <summary>
	/// 矩形の描画対象
	/// </summary>
	public enum RectStyle : int
	{
		/// <summary>
		/// ALL
		/// </summary>
		ALL = 0,

		/// <summary>
		/// Top
		/// </summary>
		Top = 1,

		/// <summary>
		/// Bottom
		/// </summary>
		Bottom = 2,

		/// <summary>
		/// TopRight
		/// </summary>
		TopRight = 3,

		/// <summary>
		/// TopLeft
		/// </summary>
		TopLeft = 4,

		/// <summary>
		/// TopLeftBottomLeft
		/// </summary>
		TopLeftBottomLeft = 5,

		/// <summary>
		/// TopRightBottomRight
		/// </summary>
		TopRightBottomRight = 6,
	}
}
