namespace MovieUploaderForYouTube
{
	/// <summary>
	/// パース結果情報
	/// </summary>
	public interface IParseInfoFlag
	{
		/// <summary>
		/// IsThumb
		/// </summary>
		bool IsThumb
		{
			get;
			set;
		}

		/// <summary>
		/// ParseFilePath
		/// </summary>
		string ParseFilePath
		{
			get;
			set;
		}

		/// <summary>
		/// IsSupportFormat
		/// </summary>
		bool IsSupportFormat
		{
			get;
			set;
		}

		/// <summary>
		/// IsNeedIplParse
		/// </summary>
		bool IsNeedIplParse
		{
			get;
			set;
		}
	}
}
