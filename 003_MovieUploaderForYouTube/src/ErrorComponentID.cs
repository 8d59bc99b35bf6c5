namespace MovieUploaderForYouTube
{
	/// <summary>
	/// エラー発生モジュール
	/// </summary>
	public enum ErrorComponentID : byte
	{
		/// <summary>
		/// NONE
		/// </summary>
		NONE = 0,

		/// <summary>
		/// UI
		/// </summary>
		UI = 1,

		/// <summary>
		/// SYSTEM
		/// </summary>
		SYSTEM = 2,

		/// <summary>
		/// ASF
		/// </summary>
		ASF = 3,
	}
}
