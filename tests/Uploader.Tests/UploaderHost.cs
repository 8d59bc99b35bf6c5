using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Uploader.Tests
{
	/// <summary>
	/// Runs the uploader's own Main in an AppDomain of its own (so that it is the entry assembly
	/// there, as its resource lookups need) and reaches its open forms from the test.
	/// </summary>
	public sealed class UploaderHost : IDisposable
	{
		public static readonly string ExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MovieUploaderForYouTube.exe");

		private readonly AppDomain m_domain;
		private readonly Driver m_driver;

		public UploaderHost(params string[] args)
		{
			AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
			m_domain = AppDomain.CreateDomain("uploader", null, setup);
			m_driver = (Driver)m_domain.CreateInstanceAndUnwrap(typeof(Driver).Assembly.FullName, typeof(Driver).FullName);
			m_driver.Start(ExePath, args);
		}

		public Driver App { get { return m_driver; } }

		/// <summary>Waits for Main to return.</summary>
		public bool WaitExit(int ms = 20000)
		{
			return m_driver.Join(ms);
		}

		public void Dispose()
		{
			m_driver.CloseAll();
			m_driver.Join(10000);
			try
			{
				AppDomain.Unload(m_domain);
			}
			catch
			{
			}
		}
	}

	/// <summary>Lives in the uploader's AppDomain; works on its forms on their UI thread.</summary>
	public class Driver : MarshalByRefObject
	{
		private const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private Thread m_thread;

		public string Error { get; private set; }

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void Start(string exe, string[] args)
		{
			m_thread = new Thread(() =>
			{
				try
				{
					AppDomain.CurrentDomain.ExecuteAssembly(exe, args);
				}
				catch (Exception e)
				{
					Error = e.ToString();
				}
			});
			m_thread.SetApartmentState(ApartmentState.STA);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		public bool Join(int ms)
		{
			return m_thread.Join(ms);
		}

		/// <summary>Waits until a visible form of the type is open.</summary>
		public bool WaitForm(string type, int ms = 20000)
		{
			for (int waited = 0; waited < ms; waited += 100)
			{
				if (Find(type) != null)
				{
					return true;
				}
				Thread.Sleep(100);
			}
			return false;
		}

		/// <summary>Waits until no visible form of the type is open.</summary>
		public bool WaitClosed(string type, int ms = 20000)
		{
			for (int waited = 0; waited < ms; waited += 100)
			{
				if (Find(type) == null)
				{
					return true;
				}
				Thread.Sleep(100);
			}
			return false;
		}

		/// <summary>Reads a member path on the form, e.g. "m_uploadData.DataAry[0].Title".</summary>
		public string Get(string type, string path)
		{
			Form form = Find(type);
			return (string)form.Invoke((Func<string>)(() =>
			{
				object value = Resolve(form, path);
				return value == null ? null : value.ToString();
			}));
		}

		/// <summary>Sets a property at the end of a member path, as typing or ticking would.</summary>
		public void Set(string type, string path, object value)
		{
			Form form = Find(type);
			form.Invoke((Action)(() =>
			{
				int dot = path.LastIndexOf('.');
				object owner = dot < 0 ? form : Resolve(form, path.Substring(0, dot));
				PropertyInfo p = owner.GetType().GetProperty(path.Substring(dot + 1));
				p.SetValue(owner, Convert(form, value, p.PropertyType), null);
			}));
		}

		/// <summary>Calls a method of the form on its UI thread and returns the result (an error's ErrorID).</summary>
		public string Call(string type, string method, params object[] args)
		{
			Form form = Find(type);
			return (string)form.Invoke((Func<string>)(() =>
			{
				MethodInfo m = form.GetType().GetMethod(method, ALL);
				ParameterInfo[] ps = m.GetParameters();
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					values[i] = Convert(form, args[i], ps[i].ParameterType);
				}
				object result = m.Invoke(form, values);
				PropertyInfo id = result == null ? null : result.GetType().GetProperty("ErrorID");
				return result == null ? null : (id != null ? id.GetValue(result, null) : result).ToString();
			}));
		}

		/// <summary>Clicks a button without waiting for what it opens.</summary>
		public void Click(string type, string buttonPath)
		{
			Form form = Find(type);
			form.BeginInvoke((Action)(() => ((Button)Resolve(form, buttonPath)).PerformClick()));
		}

		/// <summary>Calls an event handler of the form without waiting for what it opens.</summary>
		public void Post(string type, string method)
		{
			Form form = Find(type);
			form.BeginInvoke((Action)(() => form.GetType().GetMethod(method, ALL).Invoke(form, new object[] { form, EventArgs.Empty })));
		}

		public void CloseAll()
		{
			for (int i = 0; i < 20; i++)
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				if (form == null)
				{
					return;
				}
				try
				{
					form.Invoke((Action)(() => form.Close()));
				}
				catch
				{
				}
				Thread.Sleep(200);
			}
		}

		public string Forms()
		{
			return string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Visible + ":" + f.IsDisposed));
		}

		private static Form Find(string type)
		{
			try
			{
				return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == type && f.Visible);
			}
			catch (InvalidOperationException)
			{
				return null;
			}
		}

		private static object Convert(Form form, object arg, Type type)
		{
			string text = arg as string;
			if (text != null && text.StartsWith("@"))
			{
				return Resolve(form, text.Substring(1));
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, (string)arg);
			}
			if (type == typeof(List<string>))
			{
				return new List<string>((string[])arg);
			}
			return arg;
		}

		private static object Resolve(object obj, string path)
		{
			foreach (string part in path.Split('.'))
			{
				string name = part;
				int index = -1;
				if (part.EndsWith("]"))
				{
					name = part.Substring(0, part.IndexOf('['));
					index = int.Parse(part.Substring(part.IndexOf('[') + 1).TrimEnd(']'));
				}
				Type t = obj.GetType();
				FieldInfo f = null;
				PropertyInfo p = null;
				for (Type s = t; s != null && f == null && p == null; s = s.BaseType)
				{
					f = s.GetField(name, ALL | BindingFlags.DeclaredOnly);
					p = f == null ? s.GetProperty(name, ALL | BindingFlags.DeclaredOnly) : null;
				}
				obj = f != null ? f.GetValue(obj) : p.GetValue(obj, null);
				if (index >= 0)
				{
					obj = ((IList)obj)[index];
				}
			}
			return obj;
		}
	}
}
