/*
 * Checks the graph's remoting surface: the factory published on a TCP port, the AskingData event,
 * and a separately started graph process that reports Loaded and Closing to a sink in this
 * process. Factory only builds a client proxy for a port, and no connection is made until the
 * first call. The in-process checks use the graph that GraphApp started on GraphApp.Port, and the
 * process test starts its own graph on port 9151.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using RaltaLia.AcqInterfaces;
using RaltaLia.Windows.GuiComponents;
using Xunit;

namespace RaltaLia.Instruments.LVGraph.Tests
{
	public class RemotingTests
	{
		private static IFactory Factory(int port)
		{
			return (IFactory)Activator.GetObject(typeof(IFactory), "tcp://localhost:" + port + "/LVGraphFactory.rem");
		}

		[Fact]
		public void FactoryServesTheInstrumentAndTheFormProxyOverTcp()
		{
			LVGraph app = GraphApp.App;
			IFactory factory = Factory(GraphApp.Port);
			// Asking for IInstrument returns the running graph itself; any other interface makes
			// the factory throw, with the type's full name in the message.
			Assert.Same(app, factory.CreateInstance(typeof(IInstrument), null));
			Exception unknown = Assert.Throws<Exception>(() => factory.CreateInstance(typeof(IDisposable), null));
			Assert.Contains("System.IDisposable", unknown.Message);

			object proxy = factory.CreateInstance(typeof(IWindowsFormProxy), null);
			Assert.Same(app.MainForm, ((IWindowsFormProxy)proxy).GetRealObject());
			((IGraphProxy)proxy).AddGraphSetting(new ArrayList { "Depth", "Flow" }, new ArrayList { "m", "l/s" });
			((IGraphProxy)proxy).AddGraphData(new ArrayList { new ArrayList { "1", "2" }, new ArrayList { "3", "4" } });
			// Both lists keep their first entry and take the fed names after it.
			Assert.Equal(new[] { List1.listOfItems[0], "Depth", "Flow" }, List1.listOfItems);
			Assert.Equal("Flow", List2.listOfItems[2]);

			// The port serves this machine alone, not its address on the network.
			IPAddress outside = NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
				.Select(a => a.Address).First(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
			using (TcpClient client = new TcpClient())
			{
				// Connecting to the first non-loopback IPv4 address must fail, which shows the
				// channel listens on loopback only.
				Assert.Throws<SocketException>(() => client.Connect(outside, GraphApp.Port));
			}
		}

		[Fact]
		public void AskDataRaisesAskingData()
		{
			int asked = 0;
			InstrumentAskingHandler handler = e => asked++;
			GraphApp.App.AskingData += handler;
			GraphApp.App.AskData();
			GraphApp.App.AskingData -= handler;
			// AskData has raised the event exactly once by the time it returns.
			Assert.Equal(1, asked);
		}

		/// <summary>
		/// Derives from MarshalByRefObject so the remote graph calls back into this instance in the
		/// test process instead of into a copy.
		/// </summary>
		public class Sink : MarshalByRefObject
		{
			public int Loaded;
			public int Closing;

			public void OnLoaded(LVInstrumentEventArgs e)
			{
				Loaded++;
			}

			public void OnClosing(LVInstrumentEventArgs e)
			{
				Closing++;
			}
		}

		[Fact]
		public void AStartedGraphReportsLoadedAndClosingToItsHost()
		{
			Assert.NotNull(GraphApp.App);
			string folder = Path.GetDirectoryName(typeof(LVGraph).Assembly.Location);
			// Starts a second graph under mono, with the same argument shape as GraphApp but its
			// own factory port.
			Process graph = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "LVGraph.exe") + "\" tcp://localhost:9149/Host.rem 0 9151") { UseShellExecute = false });
			try
			{
				IFactory factory = Factory(9151);
				IInstrument instrument = null;
				// Calls fail until the new process has published its factory; the exception filter
				// retries up to 600 times at 50 ms (30 s) and then lets the exception escape.
				for (int i = 0; instrument == null; i++)
				{
					try
					{
						instrument = (IInstrument)factory.CreateInstance(typeof(IInstrument), null);
					}
					catch (Exception) when (i < 600)
					{
						Thread.Sleep(50);
					}
				}
				Sink sink = new Sink();
				instrument.Loaded += sink.OnLoaded;
				instrument.Closing += sink.OnClosing;
				for (int i = 0; i < 100 && sink.Loaded == 0; i++)
				{
					Thread.Sleep(50);
				}
				Assert.Equal(1, sink.Loaded);
				((IWindowsFormProxy)factory.CreateInstance(typeof(IWindowsFormProxy), null)).Close();
				Assert.True(graph.WaitForExit(20000));
				Assert.True(sink.Closing > 0);
			}
			finally
			{
				// Kills a graph left running so it does not keep holding its port.
				if (!graph.HasExited)
				{
					graph.Kill();
				}
			}
		}
	}
}
