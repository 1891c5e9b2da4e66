/*
 * Hosts a graph window made of a dock panel holding the graph as its document and a settings panel
 * docked on the right, plus a main menu, a one-button toolbar and printing. The constructor builds
 * the components, registers the form for translation, ties its native window to a caller-supplied
 * parent handle and creates the graph panel, dialogs and print document. The Load event then runs
 * Initialize, which places both panels in the dock panel. Clicks on menu items, context-menu items
 * and the toolbar button are all turned into string command ids such as "File.Print" and handled
 * in ProcessCommand. Printing runs from the print or preview dialog through OnBeginPrint, which
 * sets up a delegate, to OnPrintPage, which draws a banner and passes the page's Graphics to the
 * graph panel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using RaltaLia;
using RaltaLia.Drawing;
using RaltaLia.Localization;
using RaltaLia.Windows.GuiComponents;
using RaltaLia.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using RaltaLia.Instruments.LVGraph.Resources.Translation;

namespace RaltaLia.Instruments.LVGraph
{
	public class LVGraphModuleForm : LVModuleForm, ITranslatableContainer
	{
		/// <summary>
		/// Holds the LKEY_ translation id of each menu item and of the form, and is registered
		/// against this form in the constructor.
		/// </summary>
		private LVLanguagePropertyProvider languageProvider;
		private LVModuleMenu mainMenu;
		private MenuItem fileMenu;
		private MenuItem fileMenuPrint;
		private MenuItem fileMenuPrintPreview;
		private MenuItem fileMenuPrintSetup;
		private MenuItem fileMenuSeparator;
		private MenuItem fileMenuClose;
		private MenuItem viewMenu;
		private MenuItem viewMenuToolbar;
		private MenuItem viewMenuSettings;
		private MenuItem helpMenu;
		private MenuItem helpMenuContentAndIndex;
		private MenuItem helpMenuSeparator;
		private MenuItem helpMenuAbout;
		private MenuItem raltaliaMenu;
		private MenuItem raltaliaMenuWeb;
		private MenuItem raltaLiaMenuWebHome;
		private MenuItem raltaLiaMenuWebSupport;

		private System.ComponentModel.IContainer components;
		private System.Drawing.Printing.PrintDocument printDocument;

		/// <summary>
		/// Set at the start of each print job and cleared once the graph reports no more pages, so
		/// that each job prints the graph once.
		/// </summary>
		private PrintInvoker printMethods;

		protected LVAboutForm aboutForm;

		private LVContextMenu contextMenu;

		protected LVIdPropertyProvider idProvider;

		private ImageList tbBtnImageList;

		// The control panel.
		protected LVGraphSettingsPanel settingsPanel;

		private LVToolStrip lvToolStrip;
		private System.Windows.Forms.ToolStripButton tsBtnPrint;
		private DockPanel dockPanel;
		private MenuItem optionsMenuItem;
		private MenuItem graphOptionsMenuItem;

		// Graph window to display the data
		protected LVGraphGraphicPanel graphGraphicPanel;

		private LVGraphOptionsForm graphOptionsForm;

		/// <summary>
		/// Constructor
		/// </summary>
		public LVGraphModuleForm(IntPtr hParent) : base()
		{
			InitializeComponent();
			// Hashtable.Add throws if this form is already a key, so each form instance is
			// registered once.
			LVLanguage.LanguagePropertyProviderHashtable.Add(this, languageProvider);

			mainMenu.EnableItemEvents();
			base.Initialize();

			// Reading Handle creates the native window if needed. releaseParent undoes this link
			// by writing IntPtr.Zero.
			RaltaLia.Win32.SetWindowLong(this.Handle, Win32.GWW_HWNDPARENT, hParent);  

			graphGraphicPanel = new LVGraphGraphicPanel();
			aboutForm = new LVAboutForm();
			graphOptionsForm = new LVGraphOptionsForm();

			printDocument = new PrintDocument();
			// With zero margins, MarginBounds covers the whole page. The setup dialog turns margin
			// editing off, so the margins stay at zero.
			printDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
			printDocument.PrintPage +=new PrintPageEventHandler(this.OnPrintPage);
			printDocument.BeginPrint += new PrintEventHandler(this.OnBeginPrint);

			// Applies the thread's UI culture name, for example "fr-FR", so the form starts in the
			// user's language.
			SetLanguage(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
		}

		// Properties ************************************

		public LVGraphGraphicPanel GraphGraphicPanel
		{
			get{ return graphGraphicPanel;}
		}

		// Methods ***************************************

		public void Translate(string language)
		{
			LVLanguage.SetLanguage(language);
		}

		/// <summary>
		/// Translates the form, its toolbar and the about dialog.
		/// </summary>
		public override void OnTranslate(object sender, EventArgs e)
		{
			base.OnTranslate (sender, e);

			this.TranslateAboutDialog();
			
			Type type = typeof(Strings);
			// The LKEY_155 string also serves as the about dialog's SoftName and as the caption of
			// ProcessCommand's error box.
			LVThreadSafe.SetPropertyFromResKey(this, type, "LKEY_155", "Text", null);

			tsBtnPrint.ToolTipText = Strings.LKEY_144;
			
			// settingsPanel is only created by Initialize during Load, so a translation that
			// arrives earlier skips it.
			if (settingsPanel != null)
			{
				LVThreadSafe.SetPropertyFromResKey(settingsPanel, type, "LKEY_175", "Text", null);
			}
		}

		/// <summary>
		/// Retourne le resource manager permettant d'accéder aux fichiers multilingues de cet
		/// assemblage.
		/// </summary>
		public System.Resources.ResourceManager GetRessMgr()
		{
			return LVLanguage.GetTranslateResManager(System.Reflection.Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Gives read-access to the settings panel.
		/// </summary>
		public LVGraphSettingsPanel GraphSettingsPanel
		{
			get{ return settingsPanel;}
		}

		/// <summary>
		/// To release the link between graph and parent form.
		/// </summary> 
		public void releaseParent()
		{
			RaltaLia.Win32.SetWindowLong(this.Handle, Win32.GWW_HWNDPARENT, IntPtr.Zero);  
		}

		/// <summary>
		/// AddGraphSetting
		/// </summary>
		public void AddGraphSetting(ArrayList variables, ArrayList units)
		{
			// Must be called after Load: settingsPanel is null until Initialize has run, and this
			// line would then throw.
			settingsPanel.SetVariableList(variables);
			graphGraphicPanel.AddGraphSetting();
			graphGraphicPanel.AddGraphUnits(units);
		}

		/// <summary>
		/// AddGraphData
		/// </summary>
		public void AddGraphData(ArrayList data)
		{
			graphGraphicPanel.AddGraphData(data);
		}
		
		// Protected methods *****************************

		/// <summary>
		/// Disposes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// aboutForm is not added to components, so it is disposed here, whatever the value of
			// disposing.
			if(aboutForm != null)
			{
				aboutForm.Dispose();
			}

			if( disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Called when a menu item is clicked.
		/// </summary>
		protected override void OnMenuItemClick(object sender, System.EventArgs e)
		{
			// The cast assumes the menu raises LVModuleMenuEventArgs. Id is the string that
			// idProvider assigned, such as "View.Toolbar".
			string 	id = ((LVModuleMenuEventArgs)e).Id;
			this.ProcessCommand(id);
		}

		/// <summary>
		/// Updates the state of the menuitems.
		/// </summary>
		protected override void OnMenuPopUp(object sender, System.EventArgs e)
		{
			string id = ((LVModuleMenuEventArgs) e).Id;

			switch(id)
			{
				case "View":
					// The panel can be hidden through the docking UI, so the check mark is synced
					// with IsHidden each time the View menu opens.
					this.viewMenuSettings.Checked = !settingsPanel.IsHidden;
					break;
			}
		}

		/// <summary>
		/// Called after a setting has been changed.
		/// </summary>
		protected void OnSettingsChanged(object sender, EventArgs args)
		{
			
		}

		/// <summary>
		/// Initialize
		/// </summary>
		protected override void Initialize()
		{		
			// Resources types, used for language translation.	
			Type stringsType = typeof(Strings);

			// Creates a new settings panel.
			settingsPanel = new LVGraphSettingsPanel();
			// Translation key for the settings panel title.
			this.languageProvider.SetTranslationID(settingsPanel, "LKEY_175");
			// Set the title of the panel.
			LVThreadSafe.SetPropertyFromResKey(this.settingsPanel, stringsType, "LKEY_175", "Text", null);
					
			// Document is left out of the list, so the settings panel can float or dock at an edge
			// but cannot join the graph's document area.
			this.settingsPanel.DockAreas = DockAreas.Float | 
				DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom; 
			// Docked on the right, the panel takes the dock panel's DockRightPortion, which is 0.3
			// of its width.
			this.settingsPanel.Show(this.dockPanel, DockState.DockRight);

			// Adds the call back function for context menu item clicks
			for(int i=0; i < this.contextMenu.MenuItems.Count; i++)
			{
				// Context-menu clicks go through idProvider ids, so they reach the same commands
				// as the main menu.
				this.contextMenu.MenuItems[i].Click += new EventHandler(this.OnContextMenuItemClick);
			}
			
			// Initializes the graph panel.
			this.graphGraphicPanel.DockAreas = DockAreas.Document;
			// With DockingSdi document style, the graph is the single document filling the
			// remaining area.
			this.graphGraphicPanel.Show(this.dockPanel, DockState.Document);

			// Initialize checked state of menus			
			viewMenuToolbar.Checked = lvToolStrip.Visible;
			viewMenuSettings.Checked = settingsPanel.Visible;
								
		}
		
		/// <summary>
		/// Translate the about dialog.
		/// </summary>
		protected void TranslateAboutDialog()
		{
			// The settings come from the running application, so the dialog is left untranslated
			// until that application exists.
			if(aboutForm == null || LVGraph.GetApp() == null)
			{
				return;
			}
			aboutForm.Title = Strings.LKEY_154;
			aboutForm.SoftName = Strings.LKEY_155;
			LVGraphAppSettings settings = 
				(LVGraphAppSettings)LVGraph.GetApp().Settings;
			aboutForm.Version = (string) settings[LVGraphAppSettings.Setting.Version].Value;
			int fromYear = (int) settings[LVGraphAppSettings.Setting.FromYear].Value;
			int toYear = (int) settings[LVGraphAppSettings.Setting.ToYear].Value;
			// A negative fromYear means a single year. For example, fromYear -1 gives only
			// toYear's text, and otherwise the two years are joined with ", ".
			if(fromYear < 0)
			{
				aboutForm.Year = toYear.ToString();
			}
			else
			{
				aboutForm.Year = fromYear.ToString() + ", " + toYear.ToString();
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LVGraphModuleForm));
			this.languageProvider = new LVLanguagePropertyProvider(this.components);
			this.fileMenu = new MenuItem();
			this.fileMenuPrint = new MenuItem();
			this.fileMenuPrintPreview = new MenuItem();
			this.fileMenuPrintSetup = new MenuItem();
			this.fileMenuSeparator = new MenuItem();
			this.fileMenuClose = new MenuItem();
			this.viewMenu = new MenuItem();
			this.viewMenuToolbar = new MenuItem();
			this.viewMenuSettings = new MenuItem();
			this.helpMenu = new MenuItem();
			this.helpMenuContentAndIndex = new MenuItem();
			this.helpMenuSeparator = new MenuItem();
			this.helpMenuAbout = new MenuItem();
			this.raltaliaMenuWeb = new MenuItem();
			this.raltaLiaMenuWebHome = new MenuItem();
			this.raltaLiaMenuWebSupport = new MenuItem();
			this.optionsMenuItem = new System.Windows.Forms.MenuItem();
			this.graphOptionsMenuItem = new System.Windows.Forms.MenuItem();
			this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.mainMenu = new LVModuleMenu();
			this.idProvider = new LVIdPropertyProvider(this.components);
			this.raltaliaMenu = new MenuItem();
			this.tbBtnImageList = new ImageList(this.components);
			this.contextMenu = new LVContextMenu();
			this.lvToolStrip = new LVToolStrip();
			this.tsBtnPrint = new System.Windows.Forms.ToolStripButton();
			
			this.lvToolStrip.SuspendLayout();
			this.SuspendLayout();

			this.mHelpProvider.HelpNamespace = "C:\\Program Files\\RaltaLia\\Helps\\DataTableNET0.chm";

			this.fileMenu.Index = 0;
			this.fileMenu.MenuItems.AddRange(
				new MenuItem[] {this.fileMenuPrint, this.fileMenuPrintPreview, this.fileMenuPrintSetup,
								this.fileMenuSeparator, this.fileMenuClose});

			this.fileMenu.Text = "File";
			this.languageProvider.SetTranslationID(this.fileMenu, "LKEY_130");

			this.idProvider.SetId(this.fileMenuPrint, "File.Print");

			this.fileMenuPrint.Index = 0;
			this.fileMenuPrint.Shortcut = Shortcut.CtrlP;
			this.fileMenuPrint.Text = "Print";
			this.languageProvider.SetTranslationID(this.fileMenuPrint, "LKEY_131");

			this.idProvider.SetId(this.fileMenuPrintPreview, "File.PrintPreview");

			this.fileMenuPrintPreview.Index = 1;
			this.fileMenuPrintPreview.Text = "Print Preview";
			this.languageProvider.SetTranslationID(this.fileMenuPrintPreview, "LKEY_132");

			this.idProvider.SetId(this.fileMenuPrintSetup, "File.PrintSetup");

			this.fileMenuPrintSetup.Index = 2;
			this.fileMenuPrintSetup.Text = "Print Setup";
			this.languageProvider.SetTranslationID(this.fileMenuPrintSetup, "LKEY_133");

			this.fileMenuSeparator.Index = 3;
			this.fileMenuSeparator.Text = "-";

			this.idProvider.SetId(this.fileMenuClose, "File.Close");

			this.fileMenuClose.Index = 4;			
			this.fileMenuClose.Text = "Close";
			this.languageProvider.SetTranslationID(this.fileMenuClose, "LKEY_134");

			this.idProvider.SetId(this.viewMenu, "View");

			this.viewMenu.Index = 1;
			this.viewMenu.MenuItems.AddRange(
				new MenuItem[] {this.viewMenuToolbar, this.viewMenuSettings});
			this.viewMenu.Text = "View";
			this.languageProvider.SetTranslationID(this.viewMenu, "LKEY_135");
			
			this.idProvider.SetId(this.viewMenuToolbar, "View.Toolbar");
			this.viewMenuToolbar.Index = 0;
			this.viewMenuToolbar.Text = "Toolbar";
			this.languageProvider.SetTranslationID(this.viewMenuToolbar,"LKEY_136");
			
			this.idProvider.SetId(this.viewMenuSettings, "View.Settings");
			this.viewMenuSettings.Index = 1;
			this.viewMenuSettings.Text = "Toolbar";
			this.languageProvider.SetTranslationID(this.viewMenuSettings,"LKEY_175");
			
			this.helpMenu.Index = 3;
			this.helpMenu.MenuItems.AddRange(
				new MenuItem[] {this.helpMenuContentAndIndex, this.helpMenuSeparator, this.helpMenuAbout});
			this.helpMenu.Text = "Help";
			this.languageProvider.SetTranslationID(this.helpMenu, "LKEY_138");

			this.idProvider.SetId(this.helpMenuContentAndIndex, "Help.Contents");

			this.helpMenuContentAndIndex.Index = 0;
			this.helpMenuContentAndIndex.Text = "Content and Index";
			this.languageProvider.SetTranslationID(this.helpMenuContentAndIndex, "LKEY_139");

			this.helpMenuSeparator.Index = 1;
			this.helpMenuSeparator.Text = "-";
			
			this.idProvider.SetId(this.helpMenuAbout, "Help.About");

			this.helpMenuAbout.Index = 2;
			this.helpMenuAbout.Text = "About Graph";
			this.languageProvider.SetTranslationID(this.helpMenuAbout, "LKEY_140");

			this.raltaliaMenuWeb.Index = 0;
			this.raltaliaMenuWeb.MenuItems.AddRange(
				new MenuItem[] {this.raltaLiaMenuWebHome, this.raltaLiaMenuWebSupport});
			this.raltaliaMenuWeb.Text = "&RaltaLia on the Web";
			this.languageProvider.SetTranslationID(this.raltaliaMenuWeb, "LKEY_141");

			this.idProvider.SetId(this.raltaLiaMenuWebHome, "RaltaLia.HomePage");
		
			this.raltaLiaMenuWebHome.Index = 0;
			this.raltaLiaMenuWebHome.Text = "&RaltaLia Home Page";
			this.languageProvider.SetTranslationID(this.raltaLiaMenuWebHome, "LKEY_142");

			this.idProvider.SetId(this.raltaLiaMenuWebSupport, "RaltaLia.TechSupport");
			this.raltaLiaMenuWebSupport.Index = 1;
			this.raltaLiaMenuWebSupport.Text = "&Contact Technical Support";
			this.languageProvider.SetTranslationID(this.raltaLiaMenuWebSupport, "LKEY_143");
			
			this.optionsMenuItem.Index = 2;
			this.optionsMenuItem.MenuItems.AddRange(
				new MenuItem[] {this.graphOptionsMenuItem});
			this.optionsMenuItem.Text = "&Options";
			this.languageProvider.SetTranslationID(this.optionsMenuItem, "LKEY_167");
		
			this.idProvider.SetId(this.graphOptionsMenuItem, "Options.Graph");
			this.graphOptionsMenuItem.Index = 0;
			this.graphOptionsMenuItem.Text = "&Graph...";
			this.languageProvider.SetTranslationID(this.graphOptionsMenuItem, "LKEY_168");
			
			// 
			// dockPanel
			// 
			this.dockPanel.ActiveAutoHideContent = null;
			this.dockPanel.AutoSize = true;
			this.dockPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dockPanel.DockRightPortion = 0.3;
			this.dockPanel.DockTabStatusDocument = false;
			this.dockPanel.DockTabStatusToolWindow = false;
			this.dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingSdi;
			this.dockPanel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.dockPanel.Location = new System.Drawing.Point(0, 25);
			this.dockPanel.Name = "dockPanel";
			this.dockPanel.Size = new System.Drawing.Size(825, 475);
			this.dockPanel.TabIndex = 11;
			// mainMenu
			// 
			this.mainMenu.IdProvider = this.idProvider;
			this.mainMenu.MenuItems.AddRange(
				new MenuItem[] {this.fileMenu, this.viewMenu, this.optionsMenuItem, this.helpMenu, this.raltaliaMenu});

			this.idProvider.SetId(this.raltaliaMenu, "RaltaLia");
			this.raltaliaMenu.Index = 4;
			this.raltaliaMenu.MenuItems.AddRange(
				new MenuItem[] {this.raltaliaMenuWeb});
			this.raltaliaMenu.OwnerDraw = true;
			this.raltaliaMenu.Text = "A";
			// 
			// tbBtnImageList
			// 
			this.tbBtnImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tbBtnImageList.ImageStream")));
			this.tbBtnImageList.TransparentColor = System.Drawing.Color.Magenta;
			this.tbBtnImageList.Images.SetKeyName(0, "New.bmp");
			this.tbBtnImageList.Images.SetKeyName(1, "Open.bmp");
			this.tbBtnImageList.Images.SetKeyName(2, "Save.bmp");
			this.tbBtnImageList.Images.SetKeyName(3, "Print.bmp");
			this.tbBtnImageList.Images.SetKeyName(4, "record.bmp");
			this.tbBtnImageList.Images.SetKeyName(5, "insert.bmp");
			this.tbBtnImageList.Images.SetKeyName(6, "delete.bmp");
			this.tbBtnImageList.Images.SetKeyName(7, "clear.bmp");
			this.tbBtnImageList.Images.SetKeyName(8, "graph.bmp");
			// 
			// contextMenu
			//
			this.contextMenu.ParentForm = null;
			//
			// lvToolStrip
			//
			this.lvToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.lvToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnPrint});
			this.lvToolStrip.Location = new System.Drawing.Point(0, 0);
			this.lvToolStrip.Name = "lvToolStrip";
			this.lvToolStrip.Size = new System.Drawing.Size(825, 25);
			this.lvToolStrip.TabIndex = 10;
			this.lvToolStrip.Text = "lvToolStrip1";
			// 
			// tsBtnPrint
			// 
			this.tsBtnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsBtnPrint.Image = Properties.Resources.Print;
			this.tsBtnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsBtnPrint.Name = "tsBtnPrint";
			this.tsBtnPrint.Size = new System.Drawing.Size(23, 22);
			this.tsBtnPrint.Tag = "File.Print";
			this.tsBtnPrint.Text = "Print";
			this.tsBtnPrint.Click += new System.EventHandler(this.OnToolstripButtonClick);
			// 
			// LVGraphModuleForm
			// 
			this.ClientSize = new System.Drawing.Size(825, 500);
			this.Controls.Add(this.dockPanel);
            this.Controls.Add(this.lvToolStrip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.HelpFileName = "DataTableNET0.chm";
			this.HelpKeyword = "html/Graph.htm";
			this.mHelpProvider.SetHelpKeyword(this, "html/Graph.htm");
			this.HelpNamespace = "C:\\Program Files\\RaltaLia\\Helps\\DataTableNET0.chm";
			this.mHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.HelpNavigator = System.Windows.Forms.HelpNavigator.Topic;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu;
			this.Name = "LVGraphModuleForm";
			this.mHelpProvider.SetShowHelp(this, true);
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Graph";
			this.languageProvider.SetTranslationID(this, "LKEY_155");
			this.Load += new System.EventHandler(this.OnLoad);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.lvToolStrip.ResumeLayout(false);
			this.lvToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		// Callbacks

		/// <summary>
		/// Called after the form has been initialized.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			// Initialize runs before the about-dialog translation, and the settings panel exists
			// only after Initialize.
			Initialize();
			TranslateAboutDialog();
		}

		/// <summary>
		/// Called when the form is closing.
		/// </summary>
		private void OnClosing(object sender, CancelEventArgs e)
		{
			// On close, activation and keyboard focus go back to the application's parent window,
			// so that window does not lose focus.
			IntPtr	hwnd = LVGraph.GetApp().GetWndParent();
			RaltaLia.Win32.SetActiveWindow((int) hwnd);
			RaltaLia.Win32.SetFocus((int) LVGraph.GetApp().GetWndParent());
		}

		/// <summary>
		/// Called when a context menu item is clicked.
		/// </summary>
		private void OnContextMenuItemClick(object sender, System.EventArgs e)
		{
			string id = idProvider.GetId(sender);
			this.ProcessCommand(id);
		}

		/// <summary>
		/// Called when a toolbar button is clicked.
		/// </summary>
		private void OnToolbarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
		}

		/// <summary>
		/// Called when a toolbar button is clicked.
		/// </summary>
		private void OnToolstripButtonClick(object sender, System.EventArgs e)
		{
			// The button's Tag holds the same "File.Print" id as the menu item, so the toolbar
			// reuses the menu command.
			string id = (string)((System.Windows.Forms.ToolStripButton) sender).Tag;
			this.ProcessCommand(id);
		}

		/// <summary>
		/// Permet de traiter une commande associé à 
		/// </summary>
		private void ProcessCommand(string id)
		{
			// Any exception from a command is shown in a message box with the form's title as
			// caption instead of being thrown on.
			try
			{
				switch(id)
				{
					case "File.Print": 
					{						
						System.Windows.Forms.PrintDialog printDialog = new PrintDialog();

						// Linking the document lets the printer chosen in the dialog be written
						// into printDocument's PrinterSettings before Print runs.
						printDialog.Document = this.printDocument;
						// Under Mono the dialog and the preview leave their controllers on the
						// document, so each job starts from a plain one.
						printDocument.PrintController = new StandardPrintController();
						if(printDialog.ShowDialog() == DialogResult.OK)
						{
							// Print raises BeginPrint and then PrintPage for each page until
							// HasMorePages is false.
							printDocument.Print();
						}						
						printDialog.Dispose();
						break;
					}

					case "File.PrintPreview": 
					{
						PrintPreviewDialog printPreview = new PrintPreviewDialog();

						printDocument.PrintController = new StandardPrintController();
						printPreview.Document = this.printDocument;
						// A single-page grid, so the preview shows one page at a time.
						printPreview.PrintPreviewControl.Columns = 1;
						printPreview.PrintPreviewControl.Rows = 1;
						printPreview.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable; 

						// When the form is not maximized, the preview opens at offset 20,20 with
						// the form's width and height.
						if(this.WindowState == FormWindowState.Maximized)
						{
							printPreview.WindowState = FormWindowState.Maximized;
						}
						else
						{
							printPreview.SetBounds(20,20,this.Width,this.Height);							
						}

						printPreview.ShowDialog();						
						printPreview.Dispose();
										
						break;
					}	
					case "File.PrintSetup": 
					{
						PageSetupDialog printSetupDialog = new PageSetupDialog();

						// Margins are locked at zero to match the print document's defaults set in
						// the constructor.
						printSetupDialog.MinMargins= new Margins(0, 0, 0, 0);
						printSetupDialog.AllowMargins= false;
						printSetupDialog.Document = this.printDocument;

						printSetupDialog.ShowDialog();					
						printSetupDialog.Dispose();
						break;
					}

					case "File.Close": 
						this.Close();
						break;
					
					case "View.Toolbar": 
						this.lvToolStrip.Visible = !this.lvToolStrip.Visible;
						this.viewMenuToolbar.Checked = this.lvToolStrip.Visible;
					break;	

					case "View.Settings": 
						// The check state flips first, and the panel is then brought in line with
						// it. For example, unchecked with the panel hidden becomes checked, and
						// Show is called.
						this.viewMenuSettings.Checked = !this.viewMenuSettings.Checked;
						if(this.viewMenuSettings.Checked && this.settingsPanel.IsHidden)
						{
							this.settingsPanel.Show();
						}
						else if(!this.viewMenuSettings.Checked && this.settingsPanel.IsHidden == false)
						{
							this.settingsPanel.Hide();
						}
						break;	

					case "Options.Graph":
						if(this.graphOptionsForm != null)
						{
							// graphOptionsForm is created in the constructor, so this null check
							// only matters after disposal.
							this.graphOptionsForm.ShowDialog();
						}
						break;

					case "Help.Contents":							
						MessageBox.Show(Strings.LKEY_186, 
							Strings.LKEY_185, MessageBoxButtons.OK, MessageBoxIcon.Information);
						break;

					case "Help.About":							
						this.aboutForm.ShowDialog();
						break;

					case "RaltaLia.HomePage":
						LVGraph.GetApp().OpenBrowser("http://www.vendor.example");
						break;

					case "RaltaLia.TechSupport":
						LVGraph.GetApp().OpenEmailClient("support@vendor.example", null, null, "", "");
						break;

					// Unknown ids are written to the trace output; the user is not told.
					default:
                        Trace.WriteLine("OnMenuItemClick - Id de menu invalide : " + id);
						break;
				}
			}

			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, Strings.LKEY_155);
			}
		}

		/// <summary>
		/// Called after the printing has been started.
		/// </summary>
		private void OnBeginPrint(System.Object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Preview and print each run Print, so the delegate is recreated for every job;
			// OnPrintPage cleared it at the end of the previous one.
			this.printMethods = new PrintInvoker(PrintGraph);
			// Lets pending window messages be processed before the first page is rendered.
			Application.DoEvents();
		}

		/// <summary>
		/// Called when the page must be printed.
		/// </summary>
		private void OnPrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			RectangleF 	rect;
			int 		bannerHeight;

			StringFormat stringFormat = new StringFormat();
			System.Drawing.Font fnt = new System.Drawing.Font("Arial", 12, FontStyle.Bold);
			SolidBrush brush = new SolidBrush(Color.Black);
			// PrinterBounds supplies the printer's hard margins, which are added to the margin
			// bounds below.
			PrinterBounds pb = new PrinterBounds(e);

			// If the page size is bigger than the paper size, draw the whole content
			// on a single page.

			if(e.Graphics.VisibleClipBounds.Width > e.PageBounds.Width || 
				e.Graphics.VisibleClipBounds.Height > e.PageBounds.Height)
			{
				// Shifts the margin bounds by the hard margins. For example, MarginBounds
				// (0,0,850,1100) with hard margins left 25 and top 20 gives (25,20,800,1080).
				rect = new RectangleF(e.MarginBounds.Left + pb.HardMarginLeft, 
					e.MarginBounds.Top + pb.HardMarginTop, 
					e.MarginBounds.Width - (2 * pb.HardMarginLeft), 
					e.MarginBounds.Height - pb.HardMarginTop);
			}
			else
			{
				// Mono's printer graphics report an empty visible clip: the margins size the page.
				rect = new RectangleF(e.MarginBounds.Left + pb.HardMarginLeft, 
					e.MarginBounds.Top + pb.HardMarginTop, 
					e.MarginBounds.Width - (2 * pb.HardMarginLeft), 
					e.MarginBounds.Height - pb.HardMarginTop);
			}

			string banner = "A";
		
			Font imageFont = new Font("LVSoft", 30, FontStyle.Regular);
			// If the LVSoft family is not installed, the Font falls back to another family, so its
			// Name no longer matches and the plain text banner is used instead.
			if(imageFont.Name.ToLower() != "lvsoft")
			{
				banner = "RaltaLia";
			}
			
			// The banner is drawn with its right edge at rect.Width and its top one banner height
			// down the page.
			bannerHeight = (int) e.Graphics.MeasureString(banner, imageFont).Height;
			e.Graphics.DrawString(banner, imageFont, brush, 
				rect.Width - e.Graphics.MeasureString(banner, imageFont).Width, 
				bannerHeight);

			// Prints the graph.
			float graphContentHeight = rect.Height - bannerHeight;
			float graphContentWidth = rect.Width;				

			GraphicsContainer container = e.Graphics.BeginContainer();

			// The graph area starts 20 units below the banner and is clipped to the content width
			// and height.
			Region clip = new Region(new RectangleF((int)rect.Left, (int)rect.Top + bannerHeight + 20, (int)graphContentWidth, (int)graphContentHeight));
			e.Graphics.Clip = clip;
			// The graph panel draws from its own origin, so the origin is moved 50 units right of
			// the clip's left edge and to the clip's top.
			e.Graphics.TranslateTransform(e.Graphics.VisibleClipBounds.Left + 50, rect.Top + bannerHeight + 20);
			if(this.printMethods != null)
			{
				// Invoke runs PrintGraph on the thread that owns this form and waits for it, so
				// the graph panel is touched only from its own thread.
				this.Invoke(this.printMethods, new object[]{e});
				if(!e.HasMorePages)
				{
					this.printMethods = null;
				}
				// If the graph asked for another page, printMethods is kept and HasMorePages is
				// set, so the next PrintPage calls it again.
				if(this.printMethods != null)
				{
					e.HasMorePages = true;
				}
			}

			// Restores the page's transform and clip so the translation does not carry into later
			// drawing on this Graphics.
			e.Graphics.ResetTransform();
			e.Graphics.EndContainer(container);
			e.Graphics.ResetClip();
			// The page's own GDI objects are released with it.
			clip.Dispose();
			imageFont.Dispose();
			brush.Dispose();
			fnt.Dispose();
			stringFormat.Dispose();
		}

		///<summary>
		///	Prints the graph
		///</summary>
		private void PrintGraph(PrintPageEventArgs e)
		{
			// The whole graph is drawn on one page, so HasMorePages is set to false straight
			// afterwards.
			graphGraphicPanel.Print(e.Graphics);
			e.HasMorePages = false;
		}

		/// <summary>
		/// Its signature matches PrintGraph, so PrintGraph can be passed to Control.Invoke with the
		/// page's event args.
		/// </summary>
		private delegate void PrintInvoker(PrintPageEventArgs e);
	}
}
