// Stand-in for the docking library (namespace WeifenLuo.WinFormsUI.Docking) of the maker's own
// build: only the members that the graph instrument calls. A content shown in a DockPanel is a
// non-top-level form docked in it: Document fills, DockRight sits on the right at
// DockRightPortion of the panel's width. Closing a content from its caption hides it.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
	public enum DockState { Document, DockRight }

	[Flags]
	public enum DockAreas { Float = 1, DockLeft = 2, DockRight = 4, DockTop = 8, DockBottom = 16, Document = 32 }

	public enum DocumentStyle { DockingSdi }

	public class DockPanel : Panel
	{
		public object ActiveAutoHideContent { get; set; }
		public double DockRightPortion { get; set; } = 0.25;
		public bool DockTabStatusDocument { get; set; }
		public bool DockTabStatusToolWindow { get; set; }
		public DocumentStyle DocumentStyle { get; set; }
	}

	public class DockContent : Form
	{
		protected HelpProvider mHelpProvider = new HelpProvider();
		private bool mIsHidden = true;

		public DockAreas DockAreas { get; set; }
		public bool CloseButton { get; set; } = true;
		public string HelpFileName { get; set; }
		public string HelpKeyword { get; set; }
		public string HelpNamespace { get; set; }
		public HelpNavigator HelpNavigator { get; set; }

		public bool IsHidden
		{
			get { return mIsHidden; }
		}

		public void Show(DockPanel dockPanel, DockState dockState)
		{
			TopLevel = false;
			ControlBox = CloseButton;
			MinimizeBox = false;
			MaximizeBox = false;
			dockPanel.Controls.Add(this);
			if (dockState == DockState.Document)
			{
				FormBorderStyle = FormBorderStyle.None;
				Dock = DockStyle.Fill;
				BringToFront();
			}
			else
			{
				Width = (int)(dockPanel.Width * dockPanel.DockRightPortion);
				Dock = DockStyle.Right;
				SendToBack();
			}
			Show();
		}

		protected override void SetVisibleCore(bool value)
		{
			mIsHidden = !value;
			base.SetVisibleCore(value);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (!TopLevel && !e.Cancel)
			{
				e.Cancel = true;
				Hide();
			}
		}
	}
}
