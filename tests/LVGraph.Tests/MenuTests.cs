/*
 * Drives the running graph's menus and checks what each item changes. Every click, check read and
 * dialog step is marshalled onto the graph's UI thread through GraphApp.Run, because the form and
 * its menu belong to that thread. The tests cover the View toggles for the toolbar and settings
 * panel, and the options dialog writing titles into both the settings and the graphic panel. They
 * also cover the help message and about box, the web items passed to the system opener, and a
 * language switch. All tests share the one graph GraphApp starts, so several of them put back what
 * they change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Windows.Forms;
using Xunit;
using Setting = RaltaLia.Instruments.LVGraph.LVGraphSettings.Setting;

namespace RaltaLia.Instruments.LVGraph.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// Finds the item by its text anywhere in the menu tree and clicks it on the UI thread;
		/// Invoke waits until the click handler returns.
		/// </summary>
		private static void Click(string text)
		{
			GraphApp.Run(() => GraphApp.Menu(text).PerformClick());
		}

		private static bool Checked(string text)
		{
			return GraphApp.Run(() => GraphApp.Menu(text).Checked);
		}

		/// <summary>
		/// Clicks the item while the dialog that it opens is handled, then closes that dialog if it
		/// is still open.
		/// </summary>
		private static void ClickThroughDialog<T>(string text, Action<T> handle) where T : Form
		{
			// Declared before it is assigned so the lambda can queue itself again.
			Action whenShown = null;
			whenShown = () =>
			{
				// A modal dialog runs its own message loop on the UI thread, so queued calls keep
				// running while it is open; the last open, visible modal form of type T is the one
				// the click opened.
				T dialog = Application.OpenForms.OfType<T>().LastOrDefault(form => form.Modal && form.Visible);
				if (dialog == null)
				{
					// Not shown yet, so it requeues and looks again on a later pass of the message
					// loop instead of blocking that loop.
					GraphApp.Form.BeginInvoke(whenShown);
					return;
				}
				handle(dialog);
				// The handler may already have closed the dialog through OK or Cancel; otherwise
				// closing it here lets ShowDialog return so the Run call below can finish.
				if (dialog.Visible)
				{
					dialog.Close();
				}
			};
			GraphApp.Run(() =>
			{
				// Queued before the click so it runs from inside the dialog's modal loop;
				// PerformClick does not return until the dialog closes.
				GraphApp.Form.BeginInvoke(whenShown);
				GraphApp.Menu(text).PerformClick();
			});
		}

		[Fact]
		public void ViewItemsHideAndShowToolbarAndSettingsWithTheirChecks()
		{
			ToolStrip toolbar = GraphApp.Field<ToolStrip>(GraphApp.Form, "lvToolStrip");
			Click("Toolbar");
			// Visibility is read on the UI thread; one click must turn off both the toolbar and
			// the item's check, and the second click must turn both back on.
			Assert.False(GraphApp.Run(() => toolbar.Visible) || Checked("Toolbar"));
			Click("Toolbar");
			Assert.True(GraphApp.Run(() => toolbar.Visible) && Checked("Toolbar"));

			LVGraphSettingsPanel panel = GraphApp.App.Module.SettingsPanel;
			Click("Settings");
			Assert.True(panel.IsHidden);
			Assert.False(Checked("Settings"));
			Click("Settings");
			Assert.False(panel.IsHidden);

			// Closed from its own caption, the panel hides and the View menu's check follows.
			GraphApp.Run(() => panel.Close());
			Assert.True(panel.IsHidden && !panel.IsDisposed);
			// Raises the View menu's popup through reflection, as opening the menu would, so the
			// Settings check is read after the menu has refreshed it.
			GraphApp.Run(() => typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(GraphApp.Menu("View"), new object[] { EventArgs.Empty }));
			Assert.False(Checked("Settings"));
			Click("Settings");
			Assert.False(panel.IsHidden);
		}

		[Fact]
		public void GraphOptionsWriteTheTitlesOnOkAndNothingOnCancel()
		{
			ClickThroughDialog<LVGraphOptionsForm>("&Graph...", dialog =>
			{
				// The boxes are taken top to bottom: graph title, X axis title, Y axis title, as
				// the assertions below match them.
				TextBox[] boxes = dialog.Controls.OfType<TextBox>().OrderBy(box => box.Top).ToArray();
				boxes[0].Text = "Pressure run";
				boxes[1].Text = "time";
				boxes[2].Text = "p";
				dialog.Controls.OfType<Button>().First(button => button.Text == "OK").PerformClick();
			});
			Assert.Equal("Pressure run", GraphApp.Settings[Setting.GraphTitle].Value);
			// The X title is checked on the panel's log horizontal axis, and the graph title on
			// the panel's title, not only in the settings.
			Assert.Equal("time", GraphApp.Field<LVGraphicAxis>(GraphApp.Form.GraphGraphicPanel, "graphicHLogAxis").Text);
			Assert.Equal("Pressure run", GraphApp.Field<LVGraphicTitle>(GraphApp.Form.GraphGraphicPanel, "graphicTitle").Text);
			Assert.Equal("p", GraphApp.Settings[Setting.YAxisTitle].Value);
			// OK gives the graph window back, so it can close.
			Assert.True(GraphApp.Run(() => GraphApp.Form.Enabled));

			ClickThroughDialog<LVGraphOptionsForm>("&Graph...", dialog =>
			{
				// First() is the first box in control order; whichever box it is, Cancel must
				// leave the title from the first dialog in place.
				dialog.Controls.OfType<TextBox>().First().Text = "other";
				dialog.Controls.OfType<Button>().First(button => button.Text == "Cancel").PerformClick();
			});
			Assert.Equal("Pressure run", GraphApp.Settings[Setting.GraphTitle].Value);
		}

		[Fact]
		public void HelpShowsItsMessageAndTheAboutBoxTheVersionAndYears()
		{
			string message = null;
			// Only the caption of the plain modal form is kept, to compare with the translated
			// string.
			ClickThroughDialog<Form>("Content and Index", dialog => message = dialog.Text);
			Assert.Equal(Strings("LKEY_185"), message);

			LVAboutForm about = null;
			ClickThroughDialog<LVAboutForm>("About Graph", dialog => about = dialog);
			Assert.Equal("2008, " + DateTime.Now.Year, about.Year);
			// The version is the graph assembly's version cut to three parts.
			Assert.Equal(typeof(LVGraph).Assembly.GetName().Version.ToString(3), about.Version);
			Assert.Equal(Strings("LKEY_155"), about.SoftName);
		}

		private static string Strings(string key)
		{
			// Reads a key from the graph assembly's translation resources, so the expected texts
			// follow the active language.
			return RaltaLia.Localization.LVLanguage.GetTranslateResManager(typeof(LVGraph).Assembly).GetString(key);
		}

		[Fact]
		public void WebItemsHandTheHomePageAndASupportMailToTheSystemOpener()
		{
			// A fake xdg-open in a fresh temp folder appends each argument it gets to a record
			// file, so the test sees what the items hand to the system opener.
			string folder = Path.Combine(Path.GetTempPath(), "lvgraph-opener-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			string record = Path.Combine(folder, "opened");
			File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + record + "'\n");
			// The script must be executable before the PATH lookup will use it.
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(folder, "xdg-open")).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// Putting the folder first makes the fake opener win the lookup; ':' is the Unix path
			// separator.
			Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
			try
			{
				Click("&RaltaLia Home Page");
				Click("&Contact Technical Support");
				// The opener runs in other processes and may finish after the clicks return, so
				// this polls up to 100 times at 50 ms (5 s) for two lines.
				for (int i = 0; i < 100 && (!File.Exists(record) || File.ReadAllLines(record).Length < 2); i++)
				{
					Thread.Sleep(50);
				}
				// Sorted, because the two launches can finish in either order.
				Assert.Equal(new[] { "http://www.vendor.example", "mailto:support@vendor.example" }, File.ReadAllLines(record).OrderBy(line => line));
			}
			finally
			{
				// Restored for the other tests in this process.
				Environment.SetEnvironmentVariable("PATH", path);
			}
		}

		[Fact]
		public void LanguageSwitchTranslatesTheWindowAgainAndKeepsTheLanguage()
		{
			IWindowsFormProxy proxy = new LVGraphFormProxy(GraphApp.Form);
			// The captions are blanked with "?" first, so the checks below show that the window
			// was translated again.
			GraphApp.Run(() => { GraphApp.Menu("File").Text = "?"; GraphApp.App.Module.SettingsPanel.Text = "?"; });
			proxy.SetLanguage("fr");
			try
			{
				Assert.Equal("fr", GraphApp.App.Settings[0].Value);
				// Finding "File" again shows that the caption blanked above was rewritten.
				Assert.NotNull(GraphApp.Menu("File"));
				Assert.Equal(Strings("LKEY_175"), GraphApp.Run(() => GraphApp.App.Module.SettingsPanel.Text));
			}
			finally
			{
				// An empty code switches back, so the shared graph does not stay in French for
				// later tests.
				proxy.SetLanguage("");
			}
		}
	}
}
