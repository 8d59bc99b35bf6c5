/*
 * Stand-in for the outside upload service library (ActionServiceFramework) that the uploader
 * signs in to and uploads through; the real one talks to an internet video service.
 * Sign-in is a plain stand-in: any non-blank id and password sign in. Categories are read from
 * the embedded data file Categories.txt. An upload copies the movie in chunks into the folder
 * named by the environment variable ASF_UPLOAD_FOLDER (default: <temp>/ASFUpload), calls the
 * registered progress callback for every chunk, stops with SERVICE_CANCEL when the callback
 * returns true, and writes the account, title, description, keywords, category and public flag
 * into <file name>.txt beside the copy. A folder that can't be made fails the sign-in as a
 * network error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ActionServiceFramework.UserInfo;
using ActionServiceFramework.Upload.YouTube.Data;

namespace ActionServiceFramework
{
	public enum KindOfService { YOUTUBE }

	public enum ServiceComponentID { COMP_APP, COMP_YOUTUBE }

	public static class BaseAppErrorID
	{
		public const int APP_NO_ERROR = 0;
		public const int APP_INTERNAL_ERROR = 1;
		public const int FILE_IS_UNUSABLE = 2;
		public const int SERVICE_CANCEL = 3;
	}

	public static class BaseYouTubeErrorID
	{
		public const int LOGIN_NETWORK_ERROR = 101;
		public const int LOGIN_TIMEOUT_ERROR = 102;
		public const int LOGIN_AUTHENTICATION_ERROR = 103;
		public const int THIRDPARTY_RETRIEVE_VIDEO_ERROR = 104;
		public const int UPLOAD_ERROR = 105;
	}

	public class asfError
	{
		public ServiceComponentID ComponentID { get; set; }
		public int ErrorID { get; set; }
		public bool IsError { get { return ErrorID != BaseAppErrorID.APP_NO_ERROR; } }

		public void SetError(ServiceComponentID componentID, int errorID)
		{
			ComponentID = componentID;
			ErrorID = errorID;
		}
	}

	/// <summary>Returns true to cancel the running service.</summary>
	public delegate bool asfProgressCallBack(object executeObject, ulong offset, ulong length, asfError err);

	public interface IActionService { }

	public interface IBaseYouTubeVideoCategory
	{
		string Label { get; }
	}

	public interface IYouTubeExecuteObject
	{
		IBaseYouTubeVideoCategory Category { get; set; }
		string FilePath { get; set; }
		string Title { get; set; }
		string Description { get; set; }
		string DeveloperTag { get; set; }
		List<string> Keywords { get; set; }
		bool IsPublic { get; set; }
	}

	public interface IBaseYouTubeService : IActionService
	{
		string DeveloperKey { set; }
		string ClientID { set; }
		int Timeout { set; }
		string ApplicationID { set; }
		asfError Login(string id, string pw);
		asfError GetYouTubeVideoCategories(string regionCode, ref List<IBaseYouTubeVideoCategory> list);
		void RegistProgressCallBack(asfProgressCallBack callBack);
		IYouTubeExecuteObject GetExecuteObject();
		asfError ExecuteService(IYouTubeExecuteObject executeObject);
	}

	public static class ASF
	{
		/// <summary>Environment variable naming the folder that uploads are copied into.</summary>
		public const string UPLOAD_FOLDER_VARIABLE = "ASF_UPLOAD_FOLDER";

		private static bool s_initialized;

		public static void Initialize()
		{
			s_initialized = true;
		}

		public static void Uninitialize()
		{
			s_initialized = false;
		}

		public static IActionService GetActionService(string kind)
		{
			if (!s_initialized || kind != KindOfService.YOUTUBE.ToString())
			{
				return null;
			}
			return new YouTubeService();
		}

		internal static string UploadFolder
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable(UPLOAD_FOLDER_VARIABLE);
				return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "ASFUpload") : folder;
			}
		}
	}

	internal class YouTubeService : IBaseYouTubeService
	{
		private const int CHUNK_SIZE = 64 * 1024;

		private asfProgressCallBack m_callBack;
		private Account m_account;

		public string DeveloperKey { set { } }
		public string ClientID { set { } }
		public int Timeout { set; get; }
		public string ApplicationID { set; get; }

		public asfError Login(string id, string pw)
		{
			asfError err = new asfError();
			m_account = null;
			if (string.IsNullOrEmpty(id) || id.Trim().Length == 0 || string.IsNullOrEmpty(pw) || pw.Trim().Length == 0)
			{
				err.SetError(ServiceComponentID.COMP_YOUTUBE, BaseYouTubeErrorID.LOGIN_AUTHENTICATION_ERROR);
				return err;
			}
			try
			{
				// The service folder stands for the server: not reachable, no network.
				Directory.CreateDirectory(ASF.UploadFolder);
			}
			catch
			{
				err.SetError(ServiceComponentID.COMP_YOUTUBE, BaseYouTubeErrorID.LOGIN_NETWORK_ERROR);
				return err;
			}
			m_account = new Account(id);
			return err;
		}

		public asfError GetYouTubeVideoCategories(string regionCode, ref List<IBaseYouTubeVideoCategory> list)
		{
			asfError err = new asfError();
			if (m_account == null)
			{
				err.SetError(ServiceComponentID.COMP_YOUTUBE, BaseYouTubeErrorID.THIRDPARTY_RETRIEVE_VIDEO_ERROR);
				return err;
			}
			list = new List<IBaseYouTubeVideoCategory>();
			using (Stream s = typeof(ASF).Assembly.GetManifestResourceStream("ActionServiceFramework.Categories.txt"))
			using (StreamReader reader = new StreamReader(s, Encoding.UTF8))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length != 0)
					{
						list.Add(new VideoCategory(line.Trim()));
					}
				}
			}
			return err;
		}

		public void RegistProgressCallBack(asfProgressCallBack callBack)
		{
			m_callBack = callBack;
		}

		public IYouTubeExecuteObject GetExecuteObject()
		{
			return new ExecuteObject();
		}

		public asfError ExecuteService(IYouTubeExecuteObject executeObject)
		{
			asfError err = new asfError();
			if (m_account == null)
			{
				err.SetError(ServiceComponentID.COMP_YOUTUBE, BaseYouTubeErrorID.UPLOAD_ERROR);
				return err;
			}
			string dest = Path.Combine(ASF.UploadFolder, Path.GetFileName(executeObject.FilePath));
			bool cancel = false;
			using (FileStream src = new FileStream(executeObject.FilePath, FileMode.Open, FileAccess.Read))
			using (FileStream dst = new FileStream(dest, FileMode.Create, FileAccess.Write))
			{
				ulong length = (ulong)src.Length;
				ulong offset = 0;
				byte[] buffer = new byte[CHUNK_SIZE];
				int read;
				while ((read = src.Read(buffer, 0, buffer.Length)) > 0)
				{
					dst.Write(buffer, 0, read);
					offset += (ulong)read;
					if (m_callBack != null && m_callBack(executeObject, offset, length, err))
					{
						cancel = true;
						break;
					}
				}
			}
			if (cancel)
			{
				File.Delete(dest);
				err.SetError(ServiceComponentID.COMP_APP, BaseAppErrorID.SERVICE_CANCEL);
				return err;
			}
			StringBuilder info = new StringBuilder();
			info.AppendLine("Account: " + m_account.ID);
			info.AppendLine("Title: " + executeObject.Title);
			info.AppendLine("Description: " + executeObject.Description);
			info.AppendLine("Keywords: " + string.Join(",", executeObject.Keywords == null ? new string[0] : executeObject.Keywords.ToArray()));
			info.AppendLine("Category: " + (executeObject.Category == null ? "" : executeObject.Category.Label));
			info.AppendLine("Public: " + executeObject.IsPublic);
			info.AppendLine("DeveloperTag: " + executeObject.DeveloperTag);
			File.WriteAllText(dest + ".txt", info.ToString(), Encoding.UTF8);
			return err;
		}
	}
}

namespace ActionServiceFramework.UserInfo
{
	/// <summary>The signed-in account.</summary>
	public class Account
	{
		public Account(string id)
		{
			ID = id;
		}

		public string ID { get; private set; }
	}
}

namespace ActionServiceFramework.Upload.YouTube.Data
{
	public class VideoCategory : IBaseYouTubeVideoCategory
	{
		public VideoCategory(string label)
		{
			Label = label;
		}

		public string Label { get; private set; }
	}

	public class ExecuteObject : IYouTubeExecuteObject
	{
		public IBaseYouTubeVideoCategory Category { get; set; }
		public string FilePath { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string DeveloperTag { get; set; }
		public List<string> Keywords { get; set; }
		public bool IsPublic { get; set; }
	}
}
