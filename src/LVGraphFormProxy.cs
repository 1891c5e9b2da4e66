/*
 * Lets remote clients control the instrument's main window: show, activate, close, set its owner,
 * change the language, and feed graph settings and data. Calls that arrive on remoting threads are
 * passed to the form's UI thread by calling the same method again through Invoke, where the real
 * work runs. Once the form starts closing, language changes are ignored.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RaltaLia.Localization;

namespace RaltaLia.Instruments.LVGraph
{
	public class LVGraphFormProxy: MarshalByRefObject, IWindowsFormProxy, IGraphProxy
	{
		private const int HWND_NOTOPMOST = -2;
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_SHOWWINDOW = 0x0040;

		/// <summary>
		/// Set by the form's Closing event and never cleared; SetLanguage checks it before touching
		/// settings.
		/// </summary>
		private bool mInstrumentIsClosing;
		private Form mInstrumentMainForm;
		
		public LVGraphFormProxy(Form f)
		{
            mInstrumentMainForm = f;
			f.Closing += new System.ComponentModel.CancelEventHandler(f_Closing);
			mInstrumentIsClosing = false;
		}

        public Form Owner
		{
			set {mInstrumentMainForm.Owner = value;}
		}

		public void Close()
		{
			((LVGraphModuleForm)mInstrumentMainForm).releaseParent();
            // The wrapped form must be an LVGraphModuleForm, because releaseParent is called on it
            // just before this.
            mInstrumentMainForm.Close();
		}
		public object GetRealObject()
		{
            return mInstrumentMainForm;
		}

		public delegate void SetLanguageGoodThread(string language);
		public void SetLanguage(string language)
		{
            if (mInstrumentMainForm.InvokeRequired)
			{
                // Invoke blocks until the UI thread has run SetLanguage, where InvokeRequired is
                // false and the else branch applies the language.
                mInstrumentMainForm.Invoke(new SetLanguageGoodThread(SetLanguage),
					new Object[]{language});
			}
			else
			{
				if (!mInstrumentIsClosing)
				{
                    LVLanguage.SetLanguage(language);
                    LVGraph.GetApp().Settings[(int)LVGraphAppSettings.Setting.Language].Value = language;
				}
			}
		}
		
		public void ResetSettings()
		{
		}

		public void Show()
		{
			mInstrumentMainForm.Show();
		}

		public void Activate()
		{
			mInstrumentMainForm.Activate();
		}

        public delegate void AddGraphSettingThreadSafe(ArrayList variables,
            ArrayList units);
        public void AddGraphSetting(ArrayList variables, ArrayList units)
        {
            // Same pattern as SetLanguage: move to the UI thread, then hand the lists to the
            // module form, which must be an LVGraphModuleForm.
            if (mInstrumentMainForm.InvokeRequired)
            {
                mInstrumentMainForm.Invoke(new AddGraphSettingThreadSafe(AddGraphSetting),
                    new Object[]{variables, units});
            }
            else
            {
                ((LVGraphModuleForm)mInstrumentMainForm).AddGraphSetting(variables, units);
            }
        }


        public delegate void AddGraphDataThreadSafe(ArrayList data);
        public void AddGraphData(ArrayList data)
        {
            if (mInstrumentMainForm.InvokeRequired)
            {
                mInstrumentMainForm.Invoke(new AddGraphDataThreadSafe(AddGraphData), new Object[] { data });
            }
            else
            {
                ((LVGraphModuleForm)mInstrumentMainForm).AddGraphData(data);
            }
        }


        public override Object InitializeLifetimeService()
        {
            // An infinite lease keeps each proxy alive for remote clients until the process ends.
            return null;
        }

		
		#region Events
		private void f_Closing(object sender, CancelEventArgs e)
		{
			mInstrumentIsClosing = true;
		}

        internal void KeepInstrumentOnTop(object sender, EventArgs e)
        {
            // SWP_NOSIZE and SWP_NOMOVE make Windows ignore the position and size passed in, so
            // the window only leaves the topmost band and is shown.
            RaltaLia.Win32.SetWindowPos((uint)mInstrumentMainForm.Handle, HWND_NOTOPMOST,
                mInstrumentMainForm.Location.X, mInstrumentMainForm.Location.Y, mInstrumentMainForm.Width, mInstrumentMainForm.Height, SWP_NOSIZE | SWP_NOMOVE | SWP_SHOWWINDOW);
        }
		#endregion Events


	}
}
