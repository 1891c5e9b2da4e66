/*
 * Checks the start through Main: Loaded fired, the visible main form titled "Graph" is the
 * module's form, and the settings panel docks right beside the fill-docked graph panel.
 */
using System.Windows.Forms;
using Xunit;

namespace RaltaLia.Instruments.LVGraph.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainOpensTheGraphWindowAsTheInstrument()
		{
			LVGraph app = GraphApp.App;
			Assert.Same(app, LVGraph.GetApp());
			Assert.True(GraphApp.LoadedCount > 0);
			Assert.Same(app.MainForm, app.Module.ModuleForm);
			Assert.True(GraphApp.Run(() => app.MainForm.Visible));
			Assert.Equal("Graph", GraphApp.Run(() => app.MainForm.Text));
			LVGraphSettingsPanel panel = app.Module.SettingsPanel;
			Assert.Equal(DockStyle.Right, GraphApp.Run(() => panel.Dock));
			Assert.Equal(DockStyle.Fill, GraphApp.Run(() => GraphApp.Form.GraphGraphicPanel.Dock));
		}
	}
}
