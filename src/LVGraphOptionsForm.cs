/*
 * Dialog for editing the graph title and the two axis titles. Construction builds the controls,
 * then passes the current UI culture's name to SetLanguage. OnTranslate sets each caption from the
 * translation resources, using the same keys given to the language provider in
 * InitializeComponent. OK copies the three text boxes into the graph module's settings and hides
 * the form; Cancel hides it without writing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Instruments.LVGraph
{
	public class LVGraphOptionsForm : LVForm
	{
		#region Members
		private System.ComponentModel.IContainer components;
		private LVLanguagePropertyProvider languageProvider;
		#endregion

		#region Construction
		public LVGraphOptionsForm()
		{
			// InitializeComponent has to run first so the control fields are non-null before any
			// translation touches them.
			InitializeComponent();
			// The argument is a culture name such as "fr-FR", taken from the UI culture of the
			// thread that builds the form.
			SetLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
		}
		#endregion

		#region Event Handling
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The settings object is fetched from the application's module on each click rather
			// than held by the form.
			LVCommonSettings settings = LVGraph.GetApp().Module.Settings;
			// The indexes are LVGraphSettings.Setting values: GraphTitle is 23, XAxisTitle 24 and
			// YAxisTitle 25. Text is stored exactly as typed, including empty strings.
			settings[(int)LVGraphSettings.Setting.GraphTitle].Value = textBoxTitle.Text;
			settings[(int)LVGraphSettings.Setting.XAxisTitle].Value = textBoxXAxis.Text;
			settings[(int)LVGraphSettings.Setting.YAxisTitle].Value = textBoxYAxis.Text;
			// Hide rather than Close keeps the form and its typed text for the next showing.
			this.Hide();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}
		#endregion

		#region Resource Management Helpers
		public System.Resources.ResourceManager GetRessMgr()
		{
			return LVLanguage.GetTranslateResManager(System.Reflection.Assembly.GetExecutingAssembly());
		}

		public void Translate(string language)
		{
			LVLanguage.SetLanguage(language);
		}

		public override void OnTranslate(object sender, System.EventArgs e)
		{
			base.OnTranslate(sender, e);
			Type stringsType = typeof(RaltaLia.Instruments.LVGraph.Resources.Translation.Strings);

			LVThreadSafe.SetPropertyFromResKey(this.labelXAxis, stringsType, "LKEY_171", "Text", null);
			LVThreadSafe.SetPropertyFromResKey(this.labelYAxis, stringsType, "LKEY_172", "Text", null);
			LVThreadSafe.SetPropertyFromResKey(this.labelTitle, stringsType, "LKEY_170", "Text", null);
			LVThreadSafe.SetPropertyFromResKey(this.buttonOK, stringsType, "LKEY_173", "Text", null);
			LVThreadSafe.SetPropertyFromResKey(this.buttonCancel, stringsType, "LKEY_174", "Text", null);
			LVThreadSafe.SetPropertyFromResKey(this, stringsType, "LKEY_169", "Text", null);
		}
		#endregion

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// languageProvider was created with components as its container, so disposing the
				// container releases the provider too.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		private LVLabel labelTitle;
		private LVLabel labelXAxis;
		private LVLabel labelYAxis;
		private LVTextBox textBoxTitle;
		private LVTextBox textBoxXAxis;
		private LVTextBox textBoxYAxis;
		private LVButton buttonOK;
		private LVButton buttonCancel;

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.languageProvider = new RaltaLia.Windows.Forms.LVLanguagePropertyProvider(components);
			this.labelTitle = new RaltaLia.Windows.Forms.LVLabel();
			this.labelXAxis = new RaltaLia.Windows.Forms.LVLabel();
			this.labelYAxis = new RaltaLia.Windows.Forms.LVLabel();
			this.buttonOK = new RaltaLia.Windows.Forms.LVButton();
			this.buttonCancel = new RaltaLia.Windows.Forms.LVButton();
			this.textBoxTitle = new RaltaLia.Windows.Forms.LVTextBox();
			this.textBoxXAxis = new RaltaLia.Windows.Forms.LVTextBox();
			this.textBoxYAxis = new RaltaLia.Windows.Forms.LVTextBox();
			this.SuspendLayout();
            // 
            // mHelpProvider
            // 
            this.mHelpProvider.HelpNamespace = "C:\\Program Files\\RaltaLia\\Helps\\DataTableNET0.chm";
            // 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.Location = new System.Drawing.Point(11, 25);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(27, 13);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Title";
			this.languageProvider.SetTranslationID(this.labelTitle, "LKEY_170");
			// 
			// labelXAxis
			// 
			this.labelXAxis.AutoSize = true;
			this.labelXAxis.Location = new System.Drawing.Point(11, 54);
			this.labelXAxis.Name = "labelXAxis";
			this.labelXAxis.Size = new System.Drawing.Size(35, 13);
			this.labelXAxis.TabIndex = 1;
			this.labelXAxis.Text = "X-axis";
			this.languageProvider.SetTranslationID(this.labelXAxis, "LKEY_171");
			// 
			// labelYAxis
			// 
			this.labelYAxis.AutoSize = true;
			this.labelYAxis.Location = new System.Drawing.Point(11, 84);
			this.labelYAxis.Name = "labelYAxis";
			this.labelYAxis.Size = new System.Drawing.Size(35, 13);
			this.labelYAxis.TabIndex = 2;
			this.labelYAxis.Text = "Y-axis";
			this.languageProvider.SetTranslationID(this.labelYAxis, "LKEY_172");
			// 
			// buttonOK
			// 
			// Under Mono a dialog hidden with no DialogResult leaves its owner disabled, and a
			// disabled form does not close.
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(318, 19);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.languageProvider.SetTranslationID(this.buttonOK, "LKEY_173");
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(318, 51);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			this.languageProvider.SetTranslationID(this.buttonCancel, "LKEY_174");
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new System.Drawing.Point(77, 22);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(224, 20);
			this.textBoxTitle.TabIndex = 3;
			// 
			// textBoxXAxis
			// 
			this.textBoxXAxis.Location = new System.Drawing.Point(77, 51);
			this.textBoxXAxis.Name = "textBoxXAxis";
			this.textBoxXAxis.Size = new System.Drawing.Size(224, 20);
			this.textBoxXAxis.TabIndex = 4;
			// 
			// textBoxYAxis
			// 
			this.textBoxYAxis.Location = new System.Drawing.Point(77, 81);
			this.textBoxYAxis.Name = "textBoxYAxis";
			this.textBoxYAxis.Size = new System.Drawing.Size(224, 20);
			this.textBoxYAxis.TabIndex = 5;
			// 
			// LVGraphOptionsForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(405, 119);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxYAxis);
			this.Controls.Add(this.textBoxXAxis);
			this.Controls.Add(this.textBoxTitle);
			this.Controls.Add(this.labelYAxis);
			this.Controls.Add(this.labelXAxis);
			this.Controls.Add(this.labelTitle);
            this.Name = "LVGraphOptionsForm";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpKeyword = "html/OptionsMenuGraph.htm";
            this.mHelpProvider.SetHelpKeyword(this, "html/OptionsMenuGraph.htm");
            this.mHelpProvider.SetShowHelp(this, true);
            this.mHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.HelpNamespace = "C:\\Program Files\\RaltaLia\\Helps\\DataTableNET0.chm";
            this.HelpNavigator = System.Windows.Forms.HelpNavigator.Topic;
            this.HelpFileName = "DataTableNET0.chm";
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Graph Options";
			this.languageProvider.SetTranslationID(this, "LKEY_169");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
