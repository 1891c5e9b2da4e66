/*
 * Abstract base for graph modules that persists its settings and hosts one form. The constructor
 * keeps the parent window handle and loads the settings under the "LVGraph" key, and Dispose saves
 * them back under the same key. Initialize must run before SettingsPanel is read, because it
 * creates the form that passes that handle on. The LVModule hooks are overridden with empty
 * bodies.
 */
using System;
using System.Windows.Forms;
using RaltaLia;
using System.Runtime.Remoting;

namespace RaltaLia.Instruments.LVGraph
{
	public abstract class LVGraphModule : LVModule, IInitializable
	{
		#region Private Members
		protected LVGraphModuleForm moduleForm;
		protected IntPtr mParentWindow;
		#endregion

		#region Public Members
		#region Public Constructors
		public LVGraphModule(IntPtr hParent, LVGraphSettings settings)
		{
			mParentWindow = hParent;
			mSettings = settings;
			mSettings.Load(new LVXmlSettingsPersistor("LVGraph"));
		}
		#endregion

		#region Public Methods
		public override void Dispose()
		{
			mSettings.Save(new LVXmlSettingsPersistor("LVGraph"));

			base.Dispose();
		}

		public virtual int Initialize()
		{
			// The assignment inside the call both stores the form for SettingsPanel and adds it to
			// Controls.
			Controls.Add(moduleForm = new LVGraphModuleForm(mParentWindow));
			return 0;
		}
		/// <summary>
		/// This method should be override by the derived classes
		/// </summary>
		public virtual void OnSettingsChanged(Object sender, EventArgs args)
		{
		}
		#endregion

		#region Public Properties
		public LVGraphSettingsPanel SettingsPanel
		{
			get
			{
				// moduleForm is assigned only in Initialize, so reading this earlier throws a
				// NullReferenceException.
				return moduleForm.GraphSettingsPanel;
			}
		}
		#endregion
		#endregion

		#region LVModule Overrides

		public override void StartInstrument(Type instrument)
		{
		}

		protected override void InitializeAcq()
		{
		}

		protected override void OnInstrumentClosing(LVInstrumentEventArgs e)
		{
		}

		protected override void OnInstrumentLoaded(LVInstrumentEventArgs e)
		{
		}

		protected override void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri)
		{
		}
		#endregion
	}
}
