using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace RaltaLia.Instruments.LVGraph.Tests
{
	/// <summary>
	/// The graph, started once for all tests as its Main starts it, on a UI thread of its own.
	/// </summary>
	public static class GraphApp
	{
		public const int Port = 9141;
		public static int LoadedCount;
		private static LVGraph mApp;

		public static LVGraph App
		{
			get
			{
				lock (typeof(GraphApp))
				{
					if (mApp == null)
					{
						Thread ui = new Thread(() => LVGraphStart.Main(new[] { "tcp://localhost:9149/Host.rem", "0", Port.ToString() }));
						ui.SetApartmentState(ApartmentState.STA);
						ui.IsBackground = true;
						ui.Start();
						while (LVGraph.GetApp() == null)
						{
							Thread.Sleep(5);
						}
						LVGraph.GetApp().Loaded += e => LoadedCount++;
						for (int i = 0; i < 1000 && LoadedCount == 0; i++)
						{
							Thread.Sleep(10);
						}
						mApp = LVGraph.GetApp();
					}
					return mApp;
				}
			}
		}

		public static LVGraphModuleForm Form
		{
			get { return (LVGraphModuleForm)App.MainForm; }
		}

		public static LVGraphSettings Settings
		{
			get { return (LVGraphSettings)App.Module.Settings; }
		}

		public static void Run(Action action)
		{
			Form.Invoke(action);
		}

		public static T Run<T>(Func<T> function)
		{
			return (T)Form.Invoke(function);
		}

		/// <summary>
		/// Sets a setting on the UI thread, as the grid does.
		/// </summary>
		public static void Set(LVGraphSettings.Setting setting, object value)
		{
			Run(() => { Settings[setting].Value = value; });
		}

		/// <summary>
		/// Sends names, units and columns as the host does, through the form proxy.
		/// </summary>
		public static void Feed(string[] names, string[] units, params string[][] columns)
		{
			LVGraphFormProxy proxy = new LVGraphFormProxy(Form);
			ArrayList data = new ArrayList();
			foreach (string[] column in columns)
			{
				data.Add(new ArrayList(column));
			}
			proxy.AddGraphSetting(new ArrayList(names), new ArrayList(units));
			proxy.AddGraphData(data);
		}

		public static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		public static MenuItem Menu(string text)
		{
			return Find(Form.Menu.MenuItems, text);
		}

		private static MenuItem Find(Menu.MenuItemCollection items, string text)
		{
			foreach (MenuItem item in items)
			{
				MenuItem found = item.Text == text ? item : Find(item.MenuItems, text);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
