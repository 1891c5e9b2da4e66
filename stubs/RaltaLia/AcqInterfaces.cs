// Stand-in for the interfaces that the maker's framework shares between a host program and its
// instruments (assembly RaltaLia): only the members that the graph instrument and the host
// stand-in call.
using System;
using System.Collections;
using System.Windows.Forms;

namespace RaltaLia
{
	[Serializable]
	public class LVInstrumentEventArgs : EventArgs
	{
		public LVInstrumentEventArgs(object instrument)
		{
		}
	}

	public delegate void InstrumentClosingHandler(LVInstrumentEventArgs e);
	public delegate void InstrumentLoadedHandler(LVInstrumentEventArgs e);
	public delegate void InstrumentAskingHandler(LVInstrumentEventArgs e);

	public interface IWindowsFormProxy
	{
		Form Owner { set; }
		void Close();
		object GetRealObject();
		void SetLanguage(string language);
		void ResetSettings();
		void Show();
		void Activate();
	}

	public interface IGraphProxy
	{
		void AddGraphSetting(ArrayList variables, ArrayList units);
		void AddGraphData(ArrayList data);
	}
}

namespace RaltaLia.AcqInterfaces
{
	public interface IFactory
	{
		object CreateInstance(Type interfaceType, object[] args);
		object GetInstanceOf(Type type);
		object CreateMultiInstance(Type type, int index, object[] args);
		object GetMultiInstanceOf(Type type, int index);
		int GetNbInstance(Type type);
	}

	public interface IInstrument
	{
		event InstrumentClosingHandler Closing;
		event InstrumentLoadedHandler Loaded;
		event InstrumentAskingHandler AskingData;
		void AskData();
	}
}
