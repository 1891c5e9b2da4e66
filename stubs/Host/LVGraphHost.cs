// Plain stand-in for the host program that starts and feeds the graph instrument: it starts
// LVGraph.exe from its own folder, connects to the graph's factory over .NET Remoting (TCP),
// sends it the variables, units and data of a CSV file, prints the graph's events and passes on
// commands read from stdin.
//
// Usage: LVGraphHost <data.csv> [port]   (port defaults to 9100)
// Commands, one per line on stdin: lang <code>, show, activate, close, ask, quit.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using RaltaLia;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Hosting
{
	/// <summary>
	/// Receives the graph's events. The graph raises them synchronously (Loaded from its UI
	/// thread), so each handler only prints the event and queues the work to the host's own
	/// thread: a call back into the graph from here would deadlock.
	/// </summary>
	public class LVGraphHostEventSink : MarshalByRefObject
	{
		private LVGraphHost mHost;

		public LVGraphHostEventSink(LVGraphHost host)
		{
			mHost = host;
		}

		public void OnLoaded(LVInstrumentEventArgs e)
		{
			Console.WriteLine("event: Loaded");
			mHost.Post(mHost.SendData);
		}

		public void OnClosing(LVInstrumentEventArgs e)
		{
			Console.WriteLine("event: Closing");
			mHost.SignalClosing();
		}

		public void OnAskingData(LVInstrumentEventArgs e)
		{
			Console.WriteLine("event: AskingData");
			mHost.Post(mHost.SendData);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	public class LVGraphHost
	{
		private const int DefaultPort = 9100;
		private const int ConnectTimeoutMs = 30000;
		private const int RetryDelayMs = 50;
		// After Closing, time left to the graph to finish.
		private const int ClosingGraceMs = 5000;

		private string mCsvPath;
		private int mPort;
		private Process mGraph;
		private LVGraphHostEventSink mSink;
		private IInstrument mInstrument;
		private IWindowsFormProxy mFormProxy;
		private IGraphProxy mGraphProxy;
		private BlockingCollection<Action> mWork = new BlockingCollection<Action>();
		private ManualResetEvent mClosing = new ManualResetEvent(false);
		private ManualResetEvent mQuit = new ManualResetEvent(false);
		private ManualResetEvent mGraphExited = new ManualResetEvent(false);

		public static int Main(string[] args)
		{
			int port = DefaultPort;
			if (args.Length < 1 || args.Length > 2
				|| (args.Length == 2 && (!int.TryParse(args[1], out port) || port < 1 || port > 65535)))
			{
				Console.Error.WriteLine("usage: LVGraphHost <data.csv> [port]   (port defaults to " + DefaultPort + ")");
				return 2;
			}
			if (!File.Exists(args[0]))
			{
				Console.Error.WriteLine("error: no such file: " + args[0]);
				return 2;
			}
			return new LVGraphHost(Path.GetFullPath(args[0]), port).Run();
		}

		public LVGraphHost(string csvPath, int port)
		{
			mCsvPath = csvPath;
			mPort = port;
		}

		/// <summary>
		/// Queues work to the host's own thread.
		/// </summary>
		public void Post(Action work)
		{
			mWork.Add(work);
		}

		public void SignalClosing()
		{
			mClosing.Set();
		}

		private int Run()
		{
			int callbackPort;
			try
			{
				callbackPort = RegisterChannel();
				StartGraph("tcp://localhost:" + callbackPort + "/LVGraphHost.rem");
			}
			catch (Exception ex)
			{
				PrintError("start", ex);
				return 1;
			}

			if (!Connect())
			{
				return 1;
			}

			Thread worker = new Thread(WorkLoop);
			worker.IsBackground = true;
			worker.Name = "LVGraphHost work";
			worker.Start();

			Thread reader = new Thread(ReadCommands);
			reader.IsBackground = true;
			reader.Name = "LVGraphHost stdin";
			reader.Start();

			int signaled = WaitHandle.WaitAny(new WaitHandle[] { mClosing, mQuit, mGraphExited });
			if (signaled == 0)
			{
				// Leave the graph the time to finish its closing.
				mGraph.WaitForExit(ClosingGraceMs);
				if (mGraph.HasExited)
				{
					Console.WriteLine("graph exited (code " + mGraph.ExitCode + ")");
				}
				Console.WriteLine("host exiting");
				Environment.Exit(0);
			}
			else if (signaled == 1)
			{
				Console.WriteLine("host exiting");
				Environment.Exit(0);
			}
			Console.WriteLine("graph exited (code " + mGraph.ExitCode + ") without raising Closing");
			Environment.Exit(1);
			return 1;
		}

		/// <summary>
		/// Registers the host's own channel, on a free port, through which the graph calls back
		/// the host's event handlers. Returns that port.
		/// </summary>
		private int RegisterChannel()
		{
			Hashtable props = new Hashtable();
			props["name"] = "LVGraphHost.Channel";
			props["port"] = 0;
			props["machineName"] = "localhost";
			props["rejectRemoteRequests"] = true;
			BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
			serverFormatter.TypeFilterLevel = TypeFilterLevel.Full;
			TcpChannel channel = new TcpChannel(props, new BinaryClientFormatterSinkProvider(), serverFormatter);
			ChannelServices.RegisterChannel(channel, false);

			ChannelDataStore data = (ChannelDataStore)channel.ChannelData;
			int port = new Uri(data.ChannelUris[0]).Port;
			Console.WriteLine("host channel: " + data.ChannelUris[0]);
			return port;
		}

		private void StartGraph(string hostFactoryUri)
		{
			string graphExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LVGraph.exe");
			string graphArgs = Quote(hostFactoryUri) + " 0 " + mPort;
			ProcessStartInfo info;
			if (Type.GetType("Mono.Runtime") != null)
			{
				info = new ProcessStartInfo("mono", Quote(graphExe) + " " + graphArgs);
			}
			else
			{
				info = new ProcessStartInfo(graphExe, graphArgs);
			}
			info.UseShellExecute = false;

			mGraph = new Process();
			mGraph.StartInfo = info;
			mGraph.EnableRaisingEvents = true;
			mGraph.Exited += delegate { mGraphExited.Set(); };
			mGraph.Start();
			Console.WriteLine("graph started (pid " + mGraph.Id + "): " + info.FileName + " " + info.Arguments);
		}

		/// <summary>
		/// Waits for the graph's factory, then takes the instrument, subscribes to its events and
		/// takes the form proxy.
		/// </summary>
		private bool Connect()
		{
			string factoryUri = "tcp://localhost:" + mPort + "/LVGraphFactory.rem";
			IFactory factory = (IFactory)Activator.GetObject(typeof(IFactory), factoryUri);
			Stopwatch clock = Stopwatch.StartNew();

			mInstrument = (IInstrument)WaitForInstance(factory, typeof(IInstrument), clock);
			if (mInstrument == null)
			{
				return false;
			}
			Console.WriteLine("connected: " + factoryUri);

			mSink = new LVGraphHostEventSink(this);
			try
			{
				mInstrument.Loaded += new InstrumentLoadedHandler(mSink.OnLoaded);
				mInstrument.Closing += new InstrumentClosingHandler(mSink.OnClosing);
				mInstrument.AskingData += new InstrumentAskingHandler(mSink.OnAskingData);
			}
			catch (Exception ex)
			{
				PrintError("subscribe", ex);
			}

			mFormProxy = (IWindowsFormProxy)WaitForInstance(factory, typeof(IWindowsFormProxy), clock);
			if (mFormProxy == null)
			{
				return false;
			}
			mGraphProxy = (IGraphProxy)mFormProxy;
			return true;
		}

		/// <summary>
		/// Asks the factory for an instance every RetryDelayMs until it answers one.
		/// </summary>
		private object WaitForInstance(IFactory factory, Type interfaceType, Stopwatch clock)
		{
			Exception lastError = null;
			while (true)
			{
				try
				{
					object instance = factory.CreateInstance(interfaceType, null);
					if (instance != null)
					{
						return instance;
					}
				}
				catch (Exception ex)
				{
					lastError = ex;
				}
				if (mGraph.HasExited)
				{
					Console.WriteLine("error: graph exited (code " + mGraph.ExitCode + ") before answering " + interfaceType.Name);
					return null;
				}
				if (clock.ElapsedMilliseconds > ConnectTimeoutMs)
				{
					Console.WriteLine("error: no " + interfaceType.Name + " from the graph after "
						+ ConnectTimeoutMs / 1000 + " s" + (lastError != null ? ": " + Describe(lastError) : ""));
					return null;
				}
				Thread.Sleep(RetryDelayMs);
			}
		}

		private void WorkLoop()
		{
			foreach (Action work in mWork.GetConsumingEnumerable())
			{
				try
				{
					work();
				}
				catch (Exception ex)
				{
					PrintError("work", ex);
				}
			}
		}

		private void ReadCommands()
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				string command = line.Trim();
				if (command == "quit")
				{
					mQuit.Set();
					return;
				}
				if (command.Length > 0)
				{
					Post(delegate { RunCommand(command); });
				}
			}
		}

		private void RunCommand(string command)
		{
			string[] words = command.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (words[0])
				{
					case "lang":
						if (words.Length != 2)
						{
							Console.WriteLine("error: usage: lang <code>");
							return;
						}
						mFormProxy.SetLanguage(words[1]);
						break;
					case "show":
						mFormProxy.Show();
						break;
					case "activate":
						mFormProxy.Activate();
						break;
					case "close":
						mFormProxy.Close();
						break;
					case "ask":
						mInstrument.AskData();
						break;
					default:
						Console.WriteLine("error: unknown command: " + command + " (lang <code>, show, activate, close, ask, quit)");
						return;
				}
				Console.WriteLine("ok: " + command);
			}
			catch (Exception ex)
			{
				PrintError(command, ex);
			}
		}

		/// <summary>
		/// Sends the CSV's variable names, units and columns to the graph.
		/// </summary>
		public void SendData()
		{
			ArrayList names;
			ArrayList units;
			ArrayList columns;
			int rows;
			try
			{
				rows = ReadCsv(mCsvPath, out names, out units, out columns);
			}
			catch (Exception ex)
			{
				PrintError("read " + mCsvPath, ex);
				return;
			}

			try
			{
				mGraphProxy.AddGraphSetting(names, units);
			}
			catch (Exception ex)
			{
				PrintError("AddGraphSetting", ex);
				return;
			}
			try
			{
				mGraphProxy.AddGraphData(columns);
			}
			catch (Exception ex)
			{
				PrintError("AddGraphData", ex);
				return;
			}
			Console.WriteLine("sent: " + names.Count + " variables, " + columns.Count + " columns, " + rows + " rows");
		}

		/// <summary>
		/// Reads a comma separated file: the variable names, the units, then the rows. Each column
		/// is an ArrayList of its cells, as strings exactly as read; a short row adds nothing to
		/// the columns it lacks. Blank lines are skipped. Returns the number of data rows.
		/// </summary>
		private static int ReadCsv(string path, out ArrayList names, out ArrayList units, out ArrayList columns)
		{
			names = new ArrayList();
			units = new ArrayList();
			columns = new ArrayList();
			int lineIndex = 0;
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Length == 0)
				{
					continue;
				}
				string[] cells = line.Split(',');
				if (lineIndex == 0)
				{
					names.AddRange(cells);
					while (columns.Count < names.Count)
					{
						columns.Add(new ArrayList());
					}
				}
				else if (lineIndex == 1)
				{
					units.AddRange(cells);
				}
				else
				{
					while (columns.Count < cells.Length)
					{
						columns.Add(new ArrayList());
					}
					for (int i = 0; i < cells.Length; i++)
					{
						((ArrayList)columns[i]).Add(cells[i]);
					}
				}
				lineIndex++;
			}
			return Math.Max(0, lineIndex - 2);
		}

		private static void PrintError(string what, Exception ex)
		{
			Console.WriteLine("error: " + what + ": " + Describe(ex));
		}

		private static string Describe(Exception ex)
		{
			return ex.GetType().FullName + ": " + ex.Message;
		}

		private static string Quote(string argument)
		{
			return "\"" + argument + "\"";
		}
	}
}
