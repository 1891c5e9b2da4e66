/*
 * Builds the "Graph" settings page as a property grid and keeps the read-only state of its rows in
 * step with the module's settings. The constructor loads localization and subscribes
 * OnSettingsChanged to three settings. That handler locks or unlocks dependent rows through the
 * base class and then refreshes the grid. SetVariableList rebuilds the four axis combo-box
 * settings from a list of variable names and restores each selection from the graphic panel's
 * stored indexes. It then builds a new PropertyBag, applies InitializeReadOnly to it and hands it
 * to the grid, switching to the grid's thread when needed. InitializePropertyGrid builds the same
 * kind of bag for the base class.
 */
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
    /// Settings panel for the "Graph" category. The X scale limits follow the auto/manual state
    /// of XScale, the Y scale limits follow YScale, and the graph type can force either of those
    /// to Auto.
    /// </summary>
    public class LVGraphSettingsPanel : LVSettingsPanel, ITranslatableContainer
    {

           // Nested Types
        private delegate void SetPropertyGridSelectedObjectDelegate(PropertyBag settingsBag);


        // Fields
        private IContainer components;
        /// <summary>
        /// Created by InitializeComponent with components as its container, so it is disposed along
        /// with them in Dispose.
        /// </summary>
        private LVLanguagePropertyProvider languageProvider;

        // Methods
        public LVGraphSettingsPanel()
        {
            // The casts require the module's settings to be an LVGraphSettings; any other type
            // throws InvalidCastException before the panel is built.
            LVModule module = LVGraph.GetApp().Module;
            LVGraphSettings settings = (LVGraphSettings) module.Settings;
            this.InitializeComponent();
            this.propertyGrid.ToolbarVisible = false;
            // languageProvider must already exist here, which is why InitializeComponent runs
            // first. Hashtable.Add throws if this panel is already a key, so each instance
            // registers only once.
            LVLanguage.LanguagePropertyProviderHashtable.Add(this, this.languageProvider);
            // Applies the name of the current thread's UI culture through the base class.
            base.SetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
            // Only XScale, YScale and GraphType are watched, because they are the only ones that
            // change the read-only state of other rows.
            LVSetting setting = settings[LVGraphSettings.Setting.XScale];
            setting.SettingChanged += new EventHandler(this.OnSettingsChanged);
            setting = settings[LVGraphSettings.Setting.YScale];
            setting.SettingChanged += new EventHandler(this.OnSettingsChanged);
            setting = settings[LVGraphSettings.Setting.GraphType];
            setting.SettingChanged += new EventHandler(this.OnSettingsChanged);
        }

        /// <summary>
        /// Returns the translation resource manager that LVLanguage gives for the assembly this
        /// code runs in.
        /// </summary>
        public ResourceManager GetRessMgr()
        {
            return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Takes the current variable names and rebuilds the axis settings from them. Each setting
        /// is removed and re-created because its list of choices changes, and the selection is then
        /// restored by index. Every item is cast to string, so a non-string entry throws
        /// InvalidCastException.
        /// </summary>
        public void SetVariableList(ArrayList variables)
        {
            // The graphic panel holds the selected index for each axis, and the cast requires the
            // module form to be an LVGraphModuleForm.
            LVModule module = LVGraph.GetApp().Module;
            LVGraphGraphicPanel graphGraphicPanel = ((LVGraphModuleForm) module.ModuleForm).GraphGraphicPanel;
            LVGraphSettings settings = (LVGraphSettings)module.Settings;
            // Slot 0 is a localized placeholder, so each variable moves up one slot. With 3
            // variables the array has 4 entries, and variables[0] lands at index 1.
            List1.listOfItems = new string[variables.Count + 1];
            List1.listOfItems[0] = Strings.LKEY_153;
            int index = 0;
            while (index < variables.Count)
            {
                List1.listOfItems[index + 1] = (string)variables[index];
                index++;
            }
            // Remove followed by Add replaces the X axis setting. The new one starts on the
            // placeholder and keeps the XAxis Id, so lookups by Setting.XAxis find it.
            settings.Remove((LVComboBoxSetting)settings[LVGraphSettings.Setting.XAxis]);
            LVComboBoxSetting setting = new LVComboBoxSetting(List1.listOfItems[0], (int)LVGraphSettings.Setting.XAxis, "LKEY_101", "LKEY_100", "LKEY_102", typeof(List1), List1.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            // The stored selection is restored only when its index fits the new list. With 3
            // variables the list has 4 items, so an IndexX of 4 or more leaves the setting on the
            // value it was created with.
            if (graphGraphicPanel.IndexX < List1.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexX);
            }
            // The three Y axes share List2, whose slot 0 holds a different placeholder from the X
            // list.
            List2.listOfItems = new string[variables.Count + 1];
            List2.listOfItems[0] = Strings.LKEY_152;
            for (index = 0; index < variables.Count; index++)
            {
                List2.listOfItems[index + 1] = (string)variables[index];
            }
            settings.Remove((LVComboBoxSetting)settings[LVGraphSettings.Setting.YAxis1]);
            setting = new LVComboBoxSetting(List2.listOfItems[0], (int)LVGraphSettings.Setting.YAxis1, "LKEY_103", "LKEY_100", "LKEY_104", typeof(List2), List2.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            if (graphGraphicPanel.IndexY1 < List2.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexY1);
            }
            // YAxis2 and YAxis3 repeat the YAxis1 steps, each with its own keys and its own stored
            // index.
            settings.Remove((LVComboBoxSetting)settings[LVGraphSettings.Setting.YAxis2]);
            setting = new LVComboBoxSetting(List2.listOfItems[0], (int)LVGraphSettings.Setting.YAxis2, "LKEY_105", "LKEY_100", "LKEY_106", typeof(List2), List2.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            if (graphGraphicPanel.IndexY2 < List2.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexY2);
            }
            settings.Remove((LVComboBoxSetting)settings[LVGraphSettings.Setting.YAxis3]);
            setting = new LVComboBoxSetting(List2.listOfItems[0], (int)LVGraphSettings.Setting.YAxis3, "LKEY_107", "LKEY_100", "LKEY_108", typeof(List2), List2.listOfItems, new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, null);
            settings.Add(setting);
            if (graphGraphicPanel.IndexY3 < List2.listOfItems.GetLength(0))
            {
                setting.SetValueFromIndex(graphGraphicPanel.IndexY3);
            }
            // A new bag is filled from the Graph category so the grid shows the re-created combo
            // boxes. Read-only state is applied before the bag reaches the grid.
            PropertyBag settingsBag = new PropertyBag();
            base.ActivateSection(LVGraph.GetApp().Module.Settings, settingsBag, new LVSettingCategory("Graph"));
            this.InitializeReadOnly(settingsBag);
            // The assignment goes through SetPropertyGridSelectedObject, so this method can also
            // be called from a thread other than the grid's.
            this.SetPropertyGridSelectedObject(settingsBag);
        }

        // Event handlers
        protected void OnSettingsChanged(object sender, EventArgs args)
        {
            // The sender must be the LVSetting that raised SettingChanged. Its Id chooses which
            // dependent rows change, and any other Id only refreshes the grid.
            LVModule module = LVGraph.GetApp().Module;
            LVGraphSettings settings = (LVGraphSettings) module.Settings;
            LVSetting setting = (LVSetting) sender;
            switch (setting.Id)
            {
                case (int)LVGraphSettings.Setting.XScale:
                    // Auto locks the X min, max and interval and Manual unlocks them.
                    if ((AutoManualEnum) settings[LVGraphSettings.Setting.XScale].Value == AutoManualEnum.Auto)
                    {
                        LVSetting limitSetting = settings[LVGraphSettings.Setting.XScaleMin];
                        base.SetSettingReadOnly(true, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.XScaleMax];
                        base.SetSettingReadOnly(true, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.XInterval];
                        base.SetSettingReadOnly(true, limitSetting.Name, limitSetting.Category);
                    }
                    else
                    {
                        LVSetting limitSetting = settings[LVGraphSettings.Setting.XScaleMin];
                        base.SetSettingReadOnly(false, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.XScaleMax];
                        base.SetSettingReadOnly(false, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.XInterval];
                        base.SetSettingReadOnly(false, limitSetting.Name, limitSetting.Category);
                    }
                    break;

                // The same rule as for XScale, applied to the Y min, max and interval.
                case (int)LVGraphSettings.Setting.YScale:
                    if ((AutoManualEnum) settings[LVGraphSettings.Setting.YScale].Value == AutoManualEnum.Auto)
                    {
                        LVSetting limitSetting = settings[LVGraphSettings.Setting.YScaleMin];
                        base.SetSettingReadOnly(true, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.YScaleMax];
                        base.SetSettingReadOnly(true, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.YInterval];
                        base.SetSettingReadOnly(true, limitSetting.Name, limitSetting.Category);
                    }
                    else
                    {
                        LVSetting limitSetting = settings[LVGraphSettings.Setting.YScaleMin];
                        base.SetSettingReadOnly(false, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.YScaleMax];
                        base.SetSettingReadOnly(false, limitSetting.Name, limitSetting.Category);
                        limitSetting = settings[LVGraphSettings.Setting.YInterval];
                        base.SetSettingReadOnly(false, limitSetting.Name, limitSetting.Category);
                    }
                    break;

                case (int)LVGraphSettings.Setting.GraphType:
                    // Every graph type except LinLin and LogLin forces XScale to Auto and locks
                    // it.
                    if ((((LVGraphSettings.GraphType) settings[LVGraphSettings.Setting.GraphType].Value) != LVGraphSettings.GraphType.LinLin) && (((LVGraphSettings.GraphType) settings[LVGraphSettings.Setting.GraphType].Value) != LVGraphSettings.GraphType.LogLin))
                    {
                        // The value is forced to Auto before the row is locked, so a locked scale
                        // never stays on Manual. For example, LinLog forces only XScale to Auto,
                        // while LogLin forces only YScale.
                        settings[LVGraphSettings.Setting.XScale].Value = AutoManualEnum.Auto;
                        LVSetting scaleSetting = settings[LVGraphSettings.Setting.XScale];
                        base.SetSettingReadOnly(true, scaleSetting.Name, scaleSetting.Category);
                    }
                    else
                    {
                        LVSetting scaleSetting = settings[LVGraphSettings.Setting.XScale];
                        base.SetSettingReadOnly(false, scaleSetting.Name, scaleSetting.Category);
                    }
                    // Every graph type except LinLin and LinLog forces YScale to Auto and locks
                    // it. Only LinLin leaves both settings editable.
                    if ((((LVGraphSettings.GraphType) settings[LVGraphSettings.Setting.GraphType].Value) != LVGraphSettings.GraphType.LinLin) && (((LVGraphSettings.GraphType) settings[LVGraphSettings.Setting.GraphType].Value) != LVGraphSettings.GraphType.LinLog))
                    {
                        settings[LVGraphSettings.Setting.YScale].Value = AutoManualEnum.Auto;
                        LVSetting scaleSetting = settings[LVGraphSettings.Setting.YScale];
                        base.SetSettingReadOnly(true, scaleSetting.Name, scaleSetting.Category);
                    }
                    else
                    {
                        LVSetting scaleSetting = settings[LVGraphSettings.Setting.YScale];
                        base.SetSettingReadOnly(false, scaleSetting.Name, scaleSetting.Category);
                    }
                    break;
            }
            // A single refresh after all read-only changes makes the grid show them together.
            base.RefreshGrid();
        }

        /// <summary>
        /// Returns null while the application or its module is not yet available. Otherwise it
        /// builds the bag the same way SetVariableList does.
        /// </summary>
        protected override PropertyBag InitializePropertyGrid()
        {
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
            // stateActif is true when the scale is Auto. SetStateSetting applies it to the three
            // matching limit rows in the bag, following the same Auto rule that OnSettingsChanged
            // uses.
            bool stateActif = (AutoManualEnum) settings[LVGraphSettings.Setting.XScale].Value == AutoManualEnum.Auto;
            LVSetting.SetStateSetting(bag, stateActif, settings[LVGraphSettings.Setting.XScaleMin]);
            LVSetting.SetStateSetting(bag, stateActif,  settings[LVGraphSettings.Setting.XScaleMax]);
            LVSetting.SetStateSetting(bag, stateActif,  settings[LVGraphSettings.Setting.XInterval]);
            stateActif = (AutoManualEnum) settings[LVGraphSettings.Setting.YScale].Value == AutoManualEnum.Auto;
            LVSetting.SetStateSetting(bag, stateActif, settings[LVGraphSettings.Setting.YScaleMin]);
            LVSetting.SetStateSetting(bag, stateActif, settings[LVGraphSettings.Setting.YScaleMax]);
            LVSetting.SetStateSetting(bag, stateActif, settings[LVGraphSettings.Setting.YInterval]);
        }

        private void SetPropertyGridSelectedObject(PropertyBag settingsBag)
        {
            // InvokeRequired is true when the call comes from a thread other than the grid's.
            // BeginInvoke queues this same method on the grid's thread and returns without
            // waiting.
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
            // components contains languageProvider, so disposing the container also releases that
            // provider.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates components and the language provider before anything else, then sets the panel's
        /// help on both mHelpProvider and the panel's own help properties, inside one suspended
        /// layout pass.
        /// </summary>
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
