/*
 * Starts the graph process: reads three command-line arguments, builds and initializes the module,
 * then hands it to LVGraph and runs that.
 */
using System;

namespace RaltaLia.Instruments.LVGraph
{
	/// <summary>
	/// Starts the graph: LVGraph.exe hostFactoryUri hostWindowHandle port.
	/// </summary>
	public class LVGraphStart : LVGraphModule
	{
		public LVGraphStart(IntPtr hParent, LVGraphSettings settings, int port) : base(hParent, settings)
		{
			ClientPort = port;
		}

		[STAThread]
		public static void Main(string[] args)
		{
			// A missing argument or a non-numeric handle or port throws here, before anything is
			// started.
			LVGraphModule module = new LVGraphStart(new IntPtr(long.Parse(args[1])), new LVGraphSettings(), int.Parse(args[2]));
			module.Initialize();
			new LVGraph(module, args[0], args[1]).run();
		}
	}
}
