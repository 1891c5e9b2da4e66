/*
 * Works the graph settings through the settings panel's PropertyGrid. Row reads a row's descriptor
 * from the PropertyBag the grid shows, and Edit sets a row from text as typing or picking in the
 * grid would, so the row's conversion and validation run. Rows are named "Setting" plus the
 * setting's enum number. The tests cover translated names and choices, rows locked by scale mode
 * and graph type, refused values, and settings written when a module is disposed and read back by
 * the next one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using RaltaLia.Windows.Forms;
using System.Windows.Forms;
using RaltaLia.Windows.GuiComponents;
using Xunit;
using Setting = RaltaLia.Instruments.LVGraph.LVGraphSettings.Setting;

namespace RaltaLia.Instruments.LVGraph.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// Returns null when the bag has no row of that name, as for GraphTitle, which the grid
		/// does not list.
		/// </summary>
		private static PropertyDescriptor Row(Setting setting)
		{
			PropertyGrid grid = GraphApp.Field<PropertyGrid>(GraphApp.App.Module.SettingsPanel, "propertyGrid");
			PropertyBag bag = GraphApp.Run(() => (PropertyBag)grid.SelectedObject);
			return bag.GetProperties()["Setting" + (int)setting];
		}

		/// <summary>
		/// Edits the row in the grid as a user does, with the text typed or picked.
		/// </summary>
		private static void Edit(Setting setting, string text)
		{
			PropertyGrid grid = GraphApp.Field<PropertyGrid>(GraphApp.App.Module.SettingsPanel, "propertyGrid");
			GraphApp.Run(() =>
			{
				// Climbs from the selected item to the root so the search covers every category.
				GridItem root = grid.SelectedGridItem;
				while (root.Parent != null)
				{
					root = root.Parent;
				}
				GridItem row = Find(root, "Setting" + (int)setting);
				object[] arguments = { text, null };
				// SetValue is looked up by reflection on the entry's runtime type; the text goes
				// through the row's converter the way typed input does.
				row.GetType().GetMethod("SetValue", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(row, arguments);
			});
		}

		/// <summary>
		/// Depth first, returning the first item whose descriptor has the name, or null; category
		/// items have no descriptor and are only walked through.
		/// </summary>
		private static GridItem Find(GridItem item, string name)
		{
			if (item.PropertyDescriptor != null && item.PropertyDescriptor.Name == name)
			{
				return item;
			}
			foreach (GridItem child in item.GridItems)
			{
				GridItem found = Find(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		[Fact]
		public void GridShowsTheGraphSettingsUnderTheirTranslatedNamesAndChoices()
		{
			System.Resources.ResourceManager strings = RaltaLia.Localization.LVLanguage.GetTranslateResManager(typeof(LVGraph).Assembly);
			PropertyDescriptor row = Row(Setting.GraphType);
			// The row's name and its choice texts both come from the translation resources.
			Assert.Equal(strings.GetString("LKEY_110"), row.DisplayName);
			Assert.Equal(strings.GetString("LKEY_146"), row.Converter.ConvertToString(LVGraphSettings.GraphType.LinLog));
			// Picking a choice by its translated text must set the matching enum value.
			Edit(Setting.GraphType, strings.GetString("LKEY_147"));
			Assert.Equal(LVGraphSettings.GraphType.LogLin, GraphApp.Settings[Setting.GraphType].Value);
			Edit(Setting.XInversion, "On");
			Assert.True(GraphApp.Field<LVGraphicAxis>(GraphApp.Form.GraphGraphicPanel, "graphicHAxis").Invert);
			Edit(Setting.XInversion, "Off");
			GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LinLin);
			Assert.Null(Row(Setting.GraphTitle));
		}

		[Fact]
		public void ScaleModesAndGraphTypesLockTheRowsThatDoNotApply()
		{
			// While XScale is Auto its manual rows are read-only; switching a scale to Manual
			// unlocks its interval and limit rows.
			Assert.True(Row(Setting.XScaleMin).IsReadOnly);
			GraphApp.Set(Setting.XScale, AutoManualEnum.Manual);
			Assert.False(Row(Setting.XInterval).IsReadOnly);
			GraphApp.Set(Setting.YScale, AutoManualEnum.Manual);
			Assert.False(Row(Setting.YScaleMax).IsReadOnly);

			// LogLin keeps X linear and editable, and forces the log Y scale to Auto.
			GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LogLin);
			Assert.Equal(AutoManualEnum.Manual, GraphApp.Settings[Setting.XScale].Value);
			Assert.False(Row(Setting.XScale).IsReadOnly);
			// YScale was set to Manual above; the log graph type puts it back to Auto.
			Assert.Equal(AutoManualEnum.Auto, GraphApp.Settings[Setting.YScale].Value);
			Assert.True(Row(Setting.YScale).IsReadOnly && Row(Setting.YScaleMin).IsReadOnly);

			// LogLog forces both to Auto.
			GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LogLog);
			Assert.Equal(AutoManualEnum.Auto, GraphApp.Settings[Setting.XScale].Value);
			Assert.True(Row(Setting.XScale).IsReadOnly && Row(Setting.XScaleMax).IsReadOnly);

			GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LinLin);
			// LinLin unlocks both mode rows again, although the modes stay Auto.
			Assert.False(Row(Setting.XScale).IsReadOnly || Row(Setting.YScale).IsReadOnly);
		}

		[Fact]
		public void ValuesThatTheirValidatersRefuseAreNotTaken()
		{
			LVSetting min = GraphApp.Settings[Setting.XScaleMin];
			GraphApp.Set(Setting.XScale, AutoManualEnum.Manual);
			// Text the validator refuses leaves the value at 0, while a valid negative number is
			// taken.
			Edit(Setting.XScaleMin, "abc");
			Assert.Equal(0f, min.Value);
			Edit(Setting.XScaleMin, "-1.5");
			Assert.Equal(-1.5f, min.Value);
			// Puts back the limit and the Auto mode for the other tests.
			GraphApp.Set(Setting.XScaleMin, 0f);
			GraphApp.Set(Setting.XScale, AutoManualEnum.Auto);
		}

		[Fact]
		public void ClosingSavesTheSettingsAndTheNextStartLoadsThem()
		{
			Assert.NotNull(GraphApp.App);
			// A second module built beside the running graph with a fresh settings object;
			// disposing it writes its settings, and the next module built the same way reads them
			// back.
			LVGraphModule first = new LVGraphStart(IntPtr.Zero, new LVGraphSettings(), 0);
			LVGraphSettings settings = (LVGraphSettings)first.Settings;
			settings[Setting.Trace1Color].Value = System.Drawing.Color.Green;
			settings[Setting.Scale].Value = LVGraphSettings.Scale.Trace3;
			settings[Setting.YScaleMax].Value = 42.5f;
			settings[Setting.GraphType].Value = LVGraphSettings.GraphType.LogLog;
			settings[Setting.XInversion].Value = OnOffEnumFullText.On;
			// Swaps the X axis setting for a combo built over List1 with its own items; after
			// loading, XAxis is expected back as None.
			settings.Remove((LVComboBoxSetting)settings[Setting.XAxis]);
			settings.Add(new LVComboBoxSetting("Time", 0, null, null, null, typeof(List1), new[] { "X", "Time" }, new LVSettingCategory[0], null, null));
			first.Dispose();
			try
			{
				LVGraphSettings loaded = (LVGraphSettings)new LVGraphStart(IntPtr.Zero, new LVGraphSettings(), 0).Settings;
				Assert.Equal(System.Drawing.Color.Green, loaded[Setting.Trace1Color].Value);
				Assert.Equal(LVGraphSettings.Scale.Trace3, loaded[Setting.Scale].Value);
				Assert.Equal(42.5f, loaded[Setting.YScaleMax].Value);
				Assert.Equal(LVGraphSettings.Axis.None, loaded[Setting.XAxis].Value);

				// A graph panel loaded with the loaded graph type and inversion draws them.
				GraphApp.Set(Setting.GraphType, loaded[Setting.GraphType].Value);
				GraphApp.Set(Setting.XInversion, loaded[Setting.XInversion].Value);
				// A new panel built and shown on the UI thread must take the current graph type
				// and inversion from the settings.
				LVGraphGraphicPanel panel = GraphApp.Run(() => { LVGraphGraphicPanel shown = new LVGraphGraphicPanel(); shown.Show(); return shown; });
				Assert.True(GraphApp.Field<LVGraphicLogGrid>(panel, "graphicLogGrid").DoDraw);
				Assert.False(GraphApp.Field<LVGraphicGrid>(panel, "graphicGrid").DoDraw);
				Assert.True(GraphApp.Field<LVGraphicAxis>(panel, "graphicHLogAxis").Invert);
				GraphApp.Run(panel.Close);
			}
			finally
			{
				GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LinLin);
				GraphApp.Set(Setting.XInversion, OnOffEnumFullText.Off);
				// Removes the saved settings file from application data so later starts do not
				// load this test's values.
				File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LVGraph.xml"));
			}
		}
	}
}
