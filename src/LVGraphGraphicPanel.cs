/*
 * Draws up to three curves from columns of tabular data in a dockable window, and keeps their look
 * in step with the module's graph settings. OnLoad subscribes OnSettingsChanged to every graph
 * setting, builds the grids, axes, traces and title, and registers them with the drawing panel. It
 * then replays the stored settings through the same handler. AddGraphData and each
 * column-selection change rebuild the traces through UpdateTrace, then UpdateAxisLimit finds their
 * extent and UpdateGraph turns it into axis limits and grid division counts. The data list, unit
 * list, column indices and auto-scale flags are shared state that these paths read and write.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;
using RaltaLia.Instruments;
using Orientation = RaltaLia.Windows.Forms.Orientation;

namespace RaltaLia.Instruments.LVGraph
{
	/// <summary>
	/// LVGraph graphic panel.
	/// </summary>
	public class LVGraphGraphicPanel : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		/// <summary>
		/// LVGraphic panel.
		/// </summary>
		private LVGraphicPanel graphicPanel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Horizontal linear axis.
		/// </summary>
		private LVGraphicLinAxis graphicHAxis = new LVGraphicLinAxis();
		
		/// <summary>
		/// Horizontal logarithmic axis.
		/// </summary>
		private LVGraphicLogAxis graphicHLogAxis = new LVGraphicLogAxis();
		
		/// <summary>
		/// Vertical linear axis.
		/// </summary>
		private LVGraphicLinAxis graphicVAxis = new LVGraphicLinAxis();
		
		/// <summary>
		/// Vertical logarithmic axis.
		/// </summary>
		private LVGraphicLogAxis graphicVLogAxis = new LVGraphicLogAxis();
		
		/// <summary>
		/// Linear grid.
		/// </summary>
		private LVGraphicGrid graphicGrid = new LVGraphicGrid();
		
		/// <summary>
		/// Linear - Logarithmic grid.
		/// </summary>
		private LVGraphicAbLogGrid graphicAbLogGrid = new LVGraphicAbLogGrid();
		
		/// <summary>
		/// Logarithmic - Linear grid.
		/// </summary>
		private LVGraphicOrLogGrid graphicOrLogGrid = new LVGraphicOrLogGrid();
		
		/// <summary>
		/// Logarithmic - Logarithmic grid.
		/// </summary>
		private LVGraphicLogGrid graphicLogGrid = new LVGraphicLogGrid();
		
		/// <summary>
		/// Tracés.
		/// </summary>
		private LVGraphicPointCurve[] traces = new LVGraphicPointCurve[3];
		
		/// <summary>
		/// Graph title.
		/// </summary>
		private LVGraphicTitle graphicTitle = new LVGraphicTitle();

		/// <summary>
		/// Spacing factor.
		/// </summary>
		public const float SPACING_FACTOR = 20;

		/// <summary>
		/// Data selected in the data table.
		/// </summary>
		private ArrayList data = new ArrayList();
		
		/// <summary>
		/// The units for each data.
		/// </summary>
		private ArrayList unitsList = new ArrayList();

		/// <summary>
		/// Automatic scaling of the horizontal axis.
		/// </summary>
		private bool xAxisAuto = true;

		/// <summary>
		/// Automatic scaling of the vertical axis.
		/// </summary>
		private bool yAxisAuto = true;

		/// <summary>
		/// Index of data selected for axis X.
		/// </summary>
		private int indexX = 0;
		/// <summary>
		/// Index of data selected for axis Y1.
		/// </summary>
		private int indexY1 = 0;
		/// <summary>
		/// Index of data selected for axis Y2.
		/// </summary>
		private int indexY2 = 0;
		/// <summary>
		/// Index of data selected for axis Y3.
		/// </summary>
		private int indexY3 = 0;
		/// <summary>
		/// Property accesseur for variable 'indexX'.
		/// </summary>
		public int IndexX
		{
			// Setting an index only stores it. The traces are rebuilt from it on the next
			// AddGraphData call or on a change of the X or Y column settings. Index 0 means no
			// column, and any other value n selects data column n-1.
			set
			{
				this.indexX = value;
			}
			get
			{
				return this.indexX;
			}
		}
		/// <summary>
		/// Property accesseur for variable 'indexY1'.
		/// </summary>
		public int IndexY1
		{
			// Same rules as IndexX. A Y index of 0 leaves its trace empty, because UpdateTrace
			// adds points only when y is greater than 0.
			set
			{
				this.indexY1 = value;
			}
			get
			{
				return this.indexY1;
			}
		}
		/// <summary>
		/// Property accesseur for variable 'indexY2'.
		/// </summary>
		public int IndexY2
		{
			set
			{
				this.indexY2 = value;
			}
			get
			{
				return this.indexY2;
			}
		}
		/// <summary>
		/// Property accesseur for variable 'indexY3'.
		/// </summary>
		public int IndexY3
		{
			set
			{
				this.indexY3 = value;
			}
			get
			{
				return this.indexY3;
			}
		}

		/// <summary>
		/// LVGraph graphic panel constructor.
		/// </summary>
		public LVGraphGraphicPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The three curves are created here rather than in OnLoad, so that AddGraphData can
			// rebuild them even before the panel has loaded. traces[0], [1] and [2] follow
			// indexY1, indexY2 and indexY3 in that order.
			this.traces[0] = new LVGraphicPointCurve();
			this.traces[1] = new LVGraphicPointCurve();
			this.traces[2] = new LVGraphicPointCurve();
		}
		/// <summary>
		/// Add LVGraph settings to the graph.
		/// </summary>
		public void AddGraphSetting()
		{
			// Add settings
			LVModule module = LVGraph.GetApp().Module;
			// Subscribes only the four column-selection settings. OnLoad attaches the same handler
			// to these four as well, and every subscription made adds one more call of
			// OnSettingsChanged for each change of that setting.
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			lvsettings[LVGraphSettings.Setting.XAxis].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YAxis1].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YAxis2].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YAxis3].SettingChanged += new EventHandler(OnSettingsChanged);
		}
		/// <summary>
		/// Update the graph units.
		/// </summary>
		/// <param name="units">Graph units.</param>
		public void AddGraphUnits(ArrayList units)
		{
			// Stores the caller's list reference. Entry n-1 is read as the unit text for column n.
			// The new units show up only when UpdateUnits next runs, which happens on an
			// axis-column or Scale change, not here.
			unitsList = units;
		}
		/// <summary>
		/// Add data to the graph.
		/// </summary>
		/// <param name="dataFromTable">Data to add.</param>
		public void AddGraphData(ArrayList dataFromTable)
		{
			// The list is kept by reference and read as one ArrayList per column. UpdateTrace
			// converts each cell with Convert.ToSingle.
			data = dataFromTable;
			// The traces must be rebuilt before UpdateAxisLimit, because the axis limits are
			// computed from the points now held by the traces.
			UpdateTrace(this.traces[0], indexX, indexY1);
			UpdateTrace(this.traces[1], indexX, indexY2);
			UpdateTrace(this.traces[2], indexX, indexY3);
			UpdateAxisLimit();
			// The refresh goes through LVThreadSafe, so the data can arrive from a thread other
			// than the one that owns the window.
			LVThreadSafe.Refresh(this);
		}
		
		/// <summary>
		/// Print graph.
		/// </summary>
		/// <param name="g">Graphics object.</param>
		public void Print(System.Drawing.Graphics g)
		{
			// Printing is handed to the drawing panel, which renders the same grids, axes, traces
			// and title that it paints on screen.
			this.graphicPanel.Print(g);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose. The base call runs in
			// both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.graphicPanel = new RaltaLia.Windows.Forms.LVGraphicPanel();
			this.SuspendLayout();
			// 
			// mHelp
			// 
			this.mHelpProvider.HelpNamespace = @"C:\Program Files\RaltaLia\Helps\DataTableNET0.chm";
			// 
			// graphicPanel
			// 
			this.graphicPanel.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.graphicPanel.BackColor = System.Drawing.SystemColors.Control;
			this.graphicPanel.EastPanelcolor = System.Drawing.SystemColors.Control;
			this.graphicPanel.EastPanelWidth = 40;
			this.graphicPanel.Location = new System.Drawing.Point(0, 0);
			this.graphicPanel.MainPanelcolor = System.Drawing.Color.White;
			this.graphicPanel.Name = "graphicPanel";
			this.graphicPanel.NorthPanelcolor = System.Drawing.SystemColors.Control;
			this.graphicPanel.NorthPanelWidth = 24;
			this.graphicPanel.ScalePanel = 1;
			this.graphicPanel.ScrollablePanel = false;
			this.graphicPanel.SelectableCurve = false;
			this.graphicPanel.Size = new System.Drawing.Size(1102, 885);
			this.graphicPanel.SouthPanelcolor = System.Drawing.SystemColors.Control;
			this.graphicPanel.SouthPanelWidth = 50;
			this.graphicPanel.TabIndex = 0;
			this.graphicPanel.WestPanelcolor = System.Drawing.SystemColors.Control;
			this.graphicPanel.WestPanelWidth = 60;
			this.graphicPanel.Load += new System.EventHandler(this.OnLoad);
			// 
			// LVGraphGraphicPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(1102, 885);
			this.CloseButton = false;
			this.ControlBox = false;
			this.Controls.Add(this.graphicPanel);
			this.HelpFileName = "DataTableNET0.chm";
			this.mHelpProvider.SetHelpKeyword(this, "html/Graph.htm");
			this.HelpKeyword = "html/Graph.htm";
			this.HelpNamespace = @"C:\Program Files\RaltaLia\Helps\DataTableNET0.chm";
			this.HelpNavigator = System.Windows.Forms.HelpNavigator.Topic;
			this.mHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LVGraphGraphicPanel";
			this.mHelpProvider.SetShowHelp(this, true);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Occurs when a settings has been modified.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Arguments for the event.</param>
		private void OnSettingsChanged(object sender, EventArgs e)
		{
			LVModule module = LVGraph.GetApp().Module;
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			// The sender must be an LVSetting, since its Id picks the case. The four column cases
			// also cast it to LVComboBoxSetting to turn the chosen value into a position. Ids with
			// no case are ignored.
			switch (((LVSetting)sender).Id)
			{
				case (int)LVGraphSettings.Setting.XAxis:
					// A new X column changes the horizontal values of all three curves, so all
					// three are rebuilt. Limits and units are refreshed afterwards, in that order.
					this.indexX = ((LVComboBoxSetting)sender).GetIndexFromValue(((LVSetting)sender).Value);
					UpdateTrace(this.traces[0], this.indexX, this.indexY1);
					UpdateTrace(this.traces[1], this.indexX, this.indexY2);
					UpdateTrace(this.traces[2], this.indexX, this.indexY3);
					UpdateAxisLimit();
					UpdateUnits();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YAxis1:
					this.indexY1 = ((LVComboBoxSetting)sender).GetIndexFromValue(((LVSetting)sender).Value);
					// Choosing position 0 hides the curve. It is rebuilt anyway, and UpdateTrace
					// leaves it empty for y = 0, so it drops out of the combined extent, since an
					// empty trace reports infinities.
					this.traces[0].DoDraw = this.indexY1 != 0;
					UpdateTrace(this.traces[0], this.indexX, this.indexY1);
					UpdateAxisLimit();
					UpdateUnits();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YAxis2:
					this.indexY2 = ((LVComboBoxSetting)sender).GetIndexFromValue(((LVSetting)sender).Value);
					this.traces[1].DoDraw = this.indexY2 != 0;
					UpdateTrace(this.traces[1], this.indexX, this.indexY2);
					UpdateAxisLimit();
					UpdateUnits();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YAxis3:
					this.indexY3 = ((LVComboBoxSetting)sender).GetIndexFromValue(((LVSetting)sender).Value);
					this.traces[2].DoDraw = this.indexY3 != 0;
					UpdateTrace(this.traces[2], this.indexX, this.indexY3);
					UpdateAxisLimit();
					UpdateUnits();
					LVThreadSafe.Refresh(this);					
					break;
				case (int)LVGraphSettings.Setting.GraphType:
					// Each graph type shows exactly one of the four grids, one horizontal axis and
					// one vertical axis. It rebinds all three traces to those two axes, so the
					// points are mapped by the scale being shown.
					if ((LVGraphSettings.GraphType)((LVSetting)sender).Value == LVGraphSettings.GraphType.LinLin)
					{
						this.graphicGrid.DoDraw = true;
						this.graphicAbLogGrid.DoDraw = false;
						this.graphicOrLogGrid.DoDraw = false;
						this.graphicLogGrid.DoDraw = false;

						this.graphicHAxis.DoDraw = true;
						this.graphicVAxis.DoDraw = true;
						this.graphicHLogAxis.DoDraw = false;
						this.graphicVLogAxis.DoDraw = false;
						this.traces[0].HorizontalAxis = this.graphicHAxis;
						this.traces[0].VerticalAxis = this.graphicVAxis;
						this.traces[1].HorizontalAxis = this.graphicHAxis;
						this.traces[1].VerticalAxis = this.graphicVAxis;
						this.traces[2].HorizontalAxis = this.graphicHAxis;
						this.traces[2].VerticalAxis = this.graphicVAxis;
					}
						//Linear - Logarithmic grid
					else if ((LVGraphSettings.GraphType)((LVSetting)sender).Value == LVGraphSettings.GraphType.LinLog)
					{
						this.graphicGrid.DoDraw = false;
						this.graphicAbLogGrid.DoDraw = true;
						this.graphicOrLogGrid.DoDraw = false;
						this.graphicLogGrid.DoDraw = false;

						this.graphicHAxis.DoDraw = false;
						this.graphicVAxis.DoDraw = true;
						this.graphicHLogAxis.DoDraw = true;
						this.graphicVLogAxis.DoDraw = false;
						// LinLog makes the horizontal direction logarithmic. The traces map X
						// through graphicHLogAxis, whose Min and Max UpdateGraph sets as decade
						// counts.
						this.traces[0].HorizontalAxis = this.graphicHLogAxis;
						this.traces[0].VerticalAxis = this.graphicVAxis;
						this.traces[1].HorizontalAxis = this.graphicHLogAxis;
						this.traces[1].VerticalAxis = this.graphicVAxis;
						this.traces[2].HorizontalAxis = this.graphicHLogAxis;
						this.traces[2].VerticalAxis = this.graphicVAxis;
					}
						//Logarithmic - linear grid
					else if ((LVGraphSettings.GraphType)((LVSetting)sender).Value == LVGraphSettings.GraphType.LogLin)
					{
						this.graphicGrid.DoDraw = false;
						this.graphicAbLogGrid.DoDraw = false;
						this.graphicOrLogGrid.DoDraw = true;
						this.graphicLogGrid.DoDraw = false;

						this.graphicHAxis.DoDraw = true;
						this.graphicVAxis.DoDraw = false;
						this.graphicHLogAxis.DoDraw = false;
						this.graphicVLogAxis.DoDraw = true;
						this.traces[0].HorizontalAxis = this.graphicHAxis;
						// LogLin is the mirror case: the vertical direction becomes logarithmic
						// and X stays linear.
						this.traces[0].VerticalAxis = this.graphicVLogAxis;
						this.traces[1].HorizontalAxis = this.graphicHAxis;
						this.traces[1].VerticalAxis = this.graphicVLogAxis;
						this.traces[2].HorizontalAxis = this.graphicHAxis;
						this.traces[2].VerticalAxis = this.graphicVLogAxis;
					}
						//Logarithmic - logarithmic grid
					else if ((LVGraphSettings.GraphType)((LVSetting)sender).Value == LVGraphSettings.GraphType.LogLog)
					{
						this.graphicGrid.DoDraw = false;
						this.graphicAbLogGrid.DoDraw = false;
						this.graphicOrLogGrid.DoDraw = false;
						this.graphicLogGrid.DoDraw = true;

						this.graphicHAxis.DoDraw = false;
						this.graphicVAxis.DoDraw = false;
						this.graphicHLogAxis.DoDraw = true;
						this.graphicVLogAxis.DoDraw = true;
						this.traces[0].HorizontalAxis = this.graphicHLogAxis;
						this.traces[0].VerticalAxis = this.graphicVLogAxis;
						this.traces[1].HorizontalAxis = this.graphicHLogAxis;
						this.traces[1].VerticalAxis = this.graphicVLogAxis;
						this.traces[2].HorizontalAxis = this.graphicHLogAxis;
						this.traces[2].VerticalAxis = this.graphicVLogAxis;
					}
					// UpdateAxisLimit always recomputes the limits of all four axes, shown or
					// hidden, so the newly shown pair is current after a switch.
					UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				// Scale decides which trace sets the axis limits in UpdateAxisLimit and whose
				// column supplies the vertical units in UpdateUnits, so both are redone.
				case (int)LVGraphSettings.Setting.Scale:
					UpdateAxisLimit();
					UpdateUnits();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.Display:
					LVGraphSettings.Display displaymode = (LVGraphSettings.Display)((LVSetting)sender).Value;
					for (int i = 0; i < this.traces.Length; ++i)
					{
						// CurvesAndDots turns both lines and points on. Curves turns on lines
						// only, and Dots turns on points only.
						this.traces[i].ShowCurves = (displaymode == LVGraphSettings.Display.Curves || displaymode == LVGraphSettings.Display.CurvesAndDots);
						this.traces[i].ShowPoints = (displaymode == LVGraphSettings.Display.Dots || displaymode == LVGraphSettings.Display.CurvesAndDots);
					}
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.BackgroundColor:
					// One colour fills every region of the drawing panel and the window behind it.
					// The value is unboxed as Color, so the setting must hold a Color.
					this.graphicPanel.BackColor = (Color)((LVSetting)sender).Value;
					this.graphicPanel.NorthPanelcolor = (Color)((LVSetting)sender).Value;
					this.graphicPanel.SouthPanelcolor = (Color)((LVSetting)sender).Value;
					this.graphicPanel.WestPanelcolor = (Color)((LVSetting)sender).Value;
					this.graphicPanel.EastPanelcolor = (Color)((LVSetting)sender).Value;
					this.graphicPanel.MainPanelcolor = (Color)((LVSetting)sender).Value;
					this.BackColor = (Color)((LVSetting)sender).Value;
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.FrameColor:
					// The frame colour goes to the linear grid's border and to the line colour of
					// all four axes.
					this.graphicGrid.BorderColor = (Color)((LVSetting)sender).Value;
					this.graphicHAxis.ItemColor = (Color)((LVSetting)sender).Value;
					this.graphicVAxis.ItemColor = (Color)((LVSetting)sender).Value;
					this.graphicHLogAxis.ItemColor = (Color)((LVSetting)sender).Value;
					this.graphicVLogAxis.ItemColor = (Color)((LVSetting)sender).Value;
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.TextsColor:
					this.graphicHAxis.TextColor = (Color)((LVSetting)sender).Value;
					this.graphicVAxis.TextColor = (Color)((LVSetting)sender).Value;
					this.graphicHLogAxis.TextColor = (Color)((LVSetting)sender).Value;
					this.graphicVLogAxis.TextColor = (Color)((LVSetting)sender).Value;
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.GridColor:
					this.graphicGrid.ItemColor = (Color)((LVSetting)sender).Value;
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.Trace1Color:
					// A trace uses one colour for both its line and its dots.
					this.traces[0].ItemColor = (Color)((LVSetting)sender).Value;
					this.traces[0].DotColor = (Color)((LVSetting)sender).Value;
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.Trace2Color:
					this.traces[1].ItemColor = (Color)((LVSetting)sender).Value;
					this.traces[1].DotColor = (Color)((LVSetting)sender).Value;
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.Trace3Color:
					this.traces[2].ItemColor = (Color)((LVSetting)sender).Value;
					this.traces[2].DotColor = (Color)((LVSetting)sender).Value;
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.XInversion:
					// The value is read back from the settings rather than from sender. Both refer
					// to the same XInversion setting here.
					if ((OnOffEnumFullText)lvsettings[LVGraphSettings.Setting.XInversion].Value == OnOffEnumFullText.Off)
					{
						InvertGraphX(false);
					}
					else
					{
						InvertGraphX(true);
					}
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.XScale:
					// Leaving Auto makes UpdateGraph take Min, Max and spacing from the XScaleMin,
					// XScaleMax and XInterval settings instead of from the data.
					this.xAxisAuto = ((AutoManualEnum)((LVSetting)sender).Value == AutoManualEnum.Auto);
					this.UpdateAxisLimit();					
					LVThreadSafe.Refresh(this);
					break;
				// The manual limits are re-read on each change. While xAxisAuto is true,
				// UpdateGraph does not read them.
				case (int)LVGraphSettings.Setting.XScaleMin:
					this.UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.XScaleMax:
					this.UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.XInterval:
					this.UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YScale:
					this.yAxisAuto = ((AutoManualEnum)((LVSetting)sender).Value == AutoManualEnum.Auto);
					this.UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YScaleMin:
					this.UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YScaleMax:
					this.UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YInterval:
					this.UpdateAxisLimit();
					LVThreadSafe.Refresh(this);
					break;
				// The three title settings are copied as strings from the settings, not from
				// sender.
				case (int)LVGraphSettings.Setting.GraphTitle:
					this.UpdateGraphTitle();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.XAxisTitle:
					this.UpdateXAxisTitle();
					LVThreadSafe.Refresh(this);
					break;
				case (int)LVGraphSettings.Setting.YAxisTitle:
					this.UpdateYAxisTitle();
					LVThreadSafe.Refresh(this);
					break;
			}
		}
		
		/// <summary>
		/// Occurs when the user control is loaded.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Arguments for the event.</param>
		private void OnLoad(object sender, EventArgs e)
		{
			// Add settings
			LVModule module = LVGraph.GetApp().Module;
			// Loading does the setup that needs the settings object and the created drawing panel.
			// Subscriptions, drawable construction and the final replay run in this order.
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			// The handlers are attached at load so each setting change updates this panel. The
			// colours are read directly below; the other loaded values are handed to
			// OnSettingsChanged at the end.
			lvsettings[LVGraphSettings.Setting.XAxis].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YAxis1].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YAxis2].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YAxis3].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.GraphType].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.Scale].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.Display].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.TextsColor].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.BackgroundColor].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.FrameColor].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.GridColor].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.Trace1Color].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.Trace2Color].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.Trace3Color].SettingChanged += new System.EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.XInversion].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.XScale].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.XScaleMin].SettingChanged += new System.EventHandler(this.OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.XScaleMax].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.XInterval].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YScale].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YScaleMin].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YScaleMax].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YInterval].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.GraphTitle].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.XAxisTitle].SettingChanged += new EventHandler(OnSettingsChanged);
			lvsettings[LVGraphSettings.Setting.YAxisTitle].SettingChanged += new EventHandler(OnSettingsChanged);
			// Colors	
			this.BackColor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicPanel.BackColor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicPanel.NorthPanelcolor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicPanel.SouthPanelcolor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicPanel.WestPanelcolor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicPanel.EastPanelcolor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicPanel.MainPanelcolor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			
			
			//Grid
			this.graphicGrid.VerticalDivisionNb = 10;
			this.graphicGrid.HorizontalDivisionNb = 8;
			this.graphicGrid.BackgroundColor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicGrid.BorderColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicGrid.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.GridColor].Value;
			this.graphicGrid.DoDraw = true;
			this.graphicPanel.AddDrawableToPanel(this.graphicGrid, Orientation.Principal);
			
			//Linear - Logarithmic grid
			this.graphicAbLogGrid.VerticalDivisionNb = 4;
			this.graphicAbLogGrid.VerticalSubDivisionNb = 9;
			this.graphicAbLogGrid.HorizontalDivisionNb = 8;
			this.graphicAbLogGrid.BackgroundColor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicAbLogGrid.BorderColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicAbLogGrid.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.GridColor].Value;
			this.graphicAbLogGrid.DoDraw = false;							
			this.graphicPanel.AddDrawableToPanel(this.graphicAbLogGrid, Orientation.Principal);
			
			//Logarithmic - linear grid
			this.graphicOrLogGrid.VerticalDivisionNb = 10;
			this.graphicOrLogGrid.HorizontalDivisionNb = 3;				
			this.graphicOrLogGrid.HorizontalSubDivisionNb = 9;
			this.graphicOrLogGrid.BackgroundColor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicOrLogGrid.BorderColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicOrLogGrid.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.GridColor].Value;
			this.graphicOrLogGrid.DoDraw = false;
			this.graphicPanel.AddDrawableToPanel(this.graphicOrLogGrid, Orientation.Principal);

			//Logarithmic - logarithmic grid
			this.graphicLogGrid.VerticalDivisionNb = 4;
			this.graphicLogGrid.VerticalSubDivisionNb = 9;
			this.graphicLogGrid.HorizontalDivisionNb = 3;
			this.graphicLogGrid.HorizontalSubDivisionNb = 9;
			this.graphicLogGrid.BackgroundColor = (Color)lvsettings[LVGraphSettings.Setting.BackgroundColor].Value;
			this.graphicLogGrid.BorderColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicLogGrid.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.GridColor].Value;
			this.graphicLogGrid.DoDraw = false;
			this.graphicPanel.AddDrawableToPanel(this.graphicLogGrid, Orientation.Principal);

			//Horizontal axis
			this.graphicHAxis.Min = 0;
			this.graphicHAxis.Max = 10;
			this.graphicHAxis.Spacing = 1;
			this.graphicHAxis.Orientation = Orientation.Above;
			this.graphicHAxis.ShowNumbers = true;
			this.graphicHAxis.ShowFirstNumber = true;
			this.graphicHAxis.ShowLastNumber = false;
			this.graphicHAxis.ShowUnits = true;
			this.graphicHAxis.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicHAxis.TextColor = (Color)lvsettings[LVGraphSettings.Setting.TextsColor].Value;
			this.graphicHAxis.DoDraw = true;
			this.graphicHAxis.ScaleFormat = "0.###";
			this.graphicPanel.AddDrawableToPanel(graphicHAxis, Orientation.Above);

			//Horizontal logarithmic axis
			this.graphicHLogAxis.Min = 0;
			this.graphicHLogAxis.Max = 4;
			this.graphicHLogAxis.Spacing = 1;
			this.graphicHLogAxis.SubSpacing = 9;
			this.graphicHLogAxis.Orientation = Orientation.Above;
			this.graphicHLogAxis.ShowNumbers = false;
			this.graphicHLogAxis.ShowFirstNumber = true;
			this.graphicHLogAxis.ShowLastNumber = true;
			this.graphicHLogAxis.ShowUnits = true;
			this.graphicHLogAxis.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicHLogAxis.TextColor = (Color)lvsettings[LVGraphSettings.Setting.TextsColor].Value;
			this.graphicHLogAxis.DoDraw = false;
			this.graphicPanel.AddDrawableToPanel(graphicHLogAxis, Orientation.Above);
			
			//Vertical axis
			this.graphicVAxis.Min = 0;
			this.graphicVAxis.Max = 8;
			this.graphicVAxis.Spacing = 1;
			this.graphicVAxis.Orientation = Orientation.Left;
			this.graphicVAxis.ShowNumbers = true;
			this.graphicVAxis.ShowFirstNumber = true;
			this.graphicVAxis.ShowLastNumber = false;
			this.graphicVAxis.ShowUnits = true;
			this.graphicVAxis.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicVAxis.TextColor = (Color)lvsettings[LVGraphSettings.Setting.TextsColor].Value;
			this.graphicVAxis.DoDraw = true;
			this.graphicVAxis.ScaleFormat = "0.###";
			this.graphicPanel.AddDrawableToPanel(this.graphicVAxis, Orientation.Left);
			
			//Vertical logarithmic axis		
			this.graphicVLogAxis.Min = 0;
			this.graphicVLogAxis.Max = 3;
			this.graphicVLogAxis.Spacing = 1;
			this.graphicVLogAxis.SubSpacing = 9;
			this.graphicVLogAxis.Orientation = Orientation.Left;
			this.graphicVLogAxis.ShowNumbers = false;
			this.graphicVLogAxis.ShowFirstNumber = true;
			this.graphicVLogAxis.ShowLastNumber = true;
			this.graphicVLogAxis.ShowUnits = true;
			this.graphicVLogAxis.ItemColor = (Color)lvsettings[LVGraphSettings.Setting.FrameColor].Value;
			this.graphicVLogAxis.TextColor = (Color)lvsettings[LVGraphSettings.Setting.TextsColor].Value;
			this.graphicVLogAxis.DoDraw = false;
			this.graphicPanel.AddDrawableToPanel(this.graphicVLogAxis, Orientation.Left);

			//Trace1
			this.traces[0].HorizontalAxis = this.graphicHAxis;
			this.traces[0].VerticalAxis = this.graphicVAxis;
			this.traces[0].ShowPoints = false;
			this.traces[0].DoDraw = false;
			this.traces[0].ItemColor = (Color)lvsettings[LVGraphSettings.Setting.Trace1Color].Value;
			this.traces[0].DotColor = (Color)lvsettings[LVGraphSettings.Setting.Trace1Color].Value;
			this.traces[0].DotRadius = 1.6f;
			this.graphicPanel.AddDrawableToPanel(this.traces[0], Orientation.Principal);

			//Trace2
			this.traces[1].HorizontalAxis = this.graphicHAxis;
			this.traces[1].VerticalAxis = this.graphicVAxis;
			this.traces[1].ShowPoints = false;
			this.traces[1].DoDraw = false;
			this.traces[1].ItemColor = (Color)lvsettings[LVGraphSettings.Setting.Trace2Color].Value;
			this.traces[1].DotColor = (Color)lvsettings[LVGraphSettings.Setting.Trace2Color].Value;
			this.traces[1].DotRadius = 1.6f;
			this.graphicPanel.AddDrawableToPanel(this.traces[1], Orientation.Principal);
			
			//Trace3
			this.traces[2].HorizontalAxis = this.graphicHAxis;
			this.traces[2].VerticalAxis = this.graphicVAxis;
			this.traces[2].ShowPoints = false;
			this.traces[2].DoDraw = false;
			this.traces[2].ItemColor = (Color)lvsettings[LVGraphSettings.Setting.Trace3Color].Value;
			this.traces[2].DotColor = (Color)lvsettings[LVGraphSettings.Setting.Trace3Color].Value;
			this.traces[2].DotRadius = 1.6f;
			this.graphicPanel.AddDrawableToPanel(this.traces[2], Orientation.Principal);
			
			//Graph title
			this.graphicTitle.Text = "";
			this.graphicTitle.DoDraw = true;
			this.graphicPanel.AddDrawableToPanel(this.graphicTitle, Orientation.North);

			// Each replay runs the handler as if that setting had just changed, so the drawables
			// built above take the stored graph type, display mode, inversion, scale modes and
			// titles. The column, Scale and colour settings are not replayed here.
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.GraphType], EventArgs.Empty);
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.Display], EventArgs.Empty);
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.XInversion], EventArgs.Empty);
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.XScale], EventArgs.Empty);
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.YScale], EventArgs.Empty);
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.GraphTitle], EventArgs.Empty);
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.XAxisTitle], EventArgs.Empty);
			OnSettingsChanged(lvsettings[LVGraphSettings.Setting.YAxisTitle], EventArgs.Empty);
		}
		/// <summary>
		/// Update the trace.
		/// </summary>
		/// <param name="trace">Trace that needs to be updated.</param>
		/// <param name="x">Selected data index for the 'X' axis.</param>
		/// <param name="y">Selected data index for the 'Y' axis.</param>
		private void UpdateTrace(LVGraphicCurve trace, int x, int y)
		{
			// The trace is cleared first, so when the column checks fail it ends up empty rather
			// than keeping old points.
			int length = 0;
			trace.ClearData();

			// With x = 0 there is no X column, and each value is plotted against its 1-based row
			// number. Column y = 2 gives points (1, v0), (2, v1), and so on from data[1].
			if (x == 0)
			{
				// The column must exist: with 3 columns, y may be 1 to 3. With y = 0 nothing is
				// added.
				if (data.Count > y - 1 && y > 0)
				{
					for (int j = 0; j < ((ArrayList)data[y - 1]).Count; j++)
					{
						try
						{
							trace.AddData(j+1, Convert.ToSingle(((ArrayList)data[y - 1])[j]));
						}
						catch
						{
							try
							{
								// A cell that cannot be converted is replaced by the mean of its
								// two neighbours, for example 4 and 6 give 5. At the first or last
								// row, or if a neighbour also fails to convert, the inner catch
								// adds 0 instead.
								trace.AddData(j+1, (Convert.ToSingle(((ArrayList)data[y - 1])[j - 1]) + Convert.ToSingle(((ArrayList)data[y - 1])[j + 1]))/2);
      						}
							catch
							{
								trace.AddData(j+1, 0);
							}
						}
					}
				}
			}
			else
			{
				// In X-Y mode both columns are read row by row. Only y is tested for being above
				// 0, since this branch is reached with x not equal to 0.
				if (data.Count > x - 1 && data.Count > y - 1 && y > 0)
				{
					// Only rows present in both columns are plotted. For example, 10 X values and
					// 7 Y values give 7 points.
					if (((ArrayList)data[x - 1]).Count < ((ArrayList)data[y - 1]).Count)
					{
						length = ((ArrayList)data[x - 1]).Count;
					}
					else
					{
						length = ((ArrayList)data[y - 1]).Count;
					}
					for (int j = 0; j < length; j++)
					{
						try
						{
							trace.AddData(Convert.ToSingle(((ArrayList)data[x - 1])[j]), Convert.ToSingle(((ArrayList)data[y - 1])[j]));
						}
						catch
						{
							// A row where either cell fails to convert is plotted at the origin,
							// so the point count stays equal to the row count.
							trace.AddData(0, 0);
						}
					}
				}
			}
		}
		/// <summary>
		/// Gets the maximum of a trace.
		/// </summary>
		/// <param name="trace">Trace to get the maximum of.</param>
		/// <returns>Maximum.</returns>
		private PointF GetTraceMax(LVGraphicCurve trace)
		{
			// The start values of negative infinity are replaced by the first point. An empty
			// trace returns them unchanged, and UpdateGraph reads that as nothing to scale to. X
			// and Y are found independently, so the result need not be a point of the trace.
			PointF ptMaxTrace = new PointF(float.NegativeInfinity, float.NegativeInfinity);

			for (int i = 0; i < trace.Data.Count; ++i)
			{
				if (((PointF)trace.Data[i]).X > ptMaxTrace.X)
				{
					ptMaxTrace.X = ((PointF)trace.Data[i]).X;
				}
				if (((PointF)trace.Data[i]).Y > ptMaxTrace.Y)
				{
					ptMaxTrace.Y = ((PointF)trace.Data[i]).Y;
				}
			}
			return ptMaxTrace;
		}
		/// <summary>
		/// Gets the minimum of a trace.
		/// </summary>
		/// <param name="trace">Trace to get the minimum of.</param>
		/// <returns>Minimum.</returns>
		private PointF GetTraceMin(LVGraphicCurve trace)
		{
			// Mirror of GetTraceMax, starting from positive infinity. For points (1,5) and (3,2)
			// it returns (1,2).
			PointF ptMinTrace = new PointF(float.PositiveInfinity,float.PositiveInfinity);
			for (int i = 0; i < trace.Data.Count; ++i)
			{
				if (((PointF)trace.Data[i]).X < ptMinTrace.X)
				{
					ptMinTrace.X = ((PointF)trace.Data[i]).X;
				}
				if (((PointF)trace.Data[i]).Y < ptMinTrace.Y)
				{
					ptMinTrace.Y = ((PointF)trace.Data[i]).Y;
				}
			}
			return ptMinTrace;
		}
		/// <summary>
		/// Update the axis limit and the graph.
		/// </summary>
		private void UpdateAxisLimit()
		{
			LVModule module = LVGraph.GetApp().Module;
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			PointF ptMin;
			PointF ptMax;
			// Trace1, Trace2 and Trace3 scale the axes to that trace alone. Any other value
			// scales them to the combined extent of all three traces.
			if ((LVGraphSettings.Scale)lvsettings[LVGraphSettings.Setting.Scale].Value == LVGraphSettings.Scale.Trace1)
			{
				ptMax = GetTraceMax(this.traces[0]);
				ptMin = GetTraceMin(this.traces[0]);
			}
			else if ((LVGraphSettings.Scale)lvsettings[LVGraphSettings.Setting.Scale].Value == LVGraphSettings.Scale.Trace2)
			{
				ptMax = GetTraceMax(this.traces[1]);
				ptMin = GetTraceMin(this.traces[1]);
			}
			else if ((LVGraphSettings.Scale)lvsettings[LVGraphSettings.Setting.Scale].Value == LVGraphSettings.Scale.Trace3)
			{
				ptMax = GetTraceMax(this.traces[2]);
				ptMin = GetTraceMin(this.traces[2]);
			}
			else
			{
				// Combined extent: the smallest minimum and largest maximum over the three traces,
				// per coordinate. An empty trace's infinities never win against real points.
				PointF[] ptMinTraces = new PointF[3];
				PointF[] ptMaxTraces = new PointF[3];
				ptMaxTraces[0] = GetTraceMax(this.traces[0]);
				ptMinTraces[0] = GetTraceMin(this.traces[0]);
				ptMaxTraces[1] = GetTraceMax(this.traces[1]);
				ptMinTraces[1] = GetTraceMin(this.traces[1]);
				ptMaxTraces[2] = GetTraceMax(this.traces[2]);
				ptMinTraces[2] = GetTraceMin(this.traces[2]);
				
				ptMin = ptMinTraces[0];
				ptMax = ptMaxTraces[0];
				for (int i = 1; i < ptMinTraces.Length; ++i)
				{
					if (ptMinTraces[i].X < ptMin.X)
					{
						ptMin.X = ptMinTraces[i].X;
					}
					if (ptMinTraces[i].Y < ptMin.Y)
					{
						ptMin.Y = ptMinTraces[i].Y;
					}
					if (ptMaxTraces[i].X > ptMax.X)
					{
						ptMax.X = ptMaxTraces[i].X;
					}
					if (ptMaxTraces[i].Y > ptMax.Y)
					{
						ptMax.Y = ptMaxTraces[i].Y;
					}
				}
			}
			
			// UpdateGraph applies these bounds only to axes in auto mode. For example, if all
			// three traces are empty, ptMin is positive infinity and ptMax is negative infinity,
			// so auto axes keep their limits.
			this.UpdateGraph(ptMin, ptMax);
		}
		/// <summary>
		/// Update the units for the axis.
		/// </summary>
		private void UpdateUnits()
		{
			LVModule module = LVGraph.GetApp().Module;
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			// The Scale setting is read again here to pick which Y column gives the vertical
			// units.
			LVGraphSettings.Scale scale = (LVGraphSettings.Scale)lvsettings[LVGraphSettings.Setting.Scale].Value;
			
			int indexY = 0;
			// The vertical units follow the trace chosen by Scale. Any value other than Trace1
			// or Trace2 takes Y3's column, including the combined setting.
			if (scale == LVGraphSettings.Scale.Trace1)
			{
				indexY = this.indexY1;
			}
			else if (scale == LVGraphSettings.Scale.Trace2)
			{
				indexY = this.indexY2;
			}
			else
			{
				indexY = this.indexY3;
			}
			
			// A unit is looked up only for positions 1 to unitsList.Count. Position 0, or a
			// position past the end of the list, clears the units to an empty string instead of
			// failing.
			if (this.indexX > 0 && this.indexX <= unitsList.Count)
			{
				this.graphicHAxis.Units = (String)unitsList[this.indexX - 1];
				this.graphicHLogAxis.Units = (String)unitsList[this.indexX - 1];
			}
			else
			{
				this.graphicHAxis.Units = "";
				this.graphicHLogAxis.Units = "";
			}
			if (indexY > 0 && indexY <= unitsList.Count)
			{
				this.graphicVAxis.Units = (String)unitsList[indexY - 1];
				this.graphicVLogAxis.Units = (String)unitsList[indexY - 1];
			}
			else
			{
				this.graphicVAxis.Units = "";
				this.graphicVLogAxis.Units = "";
			}
		}
		/// <summary>
		/// Invert the X axis.
		/// </summary>
		/// <param name="invert">True to invert the X axis.</param>
		private void InvertGraphX(bool invert)
		{
			// Inversion goes to both horizontal axes and to the two grids drawn with the
			// horizontal log axis, AbLog for LinLog and Log for LogLog. The flags are set whether
			// or not those items are shown.
			this.graphicHAxis.Invert = invert;
			this.graphicHLogAxis.Invert = invert;
			this.graphicAbLogGrid.InvertX = invert;
			this.graphicLogGrid.InvertX = invert;
		}
		/// <summary>
		/// Update the graph.
		/// </summary>
		/// <param name="ptMin">Point minimum.</param>
		/// <param name="ptMax">Point maximum.</param>
		private void UpdateGraph(PointF ptMin, PointF ptMax)
		{
			// The order matters: limits are set first, then Max is snapped to a whole number of
			// spacings, and the grid division counts are taken from the snapped values.
			int divisionNb;
			// Update graph
			LVModule module = LVGraph.GetApp().Module;
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			// With no point to scale to (an empty trace reports infinities), an auto axis keeps
			// its limits.
			if (this.xAxisAuto && ptMin.X <= ptMax.X)
			{
				// The spacing is the range divided by SPACING_FACTOR, truncated, with 0 raised to
				// 1. For example, X from 3 to 87 gives 84 / 20 = 4.2, so the spacing is 4. A range
				// under 20, including a single point, gives spacing 1.
				this.graphicHAxis.Spacing = ((int)((ptMax.X - ptMin.X)/SPACING_FACTOR) == 0 ? 1 : (int)((ptMax.X-ptMin.X)/SPACING_FACTOR));
				// Casting to int truncates toward zero. For a positive maximum one spacing is
				// added: 87 / 4 = 21.75 gives 21, plus 1, so Max is 88. An exact multiple such as
				// 80 still gains a step and becomes 84. For a negative maximum, truncation alone
				// already rounds upward: -2.5 with spacing 1 gives -2.
				if (ptMax.X < 0)
				{
					this.graphicHAxis.Max = this.graphicHAxis.Spacing * ((int)(ptMax.X / this.graphicHAxis.Spacing));
				}
				else
				{
					this.graphicHAxis.Max = this.graphicHAxis.Spacing * ((int)(ptMax.X / this.graphicHAxis.Spacing) + 1);
				}
				// For the minimum it is the reverse: a positive value truncates downward, 3 / 4
				// gives 0, so Min is 0. A negative one needs one extra step: -7.5 with spacing 1
				// gives -7, then -1, so Min is -8.
				if (ptMin.X < 0)
				{
					this.graphicHAxis.Min = (((int)(ptMin.X / this.graphicHAxis.Spacing))-1) * this.graphicHAxis.Spacing;
				}
				else
				{
					this.graphicHAxis.Min = (((int)(ptMin.X / this.graphicHAxis.Spacing))) * this.graphicHAxis.Spacing;
				}
				// The log axis Max is the number of whole decades plus one, with Min fixed at 0.
				// For example, a maximum of 87 gives log10 = 1.94, truncated to 1, so Max is 2.
				this.graphicHLogAxis.Max = ((int)System.Math.Log10(ptMax.X)) + 1;
				this.graphicHLogAxis.Min = 0;
			}
			else if (!this.xAxisAuto)
			{
				// The settings values are unboxed as float, so these settings must hold float
				// values. The log axis Max is derived from the manual linear Max the same way, so
				// a manual Max of 12 gives 2.
				this.graphicHAxis.Max = (float)lvsettings[LVGraphSettings.Setting.XScaleMax].Value;
				this.graphicHAxis.Min = (float)lvsettings[LVGraphSettings.Setting.XScaleMin].Value;
				this.graphicHAxis.Spacing = (float)lvsettings[LVGraphSettings.Setting.XInterval].Value;
				this.graphicHLogAxis.Max = ((int)System.Math.Log10(this.graphicHAxis.Max)) + 1;
				this.graphicHLogAxis.Min = 0;
			}

			if (this.yAxisAuto && ptMin.Y <= ptMax.Y)
			{
				this.graphicVAxis.Spacing = ((int)((ptMax.Y - ptMin.Y)/SPACING_FACTOR) == 0 ? 1 : (int)((ptMax.Y-ptMin.Y)/SPACING_FACTOR));
				if (ptMax.Y < 0)
				{
					this.graphicVAxis.Max = this.graphicVAxis.Spacing * ((int)(ptMax.Y / this.graphicVAxis.Spacing));
				}
				else
				{
					this.graphicVAxis.Max = this.graphicVAxis.Spacing * ((int)(ptMax.Y / this.graphicVAxis.Spacing) + 1);
				}
				if (ptMin.Y < 0)
				{
					this.graphicVAxis.Min = (((int)(ptMin.Y / this.graphicVAxis.Spacing))-1) * this.graphicVAxis.Spacing;
				}
				else
				{
					this.graphicVAxis.Min = (((int)(ptMin.Y / this.graphicVAxis.Spacing))) * this.graphicVAxis.Spacing;
				}
				this.graphicVLogAxis.Max = ((int)System.Math.Log10(ptMax.Y)) + 1;
				this.graphicVLogAxis.Min = 0;
			}
			else if (!this.yAxisAuto)
			{
				this.graphicVAxis.Max = (float)lvsettings[LVGraphSettings.Setting.YScaleMax].Value;
				this.graphicVAxis.Min = (float)lvsettings[LVGraphSettings.Setting.YScaleMin].Value;
				this.graphicVAxis.Spacing = (float)lvsettings[LVGraphSettings.Setting.YInterval].Value;
				this.graphicVLogAxis.Max = ((int)System.Math.Log10(this.graphicVAxis.Max)) + 1;
				this.graphicVLogAxis.Min = 0;
			}
			// The division count is rounded up, and Max is then moved to land exactly on a
			// division. For example, manual Min 0, Max 10 and interval 3 give ceil(10 / 3) = 4
			// divisions, and Max becomes 12. Auto values usually divide exactly: 0 to 88 by 4
			// gives 22.
			divisionNb = (int)System.Math.Ceiling((this.graphicVAxis.Max - this.graphicVAxis.Min) / this.graphicVAxis.Spacing);
			this.graphicGrid.HorizontalDivisionNb = divisionNb;
			this.graphicVAxis.Max = divisionNb * this.graphicVAxis.Spacing + this.graphicVAxis.Min;

			divisionNb = (int)System.Math.Ceiling((this.graphicHAxis.Max - this.graphicHAxis.Min)/this.graphicHAxis.Spacing);
			this.graphicGrid.VerticalDivisionNb = divisionNb;
			this.graphicHAxis.Max = divisionNb * this.graphicHAxis.Spacing + this.graphicHAxis.Min;

			// The linear side of each mixed grid is counted from the snapped linear limits, so
			// these counts agree with the linear grid. In the example above the count is (12 - 0)
			// / 3 = 4.
			this.graphicOrLogGrid.HorizontalDivisionNb = (int)this.graphicVLogAxis.Max;
			this.graphicOrLogGrid.VerticalDivisionNb = (int)((this.graphicHAxis.Max - this.graphicHAxis.Min) / this.graphicHAxis.Spacing);
			this.graphicAbLogGrid.HorizontalDivisionNb = (int)((this.graphicVAxis.Max - this.graphicVAxis.Min) / this.graphicVAxis.Spacing);
			// The log-side division counts are the log axes' Max, auto or manual, so the grid
			// decades line up with the axis.
			this.graphicAbLogGrid.VerticalDivisionNb = (int)this.graphicHLogAxis.Max;

			this.graphicLogGrid.HorizontalDivisionNb = (int)this.graphicVLogAxis.Max;
			this.graphicLogGrid.VerticalDivisionNb = (int)this.graphicHLogAxis.Max;
		}
		/// <summary>
		/// Update the graph title.
		/// </summary>
		private void UpdateGraphTitle()
		{
			// The setting value is cast to String. A null value leaves the title text null.
			LVModule module = LVGraph.GetApp().Module;
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			this.graphicTitle.Text = (String)lvsettings[LVGraphSettings.Setting.GraphTitle].Value;
		}
		/// <summary>
		/// Update the X axis title.
		/// </summary>
		private void UpdateXAxisTitle()
		{
			LVModule module = LVGraph.GetApp().Module;
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			// Both horizontal axes receive the title, so it stays visible after the graph type
			// switches between the linear and the log axis.
			this.graphicHAxis.Text = (String)lvsettings[LVGraphSettings.Setting.XAxisTitle].Value;
			this.graphicHLogAxis.Text = (String)lvsettings[LVGraphSettings.Setting.XAxisTitle].Value;
		}
		/// <summary>
		/// Update the Y axis title.
		/// </summary>
		private void UpdateYAxisTitle()
		{
			LVModule module = LVGraph.GetApp().Module;
			LVGraphSettings lvsettings = (LVGraphSettings)module.Settings;
			// Same as the X title: both vertical axes are updated, and only the one shown for the
			// current graph type is drawn.
			this.graphicVAxis.Text = (String)lvsettings[LVGraphSettings.Setting.YAxisTitle].Value;
			this.graphicVLogAxis.Text = (String)lvsettings[LVGraphSettings.Setting.YAxisTitle].Value;
		}
	}
}
