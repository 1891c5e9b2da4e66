/*
 * Defines the graph module's settings table. The Setting enum names every entry, and the
 * constructor adds one setting object per enum member, in the same order, with the member's int
 * value as its id. Each entry carries a default value, translation keys and a Graph category.
 * Color and float entries also get type and range validators. The smaller enums supply combo box
 * choices, with Description attributes holding their translation keys. Callers read entries
 * through the typed indexer or through the base int indexer, as the options form does for the
 * three title strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;
using System.Drawing;
using RaltaLia;

namespace RaltaLia.Instruments.LVGraph
{
	public class LVGraphSettings : LVCommonSettings
	{
		#region Enumerations
		// Edit setting enumeration and setting variable as well
		public enum Setting
		{
			/// <summary>
			/// Values run from 0 (XAxis) to 25 (YAxisTitle). Each value is the id of the setting
			/// added at the matching position in the constructor, so a new member needs its own
			/// mSettings.Add in the same place.
			/// </summary>
			XAxis,
			YAxis1,
			YAxis2,
			YAxis3,
			GraphType,
			Scale,
			Display,
			// Colors
			FrameColor,
			GridColor,
			TextsColor,
			BackgroundColor,
			Trace1Color,
			Trace2Color,
			Trace3Color,
			XInversion,
			//X Scale
			XScale,
			XScaleMin,
			XScaleMax,
			XInterval,
			//Y Scale
			YScale,
			YScaleMin,
			YScaleMax,
			YInterval,
			//set with the graph options
			GraphTitle,
			/// <summary>
			/// The three titles are written by the graph options form's OK button, not through a
			/// combo box or a validated field.
			/// </summary>
			XAxisTitle,
			YAxisTitle
		}

		public enum Axis
		{
			/// <summary>
			/// None is the only member, so the four axis combo boxes offer a single choice.
			/// </summary>
			[Description("LKEY_152")]
			None
		}

		// Order of enumerations part of serialization. Always add to end of list
		public enum GraphType
		{
			/// <summary>
			/// LinLin is value 0 and is the constructor's default graph type.
			/// </summary>
			[Description("LKEY_145")]
			LinLin,
			[Description("LKEY_146")]
			LinLog,
			[Description("LKEY_147")]
			LogLin,
			[Description("LKEY_148")]
			LogLog
		}

		public enum Scale
		{
			[Description("LKEY_149")]
			Trace1,
			[Description("LKEY_150")]
			Trace2,
			[Description("LKEY_151")]
			Trace3,
            /// <summary>
            /// AllTraces is value 3 and is the constructor's default scale.
            /// </summary>
            [Description("LKEY_184")]
            AllTraces
		}

		public enum Display
		{
			[Description("LKEY_187")]
			Dots,
			/// <summary>
			/// Curves is value 1 and is the constructor's default display.
			/// </summary>
			[Description("LKEY_188")]
			Curves,
			[Description("LKEY_190")]
			CurvesAndDots
		}
		#endregion

		public LVGraphSettings() : base()
		{
			// All four axis entries default to Axis.None and share LKEY_100 as their second key.
			mSettings.Add(new LVComboBoxSetting(Axis.None, (int) Setting.XAxis, "LKEY_101", "LKEY_100", "LKEY_102", typeof(Axis), new LVSettingCategory[] { new LVSettingCategory("Graph")} ));
			mSettings.Add(new LVComboBoxSetting(Axis.None, (int) Setting.YAxis1, "LKEY_103", "LKEY_100", "LKEY_104", typeof(Axis), new LVSettingCategory[] { new LVSettingCategory("Graph") }));
			mSettings.Add(new LVComboBoxSetting(Axis.None, (int) Setting.YAxis2, "LKEY_105", "LKEY_100", "LKEY_106", typeof(Axis), new LVSettingCategory[] { new LVSettingCategory("Graph")}));
			mSettings.Add(new LVComboBoxSetting(Axis.None, (int) Setting.YAxis3, "LKEY_107", "LKEY_100", "LKEY_108", typeof(Axis), new LVSettingCategory[] { new LVSettingCategory("Graph") }));
			mSettings.Add(new LVComboBoxSetting(GraphType.LinLin, (int) Setting.GraphType, "LKEY_110", "LKEY_109", "LKEY_111", typeof(GraphType), new LVSettingCategory[] { new LVSettingCategory("Graph") }));
			mSettings.Add(new LVComboBoxSetting(Scale.AllTraces, (int) Setting.Scale, "LKEY_112", "LKEY_109", "LKEY_113", typeof(Scale), new LVSettingCategory[] { new LVSettingCategory("Graph")}));
            mSettings.Add(new LVComboBoxSetting(Display.Curves, (int)Setting.Display, "LKEY_189", "LKEY_109", "LKEY_109", typeof(Display), new LVSettingCategory[] { new LVSettingCategory("Graph")}));
            // Color entries pass null before a validator array that checks each new value is a
            // Color. DarkKhaki is the default for both the frame and the grid.
            mSettings.Add(new LVSetting(Color.DarkKhaki, (int)Setting.FrameColor, "LKEY_115", "LKEY_114", "LKEY_116", typeof(Color), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(Color)) }));
            mSettings.Add(new LVSetting(Color.DarkKhaki, (int)Setting.GridColor, "LKEY_119", "LKEY_114", "LKEY_120", typeof(Color), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(Color)) }));
            mSettings.Add(new LVSetting(Color.Black, (int)Setting.TextsColor, "LKEY_121", "LKEY_114", "LKEY_122", typeof(Color), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(Color)) }));
			mSettings.Add(new LVSetting(Color.Ivory, (int)Setting.BackgroundColor, "LKEY_123", "LKEY_114", "LKEY_124", typeof(Color), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(Color)) }));
            mSettings.Add(new LVSetting(Color.RoyalBlue, (int)Setting.Trace1Color, "LKEY_125", "LKEY_114", "LKEY_126", typeof(Color), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(Color)) }));
            mSettings.Add(new LVSetting(Color.OrangeRed, (int)Setting.Trace2Color, "LKEY_127", "LKEY_114", "LKEY_128", typeof(Color), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(Color)) }));
            mSettings.Add(new LVSetting(Color.Fuchsia, (int)Setting.Trace3Color, "LKEY_151", "LKEY_114", "LKEY_129", typeof(Color), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(Color)) }));
            // OnOffEnumFullText and AutoManualEnum come from the RaltaLia namespace. Inversion
            // starts Off, and both scales start Auto.
            mSettings.Add(new LVComboBoxSetting(OnOffEnumFullText.Off, (int)Setting.XInversion, "LKEY_157", "LKEY_156", "LKEY_158", typeof(OnOffEnumFullText), new LVSettingCategory[] { new LVSettingCategory("Graph") }));
            mSettings.Add(new LVComboBoxSetting(AutoManualEnum.Auto, (int)Setting.XScale, "LKEY_159", "LKEY_112", "LKEY_162", typeof(AutoManualEnum), new LVSettingCategory[] { new LVSettingCategory("Graph") }));
            // The domain validator's bounds are the whole finite float range, from float.MinValue
            // to float.MaxValue. The trailing string names a converter type by its
            // assembly-qualified name. The defaults give each axis a range of 0 to 10 with an
            // interval of 10.
            mSettings.Add(new LVSetting(0.0f, (int)Setting.XScaleMin, "LKEY_160", "LKEY_112", "LKEY_163", typeof(float), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(float)), new LVDomainValidater(float.MinValue, float.MaxValue) }, "RaltaLia.Inc1FloatTypeConverter, RaltaLia"));
            mSettings.Add(new LVSetting(10.0f, (int)Setting.XScaleMax, "LKEY_161", "LKEY_112", "LKEY_164", typeof(float), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(float)), new LVDomainValidater(float.MinValue, float.MaxValue) }, "RaltaLia.Inc1FloatTypeConverter, RaltaLia"));
            mSettings.Add(new LVSetting(10.0f, (int)Setting.XInterval, "LKEY_165", "LKEY_112", "LKEY_166", typeof(float), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(float)), new LVDomainValidater(float.MinValue, float.MaxValue) }, "RaltaLia.Inc1FloatTypeConverter, RaltaLia"));
            mSettings.Add(new LVComboBoxSetting(AutoManualEnum.Auto, (int)Setting.YScale, "LKEY_176", "LKEY_112", "LKEY_177", typeof(AutoManualEnum), new LVSettingCategory[] { new LVSettingCategory("Graph") }));
            mSettings.Add(new LVSetting(0.0f, (int)Setting.YScaleMin, "LKEY_178", "LKEY_112", "LKEY_179", typeof(float), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(float)), new LVDomainValidater(float.MinValue, float.MaxValue) }, "RaltaLia.Inc1FloatTypeConverter, RaltaLia"));
            mSettings.Add(new LVSetting(10.0f, (int)Setting.YScaleMax, "LKEY_180", "LKEY_112", "LKEY_181", typeof(float), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(float)), new LVDomainValidater(float.MinValue, float.MaxValue) }, "RaltaLia.Inc1FloatTypeConverter, RaltaLia"));
            mSettings.Add(new LVSetting(10.0f, (int)Setting.YInterval, "LKEY_182", "LKEY_112", "LKEY_183", typeof(float), new LVSettingCategory[] { new LVSettingCategory("Graph") }, null, new IValidater[] { new LVTypeValidater(typeof(float)), new LVDomainValidater(float.MinValue, float.MaxValue) }, "RaltaLia.Inc1FloatTypeConverter, RaltaLia"));
            // The title strings use the three-argument constructor, which passes only the empty
            // default, the id and the type. No keys, category or validators are given.
            mSettings.Add(new LVSetting(string.Empty, (int)Setting.GraphTitle, typeof(string)));
            mSettings.Add(new LVSetting(string.Empty, (int)Setting.XAxisTitle, typeof(string)));
            mSettings.Add(new LVSetting(string.Empty, (int)Setting.YAxisTitle, typeof(string)));
		}
		#region Event Handling
		/// <summary>
		/// The override is empty and does not call the base handler, so this class does nothing in
		/// response to settings changes.
		/// </summary>
		protected override void OnSettingsChanged(object sender, EventArgs args)
		{
		}
		#endregion

		#region Translatable setting list management
		/// <summary>
		/// Appends to the same list the constructor fills, so the new entry comes after YAxisTitle
		/// and has no Setting enum name.
		/// </summary>
		public void Add(LVComboBoxSetting setting)
		{
			mSettings.Add(setting);
		}

		/// <summary>
		/// Removes the setting object passed in from the list the constructor fills.
		/// </summary>
		public void Remove(LVComboBoxSetting setting)
		{
			mSettings.Remove(setting);
		}
		#endregion

		#region Indexers, Properties
		/// <summary>
		/// Casts the enum to int and hands it to the base indexer; for example,
		/// this[Setting.XScaleMax] passes 17. There is no setter, so values change through the
		/// returned LVSetting's Value, as the options form does.
		/// </summary>
		public LVSetting this[Setting s]
		{
			get { return base[(int)s]; }
		}
		#endregion
	}
}
