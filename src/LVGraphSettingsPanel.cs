using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using RaltaLia;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;
using RaltaLia.Instruments.LVGraph.Resources.Translation;

namespace RaltaLia.Instruments.LVGraph
{
    /// <summary>
    /// Settings panel for the "Graph" category. Settings 16–18 follow the auto/manual state of
    /// setting 15, settings 20–22 follow setting 19, and the graph type in setting 4 can force
    /// either of those to Auto.
    /// </summary>
    public class LVGraphSettingsPanel : LVSettingsPanel, ITranslatableContainer
    {

           // Nested Types
        private delegate void SetPropertyGridSelectedObjectDelegate(PropertyBag settingsBag);


        // Fields
        private IContainer components;
        private LVLanguagePropertyProvider languageProvider;

        // Methods
        public LVGraphSettingsPanel()
        {
            LVModule module = LVGraph.GetApp().Module;
            LVGraphSettings settings = (LVGraphSettings) module.Settings;
            this.InitializeComponent();
            this.propertyGrid.ToolbarVisible = false;
            // Hashtable.Add throws on a duplicate key. The key is this instance, so each panel
            // registers only once.
            LVLanguage.LanguagePropertyProviderHashtable.Add(this, this.languageProvider);
            base.SetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            // Only settings 15, 19 and 4 are watched, because they are the only ones that change
            // the read-only state of other rows.
            LVSetting setting = settings[15];
            setting.SettingChanged += new EventHandler(this.OnSettingsChanged);
            setting = settings[19];
            setting.SettingChanged += new EventHandler(this.OnSettingsChanged);
            setting = settings[4];
            setting.SettingChanged += new EventHandler(this.OnSettingsChanged);
        }

        public ResourceManager GetRessMgr()
        {
            return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Rebuilds the X, Y1, Y2 and Y3 choice lists from the recorded variable names, then shows
        /// the "Graph" section in the grid.
        /// </summary>
        public void SetVariableList(ArrayList var)
        {
            LVModule module = LVGraph.GetApp().Module;
            LVGraphGraphicPanel graphGraphicPanel = ((LVGraphModuleForm) module.ModuleForm).GraphGraphicPanel;
            LVGraphSettings settings = (LVGraphSettings)module.Settings;
            // Slot 0 is a localized placeholder, so each variable moves up one slot. With 3
            // variables the array has 4 entries, and var[0] lands at index 1.
            List1.listOfItems = new string[var.Count + 1];
            List1.listOfItems[0] = Strings.LKEY_153;
            int index = 0;
            while (index < var.Count)
            {
                List1.listOfItems[index + 1] = (string)var[index];
                index++;
            }
            // Each axis setting is removed and a new one is built over the new list. The new
            // setting is added back at the same id.
            settings.Remove((LVComboBoxSetting)settings[LVGraphSettings.Setting.XAxis]);
            LVComboBoxSetting setting = new LVComboBoxSetting(List1.listOfItems[0], 0, "LKEY_101", "LKEY_100", "LKEY_102", typeof(List1), List1.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            // The panel's saved index is restored only if it still fits the new list. Otherwise
            // the new setting keeps its default, which is the placeholder in slot 0.
            if (graphGraphicPanel.IndexX < List1.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexX);
            }
            // All three Y axes share List2, so one list serves Y1, Y2 and Y3.
            List2.listOfItems = new string[var.Count + 1];
            List2.listOfItems[0] = Strings.LKEY_152;
            for (index = 0; index < var.Count; index++)
            {
                List2.listOfItems[index + 1] = (string)var[index];
            }
            settings.Remove((LVComboBoxSetting)settings[1]);
            setting = new LVComboBoxSetting(List2.listOfItems[0], 1, "LKEY_103", "LKEY_100", "LKEY_104", typeof(List2), List2.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            if (graphGraphicPanel.IndexY1 < List2.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexY1);
            }
            settings.Remove((LVComboBoxSetting)settings[2]);
            setting = new LVComboBoxSetting(List2.listOfItems[0], 2, "LKEY_105", "LKEY_100", "LKEY_106", typeof(List2), List2.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            if (graphGraphicPanel.IndexY2 < List2.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexY2);
            }
            settings.Remove((LVComboBoxSetting)settings[3]);
            setting = new LVComboBoxSetting(List2.listOfItems[0], 3, "LKEY_107", "LKEY_100", "LKEY_108", typeof(List2), List2.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            if (graphGraphicPanel.IndexY3 < List2.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexY3);
            }
            PropertyBag settingsBag = new PropertyBag();
            base.ActivateSection(LVGraph.GetApp().Module.Settings, settingsBag, new LVSettingCategory("Graph"));
            // Read-only state is set from the current values here, because OnSettingsChanged runs
            // only when a watched setting changes.
            this.InitializeReadOnly(settingsBag);
            this.SetPropertyGridSelectedObject(settingsBag);
        }

        // Event handlers
        protected void OnSettingsChanged(object sender, EventArgs args)
        {
            LVModule module = LVGraph.GetApp().Module;
            LVGraphSettings settings = (LVGraphSettings) module.Settings;
            LVSetting setting = (LVSetting) sender;
            switch (setting.Id)
            {
                case 15:
                    // Auto locks settings 16–18 and Manual unlocks them.
                    if ((AutoManualEnum) settings[15].Value == AutoManualEnum.Auto)
                    {
                        LVSetting setting2 = settings[16];
                        base.SetSettingReadOnly(true, setting2.Name, setting2.Category);
                        setting2 = settings[17];
                        base.SetSettingReadOnly(true, setting2.Name, setting2.Category);
                        setting2 = settings[18];
                        base.SetSettingReadOnly(true, setting2.Name, setting2.Category);
                    }
                    else
                    {
                        LVSetting setting3 = settings[16];
                        base.SetSettingReadOnly(false, setting3.Name, setting3.Category);
                        setting3 = settings[17];
                        base.SetSettingReadOnly(false, setting3.Name, setting3.Category);
                        setting3 = settings[18];
                        base.SetSettingReadOnly(false, setting3.Name, setting3.Category);
                    }
                    break;

                case 19:
                    if ((AutoManualEnum) settings[19].Value == AutoManualEnum.Auto)
                    {
                        LVSetting setting4 = settings[20];
                        base.SetSettingReadOnly(true, setting4.Name, setting4.Category);
                        setting4 = settings[21];
                        base.SetSettingReadOnly(true, setting4.Name, setting4.Category);
                        setting4 = settings[22];
                        base.SetSettingReadOnly(true, setting4.Name, setting4.Category);
                    }
                    else
                    {
                        LVSetting setting5 = settings[20];
                        base.SetSettingReadOnly(false, setting5.Name, setting5.Category);
                        setting5 = settings[21];
                        base.SetSettingReadOnly(false, setting5.Name, setting5.Category);
                        setting5 = settings[22];
                        base.SetSettingReadOnly(false, setting5.Name, setting5.Category);
                    }
                    break;

                case 4:
                    // Every graph type except LinLin and LogLin forces setting 15 to Auto and locks
                    // it.
                    if ((((LVGraphSettings.GraphType) settings[4].Value) != LVGraphSettings.GraphType.LinLin) && (((LVGraphSettings.GraphType) settings[4].Value) != LVGraphSettings.GraphType.LogLin))
                    {
                        settings[15].Value = AutoManualEnum.Auto;
                        LVSetting setting6 = settings[15];
                        base.SetSettingReadOnly(true, setting6.Name, setting6.Category);
                    }
                    else
                    {
                        LVSetting setting7 = settings[15];
                        base.SetSettingReadOnly(false, setting7.Name, setting7.Category);
                    }
                    // Every graph type except LinLin and LinLog forces setting 19 to Auto and locks
                    // it. Only LinLin leaves both settings editable.
                    if ((((LVGraphSettings.GraphType) settings[4].Value) != LVGraphSettings.GraphType.LinLin) && (((LVGraphSettings.GraphType) settings[4].Value) != LVGraphSettings.GraphType.LinLog))
                    {
                        settings[19].Value = AutoManualEnum.Auto;
                        LVSetting setting8 = settings[19];
                        base.SetSettingReadOnly(true, setting8.Name, setting8.Category);
                    }
                    else
                    {
                        LVSetting setting9 = settings[19];
                        base.SetSettingReadOnly(false, setting9.Name, setting9.Category);
                    }
                    break;
            }
            // Runs for every sender, including ids with no case above, so the grid always shows
            // the latest read-only flags.
            base.RefreshGrid();
        }

        protected override PropertyBag InitializePropertyGrid()
        {
            // Returns null when the application or its module is not available yet.
            if ((LVGraph.GetApp() != null) && (LVGraph.GetApp().Module != null))
            {
                PropertyBag settingsBag = new PropertyBag();
                base.ActivateSection(LVGraph.GetApp().Module.Settings, settingsBag, new LVSettingCategory("Graph"));
                this.InitializeReadOnly(settingsBag);
                return settingsBag;
            }
            return null;
        }

        protected void InitializeReadOnly(PropertyBag bag)
        {
            LVGraphSettings settings = (LVGraphSettings) LVGraph.GetApp().Module.Settings;
            // stateActif is true when the setting is Auto. It is passed as-is for each dependent
            // setting.
            bool stateActif = (AutoManualEnum) settings[15].Value == AutoManualEnum.Auto;
            LVSetting.SetStateSetting(bag, stateActif, settings[16]);
            LVSetting.SetStateSetting(bag, stateActif,  settings[17]);
            LVSetting.SetStateSetting(bag, stateActif,  settings[18]);
            stateActif = (AutoManualEnum) settings[19].Value == AutoManualEnum.Auto;
            LVSetting.SetStateSetting(bag, stateActif, settings[20]);
            LVSetting.SetStateSetting(bag, stateActif, settings[21]);
            LVSetting.SetStateSetting(bag, stateActif, settings[22]);
        }

        private void SetPropertyGridSelectedObject(PropertyBag settingsBag)
        {
            // The grid belongs to the UI thread, so calls from other threads are posted with
            // BeginInvoke. BeginInvoke does not wait, so the caller may return before the grid is
            // updated.
            if (this.propertyGrid.InvokeRequired)
            {
                this.propertyGrid.BeginInvoke(new SetPropertyGridSelectedObjectDelegate(this.SetPropertyGridSelectedObject), new object[] { settingsBag });
            }
            else
            {
                this.propertyGrid.SelectedObject = settingsBag;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.languageProvider = new RaltaLia.Windows.Forms.LVLanguagePropertyProvider(this.components);
            this.SuspendLayout();
            this.propertyGrid.HelpVisible = false;

            this.mHelpProvider.HelpNamespace = "C:\\Program Files\\RaltaLia\\Helps\\DataTableNET0.chm";
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(200, 200);
            this.HelpFileName = "DataTableNET0.chm";
            this.mHelpProvider.SetHelpKeyword(this, "html/Settings Graph.htm");
            this.HelpKeyword = "html/Settings Graph.htm";
            this.HelpNamespace = "C:\\Program Files\\RaltaLia\\Helps\\DataTableNET0.chm";
            this.mHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.HelpNavigator = System.Windows.Forms.HelpNavigator.Topic;
            this.Name = "LVGraphSettingsPanel";
            this.mHelpProvider.SetShowHelp(this, true);
            this.ResumeLayout(false);
        }

    }
}
