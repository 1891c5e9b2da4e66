using System.Drawing;
using RaltaLia.Windows.Forms;
using Xunit;
using Setting = RaltaLia.Instruments.LVGraph.LVGraphSettings.Setting;

namespace RaltaLia.Instruments.LVGraph.Tests
{
	/// <summary>
	/// The rules of LVGraphGraphicPanel, through the running graph: data fed as the host feeds it,
	/// columns chosen as the grid chooses them.
	/// </summary>
	public class PlotTests
	{
		private static readonly string[] Names = { "Time", "Temp", "Pressure" };
		private static readonly string[] Units = { "s", "C", "kPa" };

		private static LVGraphGraphicPanel Panel
		{
			get { return GraphApp.Form.GraphGraphicPanel; }
		}

		private static LVGraphicPointCurve Trace(int index)
		{
			return GraphApp.Field<LVGraphicPointCurve[]>(Panel, "traces")[index];
		}

		private static LVGraphicAxis Axis(string name)
		{
			return GraphApp.Field<LVGraphicAxis>(Panel, name);
		}

		/// <summary>
		/// Feeds the columns and chooses X and Y1 (0 = sample number or none), scaled to trace 1.
		/// </summary>
		private static void Plot(string x, string y1, params string[][] columns)
		{
			GraphApp.Set(Setting.Scale, LVGraphSettings.Scale.Trace1);
			GraphApp.Feed(Names, Units, columns);
			GraphApp.Set(Setting.XAxis, x);
			GraphApp.Set(Setting.YAxis1, y1);
		}

		[Fact]
		public void ChosenColumnsBecomeTracesWithTheirBadCellFallbacks()
		{
			// Against the sample number: a bad cell between two good ones is their mean, a bad
			// first or last cell is 0.
			Plot(RaltaLia.Windows.GuiComponents.List1.listOfItems[0], "Temp",
				new[] { "1", "2" }, new[] { "q", "2", "x", "4", "z" }, new[] { "5" });
			Assert.True(Trace(0).DoDraw);
			Assert.Equal(new[] { new PointF(1, 0), new PointF(2, 2), new PointF(3, 3), new PointF(4, 4), new PointF(5, 0) }, Trace(0).Data);

			// Against a column: pairs stop at the shorter column, a bad row is (0, 0).
			Plot("Time", "Temp", new[] { "1", "2", "3" }, new[] { "10", "oops", "30", "40" }, new[] { "5" });
			Assert.Equal(new[] { new PointF(1, 10), new PointF(0, 0), new PointF(3, 30) }, Trace(0).Data);

			// No column chosen: the trace is hidden and empty.
			GraphApp.Set(Setting.YAxis1, NoColumn);
			Assert.False(Trace(0).DoDraw);
			Assert.Empty(Trace(0).Data);
		}

		private static string NoColumn
		{
			get { return RaltaLia.Windows.GuiComponents.List2.listOfItems[0]; }
		}

		[Fact]
		public void AutoScaleRoundsPositiveAndNegativeRangesOutToWholeSpacings()
		{
			Plot("Time", "Temp", new[] { "3", "250", "100" }, new[] { "-7.5", "-50", "100" }, new string[0]);
			// X 3..250: spacing 12, 0..252; Y -50..100: spacing 7, -56..105 in 23 divisions.
			Assert.Equal(new float[] { 0, 252, 12 }, new[] { Axis("graphicHAxis").Min, Axis("graphicHAxis").Max, Axis("graphicHAxis").Spacing });
			Assert.Equal(new float[] { -56, 105, 7 }, new[] { Axis("graphicVAxis").Min, Axis("graphicVAxis").Max, Axis("graphicVAxis").Spacing });
			Assert.Equal(23, GraphApp.Field<LVGraphicGrid>(Panel, "graphicGrid").HorizontalDivisionNb);
			Assert.Equal(3, Axis("graphicVLogAxis").Max);

			// A negative maximum is not raised by a step.
			Plot("Time", "Temp", new[] { "1", "2" }, new[] { "-5.5", "-20" }, new string[0]);
			Assert.Equal(new float[] { -21, -5, 1 }, new[] { Axis("graphicVAxis").Min, Axis("graphicVAxis").Max, Axis("graphicVAxis").Spacing });

			// Manual limits come from the settings, and Auto takes the data again.
			GraphApp.Set(Setting.YScale, AutoManualEnum.Manual);
			GraphApp.Set(Setting.YScaleMin, -30f);
			GraphApp.Set(Setting.YScaleMax, 10f);
			GraphApp.Set(Setting.YInterval, 4f);
			Assert.Equal(new float[] { -30, 10, 4 }, new[] { Axis("graphicVAxis").Min, Axis("graphicVAxis").Max, Axis("graphicVAxis").Spacing });
			GraphApp.Set(Setting.YScale, AutoManualEnum.Auto);
			Assert.Equal(-21, Axis("graphicVAxis").Min);

			// With no column chosen there is no point to scale to: the axes keep their limits.
			GraphApp.Set(Setting.YAxis1, NoColumn);
			Assert.Equal(new float[] { -21, -5, 1 }, new[] { Axis("graphicVAxis").Min, Axis("graphicVAxis").Max, Axis("graphicVAxis").Spacing });
			Assert.Equal(1, Axis("graphicHAxis").Spacing);
		}

		[Fact]
		public void UnitsFollowTheXColumnAndTheScaledTrace()
		{
			Plot("Time", "Temp", new[] { "1", "2" }, new[] { "3", "4" }, new[] { "5", "6" });
			GraphApp.Set(Setting.YAxis2, "Pressure");
			Assert.Equal("s", Axis("graphicHAxis").Units);
			Assert.Equal("C", Axis("graphicVAxis").Units);
			GraphApp.Set(Setting.Scale, LVGraphSettings.Scale.Trace2);
			Assert.Equal("kPa", Axis("graphicVLogAxis").Units);
			// All traces takes Y3's column, none here.
			GraphApp.Set(Setting.Scale, LVGraphSettings.Scale.AllTraces);
			Assert.Equal("", Axis("graphicVAxis").Units);
			GraphApp.Set(Setting.YAxis2, NoColumn);
		}

		[Fact]
		public void GraphTypeDisplayColoursAndInversionSwitchWhatIsDrawn()
		{
			GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LogLog);
			Assert.True(GraphApp.Field<LVGraphicLogGrid>(Panel, "graphicLogGrid").DoDraw);
			Assert.False(GraphApp.Field<LVGraphicGrid>(Panel, "graphicGrid").DoDraw);
			Assert.Same(Axis("graphicHLogAxis"), Trace(2).HorizontalAxis);
			Assert.Same(Axis("graphicVLogAxis"), Trace(2).VerticalAxis);
			GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LinLog);
			Assert.True(GraphApp.Field<LVGraphicAbLogGrid>(Panel, "graphicAbLogGrid").DoDraw);
			Assert.Same(Axis("graphicHLogAxis"), Trace(0).HorizontalAxis);
			Assert.Same(Axis("graphicVAxis"), Trace(0).VerticalAxis);
			GraphApp.Set(Setting.GraphType, LVGraphSettings.GraphType.LinLin);
			Assert.True(GraphApp.Field<LVGraphicGrid>(Panel, "graphicGrid").DoDraw);
			Assert.False(Axis("graphicHLogAxis").DoDraw);

			GraphApp.Set(Setting.Display, LVGraphSettings.Display.Dots);
			Assert.True(Trace(1).ShowPoints);
			Assert.False(Trace(1).ShowCurves);
			GraphApp.Set(Setting.Display, LVGraphSettings.Display.CurvesAndDots);
			Assert.True(Trace(1).ShowPoints && Trace(1).ShowCurves);
			GraphApp.Set(Setting.Display, LVGraphSettings.Display.Curves);
			Assert.False(Trace(1).ShowPoints);

			GraphApp.Set(Setting.Trace2Color, Color.Green);
			Assert.Equal(Color.Green, Trace(1).DotColor);
			GraphApp.Set(Setting.Trace2Color, Color.OrangeRed);
			GraphApp.Set(Setting.BackgroundColor, Color.Azure);
			Assert.Equal(Color.Azure, GraphApp.Field<LVGraphicPanel>(Panel, "graphicPanel").MainPanelcolor);
			GraphApp.Set(Setting.BackgroundColor, Color.Ivory);

			GraphApp.Set(Setting.XInversion, OnOffEnumFullText.On);
			Assert.True(Axis("graphicHAxis").Invert && GraphApp.Field<LVGraphicLogGrid>(Panel, "graphicLogGrid").InvertX);
			GraphApp.Set(Setting.XInversion, OnOffEnumFullText.Off);
			Assert.False(Axis("graphicHLogAxis").Invert);
		}
	}
}
