using System;
using RaltaLia;

namespace RaltaLia.Instruments.LVGraph
{
    /// <summary>
	/// Description résumée de AppSettings.
	/// </summary>
	public class LVGraphAppSettings : LVCommonSettings
    {
        /// <summary>
        /// Enumeration des options de l'application configurables 
        /// par l'utilisateur.
        /// </summary>
        public enum Setting
        {
            Language,
            Version,
            FromYear,
            ToYear
        }
        /// <summary>
        /// Obtient l'option dont l'indice est passé en paramètre.
        /// </summary>
        public LVSetting this[LVGraphAppSettings.Setting s]
        {
            get { return base[(int)s]; }
        }

        public LVGraphAppSettings()
            : base()
        {
            mSettings.Add(new LVSetting("en", (int)Setting.Language, typeof(string), null));
            System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
			// Taken from the product version of the executing assembly's file.
			mSettings.Add(new LVSetting(info.ProductVersion, (int)Setting.Version, typeof(string)));
            mSettings.Add(new LVSetting(2008, (int)Setting.FromYear, typeof(int)));
            // Fixed when the settings are built; it does not advance while the program keeps
            // running.
            mSettings.Add(new LVSetting(DateTime.Now.Year, (int)Setting.ToYear, typeof(int)));
		}

		protected override void OnSettingsChanged(object sender, EventArgs args)
		{
		}

    }
}
