// Stand-in for the application, instrument and module classes of the maker's framework
// (assembly RaltaLia), written from their callers: only the members that the graph instrument
// calls. Win32 does through Windows Forms what the original did through user32, which Mono lacks.
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia
{
	public interface IInitializable
	{
		int Initialize();
	}

	/// <summary>
	/// A running application; each type of application is kept for GetApp.
	/// </summary>
	public class LVApp : MarshalByRefObject
	{
		private static Hashtable mApps = new Hashtable();

		protected Form mMainForm;
		protected LVCommonSettings mSettings;
		protected IntPtr mhWndParent;

		public static LVApp GetApp(Type type)
		{
			return type == null ? null : (LVApp)mApps[type];
		}

		protected static void Register(LVApp app, bool running)
		{
			if (running)
			{
				mApps[app.GetType()] = app;
			}
			else if (mApps[app.GetType()] == app)
			{
				mApps.Remove(app.GetType());
			}
		}

		public Form MainForm
		{
			get { return mMainForm; }
		}

		public LVCommonSettings Settings
		{
			get { return mSettings; }
		}

		public IntPtr GetWndParent()
		{
			return mhWndParent;
		}

		public void OpenBrowser(string url)
		{
			ProcessStartInfo info = new ProcessStartInfo("xdg-open", "\"" + url + "\"");
			info.UseShellExecute = false;
			Process.Start(info);
		}

		public void OpenEmailClient(string to, string cc, string bcc, string subject, string body)
		{
			string query = "";
			string[] names = { "cc", "bcc", "subject", "body" };
			string[] values = { cc, bcc, subject, body };
			for (int i = 0; i < names.Length; i++)
			{
				if (!string.IsNullOrEmpty(values[i]))
				{
					query += (query.Length == 0 ? "?" : "&") + names[i] + "=" + Uri.EscapeDataString(values[i]);
				}
			}
			OpenBrowser("mailto:" + to + query);
		}
	}

	/// <summary>
	/// An instrument: an application that a host starts and drives through its factory.
	/// </summary>
	public class LVInstrument : LVApp, IDisposable
	{
		protected object mAcqFactory;

		public LVInstrument(IFactory acqFactory, string hMainWnd)
		{
			mAcqFactory = acqFactory;
			mhWndParent = new IntPtr(long.Parse(hMainWnd));
			Register(this, true);
		}

		public virtual void Dispose()
		{
			Register(this, false);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	/// <summary>
	/// A module: the settings and the form of an instrument.
	/// </summary>
	public abstract class LVModule
	{
		protected LVCommonSettings mSettings;
		private ArrayList mControls = new ArrayList();

		public LVCommonSettings Settings
		{
			get { return mSettings; }
		}

		public ArrayList Controls
		{
			get { return mControls; }
		}

		public Form ModuleForm
		{
			get
			{
				foreach (object control in mControls)
				{
					if (control is Form)
					{
						return (Form)control;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// TCP port on which the instrument serves its factory.
		/// </summary>
		public int ClientPort { get; set; }

		public virtual void Dispose()
		{
		}

		public abstract void StartInstrument(Type instrument);
		protected abstract void InitializeAcq();
		protected abstract void OnInstrumentClosing(LVInstrumentEventArgs e);
		protected abstract void OnInstrumentLoaded(LVInstrumentEventArgs e);
		protected abstract void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri);
	}

	/// <summary>
	/// The user32 calls of the instrument, done on the forms of this process; a handle that is not
	/// a form of this process is left alone.
	/// </summary>
	public static class Win32
	{
		public const int GWW_HWNDPARENT = -8;
		private const int HWND_TOPMOST = -1;
		private const int HWND_NOTOPMOST = -2;
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_SHOWWINDOW = 0x0040;

		public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			Form form = Control.FromHandle(hWnd) as Form;
			Form owner = Control.FromHandle(dwNewLong) as Form;
			if (form != null && nIndex == GWW_HWNDPARENT && (owner != null || dwNewLong == IntPtr.Zero))
			{
				form.Owner = owner;
			}
			return IntPtr.Zero;
		}

		public static bool SetWindowPos(uint hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags)
		{
			Form form = Control.FromHandle(new IntPtr(hWnd)) as Form;
			if (form == null)
			{
				return false;
			}
			if (hWndInsertAfter == HWND_TOPMOST || hWndInsertAfter == HWND_NOTOPMOST)
			{
				form.TopMost = hWndInsertAfter == HWND_TOPMOST;
			}
			if ((uFlags & SWP_NOMOVE) == 0)
			{
				form.Location = new System.Drawing.Point(x, y);
			}
			if ((uFlags & SWP_NOSIZE) == 0)
			{
				form.Size = new System.Drawing.Size(cx, cy);
			}
			if ((uFlags & SWP_SHOWWINDOW) != 0)
			{
				form.Show();
			}
			return true;
		}

		public static int SetActiveWindow(int hWnd)
		{
			Form form = Control.FromHandle(new IntPtr(hWnd)) as Form;
			if (form != null)
			{
				form.Activate();
			}
			return 0;
		}

		public static int SetFocus(int hWnd)
		{
			Control control = Control.FromHandle(new IntPtr(hWnd));
			if (control != null)
			{
				control.Focus();
			}
			return 0;
		}
	}
}
