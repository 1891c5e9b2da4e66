/*
 * Hosts the graph instrument as a process that other programs drive over .NET Remoting. The
 * constructor gets a proxy to the caller's factory from its URI, opens a local TCP channel on the
 * module's client port, publishes LVGraphFactory there, and hooks the module form's Load and
 * Closed events. Once run starts the message loop, Load waits briefly for Loaded listeners and
 * then raises Loaded. Closing the form raises Closing and disposes the instrument. The static
 * graphType lets GetApp find the running instance from any thread.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using RaltaLia;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LVGraph
{
	public class LVGraph: LVInstrument, IInstrument, IDisposable
	{

        protected LVGraphModule module;

        /// <summary>
        /// Set by the constructor and read by GetApp, so GetApp can find the instance only after an
        /// LVGraph has been built.
        /// </summary>
        protected static Type graphType;

        protected LVGraphAppSettings appSettings;

		public LVGraph(LVGraphModule graphModule, string uri, string ahMainWnd): base((IFactory)Activator.GetObject(typeof(IFactory), uri), ahMainWnd)
		{
            // Registers a named channel and a singleton service for the whole process; registering
            // the same channel name a second time makes RegisterChannel throw, so only one LVGraph
            // can be built per process.
            InitRemoteService(typeof(LVGraph), typeof(LVGraphFactory), graphModule.ClientPort);

            mMainForm = graphModule.ModuleForm;
            module = graphModule;
            graphType = GetType();
            mSettings = new LVGraphAppSettings();
            this.mMainForm.Closed += new EventHandler(this.OnMainFormClosing);
            this.mMainForm.Load += new EventHandler(this.OnMainFormLoading);
		}

		public override void Dispose()
		{
            if (Closing != null)
            {
                Closing(new LVInstrumentEventArgs(this));
            }
			// Delegate equality compares target and method, so these newly built delegates remove
			// the handlers added in the constructor.
			this.mMainForm.Closed -= new EventHandler(this.OnMainFormClosing);
            this.mMainForm.Load -= new EventHandler(this.OnMainFormLoading);
            module.Dispose();

            base.Dispose();
		}

        public static LVGraph GetApp()
        {
            return (LVGraph)LVApp.GetApp(graphType);
        }

        public IFactory AcqFactory
        {
            get { return (IFactory)this.mAcqFactory; }
        }


        public LVGraphModule Module
        {
            get { return this.module; }
        }


        public event InstrumentClosingHandler Closing;
        public event InstrumentLoadedHandler Loaded;
        public event InstrumentAskingHandler AskingData;


        public void OnSettingsChanged(object sender, EventArgs e)
        {
        }

        public void run()
        {
            // Blocks, pumping the form's messages, until the main form closes.
            Application.Run(mMainForm);
        }
        
        public void AskData()
        {
            if (AskingData != null)
            {
                AskingData(new LVInstrumentEventArgs(this));
            }
        }

        private static void InitRemoteService(Type instrumentType, Type instrumentFactoryType, int portNumber)
        {
            String channelName = instrumentType.FullName + ".Channel";

            // Code imitatif du fichier de configuration
            Hashtable tcpChannelProps = new Hashtable();
            tcpChannelProps["name"] = channelName;
            tcpChannelProps["port"] = portNumber;
            // Only clients on this machine are served, and the objects handed out name it so.
            tcpChannelProps["rejectRemoteRequests"] = true;
            tcpChannelProps["machineName"] = "localhost";
            // BinaryServerFormatterSinkProvider pour passer par dessus le max autorisé de recherche d'objet .NET serializable
            BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
            // Full lets the server deserialize any serializable type and accept object references
            // that clients pass, such as callbacks.
            serverFormatter.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
            IChannel channel = new TcpChannel(tcpChannelProps,
                        new BinaryClientFormatterSinkProvider(),
                        serverFormatter);
            ChannelServices.RegisterChannel(channel, false);

            // Singleton mode sends every client call to one shared factory, published under the
            // URI LVGraphFactory.rem.
            RemotingConfiguration.RegisterWellKnownServiceType(instrumentFactoryType,
                                instrumentFactoryType.Name + ".rem", WellKnownObjectMode.Singleton);
        }

        private void OnMainFormLoading(object sender, EventArgs e)
		{
            // On laisse 1 seconde à l'instrument pour déclarer des écouteurs
            // à l'événement Loaded.
            for (int tries = 0; Loaded == null && tries< 10; tries++)
            {
                // Keeps the form responsive during the wait; if nobody subscribes within ten tries
                // of 100 ms, Loaded is not raised at all.
                Application.DoEvents();
                Thread.Sleep(100);
            }

            if (Loaded != null)
            {
                Loaded(new LVInstrumentEventArgs(this));
            }
		}

        private void OnMainFormClosing(object sender, EventArgs e)
		{
            if (Closing != null)
            {
                Closing(new LVInstrumentEventArgs(this));
            }
            // The listeners have been told once: Dispose, which tells them too, finds none left.
            Closing = null;
            this.Dispose();
        }
    }
}
