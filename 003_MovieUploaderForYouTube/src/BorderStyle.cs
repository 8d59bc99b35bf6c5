namespace MovieUploaderForYouTube
{
	/// <summary>
	/// 枠線の種類
	/// </summary>
	public enum BorderStyle : int
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,

		/// <summary>
		/// Dash
		/// </summary>
		Dash = 2,

		/// <summary>
		/// DashDot
		/// </summary>
		DashDot = 4,

		/// <summary>
		/// DashDotDot
		/// </summary>
		DashDotDot = 5,

		/// <summary>
		/// Dot
		/// </summary>
		Dot = 3,

		/// <summary>
		/// Solid
		/// </summary>
		Solid = 1,
	}
}
