namespace MovieUploaderForYouTube
{
	/// <summary>
	/// アップロード対象ファイル
	/// </summary>
	public interface IMovieUploaderSupportFile
	{
		/// <summary>
		/// パース結果情報を取得する
		/// </summary>
		/// <returns>結果情報</returns>
		IParseInfoFlag GetLiplParseInfo();
	}
}
