/*
 * Maps a language tag to a culture name, falling back to en-US.
 */
using System.Collections.Generic;

namespace MovieUploaderForYouTube.UserClass
{
	/// <summary>
	/// RegionTable
	/// </summary>
	class RegionTable
	{
		/// <summary>
		/// m_regionTable
		/// </summary>
		private static Dictionary<string, string> m_regionTable = new Dictionary<string, string>() {
			{ "JA", "ja-JP" },
			{ "EN", "en-US" },
			{ "FR", "fr-FR" },
			{ "DE", "de-DE" },
			{ "IT", "it-IT" },
			{ "ES", "es-ES" },
			{ "zh-CN", "zh-CN" },
			{ "RU", "ru-RU" },
			{ "PT-BR", "pt-BR" },
			{ "zh-TW", "zh-TW" },
			{ "KO", "ko-KR" }

		};
		/// <summary>
		/// DEFAULT
		/// </summary>
		private const string DEFAULT = "en-US";

		/// <summary>
		/// GetRegionCode
		/// </summary>
		/// <param name="lang"></param>
		/// <returns></returns>
		public static string GetRegionCode( string lang )
		{
			string retText = DEFAULT;

			// Lookup uses exact, case-sensitive keys, so "JA" gives "ja-JP" while "ja" or "zh-cn"
			// gives the default en-US; a null lang throws from ContainsKey.
			if( m_regionTable.ContainsKey( lang ) ) {
				retText = m_regionTable[lang];
			}

			return retText;
		}
	}
}
