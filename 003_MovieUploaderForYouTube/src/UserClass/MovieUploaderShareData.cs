/*
 * The description and public flag that apply to every movie while "apply to all" is ticked.
 */
namespace MovieUploaderForYouTube.UserClass
{
	public class MovieUploaderShareData : IBaseMovieUploaderShareData
	{
		private string m_description = "";
		private bool m_isPublic = false;

		public string Description
		{
			set { m_description = value; }
			get { return m_description; }
		}

		public bool IsPublic
		{
			set { m_isPublic = value; }
			get { return m_isPublic; }
		}
	}
}
