// Stand-in for the settings classes of the maker's framework (assembly RaltaLia), written from
// their callers: only the members that the graph instrument calls, and the property bag through
// which the settings panel's grid shows and edits them.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Xml;
using RaltaLia.Windows.GuiComponents;

namespace RaltaLia
{
	public enum AutoManualEnum { Auto, Manual }

	public enum OnOffEnumFullText { Off, On }

	/// <summary>
	/// A list of settings, each found by its id.
	/// </summary>
	public class LVCommonSettings
	{
		protected internal ArrayList mSettings = new ArrayList();

		public LVSetting this[int id]
		{
			get
			{
				foreach (LVSetting setting in mSettings)
				{
					if (setting.Id == id)
					{
						return setting;
					}
				}
				return null;
			}
		}

		protected virtual void OnSettingsChanged(object sender, EventArgs args)
		{
		}

		public void Load(LVXmlSettingsPersistor persistor)
		{
			persistor.Load(this);
		}

		public void Save(LVXmlSettingsPersistor persistor)
		{
			persistor.Save(this);
		}
	}

	public class LVSettingCategory
	{
		private string mName;

		public LVSettingCategory(string name)
		{
			mName = name;
		}

		public string Name
		{
			get { return mName; }
		}
	}

	public class LVSetting
	{
		private object mValue;
		private int mId;
		private string mName;
		private string mCategory;
		private string mDescription;
		private LVSettingCategory[] mCategories;
		private IValidater[] mValidaters;

		public event EventHandler SettingChanged;

		public LVSetting(object value, int id, Type type)
			: this(value, id, type, null)
		{
		}

		public LVSetting(object value, int id, Type type, IValidater[] validaters)
			: this(value, id, null, null, null, type, new LVSettingCategory[0], null, validaters)
		{
		}

		public LVSetting(object value, int id, string nameKey, string categoryKey, string descriptionKey, Type type,
			LVSettingCategory[] categories, object tag, IValidater[] validaters)
			: this(value, id, nameKey, categoryKey, descriptionKey, type, categories, tag, validaters, null)
		{
		}

		/// <param name="typeConverterName">Type converter of the maker's framework; this stand-in's grid uses the type's own.</param>
		public LVSetting(object value, int id, string nameKey, string categoryKey, string descriptionKey, Type type,
			LVSettingCategory[] categories, object tag, IValidater[] validaters, string typeConverterName)
		{
			mValue = value;
			mId = id;
			mName = nameKey;
			mCategory = categoryKey;
			mDescription = descriptionKey;
			mCategories = categories;
			mValidaters = validaters;
		}

		/// <summary>
		/// A value that a validater refuses is not taken; a change raises SettingChanged.
		/// </summary>
		public object Value
		{
			get { return mValue; }
			set
			{
				if (mValidaters != null)
				{
					foreach (IValidater validater in mValidaters)
					{
						if (!validater.Validate(value))
						{
							return;
						}
					}
				}
				if (object.Equals(mValue, value))
				{
					return;
				}
				mValue = value;
				if (SettingChanged != null)
				{
					SettingChanged(this, EventArgs.Empty);
				}
			}
		}

		public int Id
		{
			get { return mId; }
		}

		/// <summary>
		/// Translation key of the name.
		/// </summary>
		public string Name
		{
			get { return mName; }
		}

		/// <summary>
		/// Translation key of the category.
		/// </summary>
		public string Category
		{
			get { return mCategory; }
		}

		internal string Description
		{
			get { return mDescription; }
		}

		internal bool IsIn(LVSettingCategory category)
		{
			return Array.Exists(mCategories, delegate(LVSettingCategory c) { return c.Name == category.Name; });
		}

		/// <summary>
		/// Makes the setting's row of the bag read-only or editable.
		/// </summary>
		public static void SetStateSetting(PropertyBag bag, bool readOnly, LVSetting setting)
		{
			bag.SetReadOnly(setting.Name, setting.Category, readOnly);
		}
	}

	/// <summary>
	/// A setting chosen from a list: an enum's values or the given items.
	/// </summary>
	public class LVComboBoxSetting : LVSetting
	{
		private object[] mItems;

		public LVComboBoxSetting(object value, int id, string nameKey, string categoryKey, string descriptionKey,
			Type enumType, LVSettingCategory[] categories)
			: base(value, id, nameKey, categoryKey, descriptionKey, enumType, categories, null, null)
		{
			mItems = new object[Enum.GetValues(enumType).Length];
			Enum.GetValues(enumType).CopyTo(mItems, 0);
		}

		public LVComboBoxSetting(object value, int id, string nameKey, string categoryKey, string descriptionKey,
			Type listType, string[] items, LVSettingCategory[] categories, object tag, IValidater[] validaters)
			: base(value, id, nameKey, categoryKey, descriptionKey, listType, categories, tag, validaters)
		{
			mItems = (object[])items.Clone();
		}

		internal object[] Items
		{
			get { return mItems; }
		}

		public int GetIndexFromValue(object value)
		{
			return Array.IndexOf(mItems, value);
		}

		public void SetValueFromIndex(int index)
		{
			Value = mItems[index];
		}
	}

	public interface IValidater
	{
		bool Validate(object value);
	}

	public class LVTypeValidater : IValidater
	{
		private Type mType;

		public LVTypeValidater(Type type)
		{
			mType = type;
		}

		public bool Validate(object value)
		{
			return mType.IsInstanceOfType(value);
		}
	}

	public class LVDomainValidater : IValidater
	{
		private double mMin;
		private double mMax;

		public LVDomainValidater(double min, double max)
		{
			mMin = min;
			mMax = max;
		}

		public bool Validate(object value)
		{
			double d;
			try
			{
				d = Convert.ToDouble(value);
			}
			catch (Exception)
			{
				return false;
			}
			return d >= mMin && d <= mMax;
		}
	}

	/// <summary>
	/// Keeps the values of settings in an XML file named after the given name in the user's
	/// application-data folder.
	/// </summary>
	public class LVXmlSettingsPersistor
	{
		private string mFileName;

		public LVXmlSettingsPersistor(string name)
		{
			mFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name + ".xml");
		}

		internal void Save(LVCommonSettings settings)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("Settings");
			document.AppendChild(root);
			foreach (LVSetting setting in settings.mSettings)
			{
				if (setting.Value != null)
				{
					XmlElement element = document.CreateElement("Setting");
					element.SetAttribute("Id", setting.Id.ToString());
					element.InnerText = TypeDescriptor.GetConverter(setting.Value).ConvertToInvariantString(setting.Value);
					root.AppendChild(element);
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(mFileName));
			document.Save(mFileName);
		}

		/// <summary>
		/// Reads back each stored value by id; a value that no longer fits its setting is skipped.
		/// </summary>
		internal void Load(LVCommonSettings settings)
		{
			if (!File.Exists(mFileName))
			{
				return;
			}
			XmlDocument document = new XmlDocument();
			document.Load(mFileName);
			foreach (XmlElement element in document.DocumentElement.SelectNodes("Setting"))
			{
				LVSetting setting = settings[int.Parse(element.GetAttribute("Id"))];
				if (setting == null || setting.Value == null)
				{
					continue;
				}
				try
				{
					setting.Value = TypeDescriptor.GetConverter(setting.Value).ConvertFromInvariantString(element.InnerText);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}

namespace RaltaLia.Windows.GuiComponents
{
	/// <summary>
	/// The choices of the X axis.
	/// </summary>
	public class List1
	{
		public static string[] listOfItems;
	}

	/// <summary>
	/// The choices of the Y axes.
	/// </summary>
	public class List2
	{
		public static string[] listOfItems;
	}

	/// <summary>
	/// The object that a grid shows: one property per setting, each with its read-only flag.
	/// </summary>
	public class PropertyBag : CustomTypeDescriptor
	{
		private PropertyDescriptorCollection mProperties = new PropertyDescriptorCollection(null);

		internal void Add(LVSetting setting, ResourceManager resources)
		{
			mProperties.Add(new SettingPropertyDescriptor(setting, resources));
		}

		internal void SetReadOnly(string name, string category, bool readOnly)
		{
			foreach (SettingPropertyDescriptor property in mProperties)
			{
				if (property.Setting.Name == name && property.Setting.Category == category)
				{
					property.ReadOnly = readOnly;
				}
			}
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			return mProperties;
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return mProperties;
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		private class SettingPropertyDescriptor : PropertyDescriptor
		{
			private ResourceManager mResources;
			private TypeConverter mConverter;

			public SettingPropertyDescriptor(LVSetting setting, ResourceManager resources)
				: base("Setting" + setting.Id, null)
			{
				Setting = setting;
				mResources = resources;
				if (setting is LVComboBoxSetting)
				{
					mConverter = new ComboBoxConverter((LVComboBoxSetting)setting, resources);
				}
			}

			public LVSetting Setting { get; private set; }

			public bool ReadOnly { get; set; }

			public override string DisplayName
			{
				get { return Translate(mResources, Setting.Name); }
			}

			public override string Category
			{
				get { return Translate(mResources, Setting.Category); }
			}

			public override string Description
			{
				get { return Translate(mResources, Setting.Description); }
			}

			public override TypeConverter Converter
			{
				get { return mConverter ?? base.Converter; }
			}

			public override Type ComponentType
			{
				get { return typeof(PropertyBag); }
			}

			public override bool IsReadOnly
			{
				get { return ReadOnly; }
			}

			public override Type PropertyType
			{
				get { return Setting.Value.GetType(); }
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override object GetValue(object component)
			{
				return Setting.Value;
			}

			public override void ResetValue(object component)
			{
			}

			public override void SetValue(object component, object value)
			{
				Setting.Value = value;
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}
		}

		/// <summary>
		/// Shows the choices of a combo setting: an enum value under its translated Description
		/// key, an item as it is.
		/// </summary>
		private class ComboBoxConverter : TypeConverter
		{
			private LVComboBoxSetting mSetting;
			private ResourceManager mResources;

			public ComboBoxConverter(LVComboBoxSetting setting, ResourceManager resources)
			{
				mSetting = setting;
				mResources = resources;
			}

			private string Text(object item)
			{
				if (item is Enum)
				{
					DescriptionAttribute[] descriptions = (DescriptionAttribute[])item.GetType().GetField(item.ToString())
						.GetCustomAttributes(typeof(DescriptionAttribute), false);
					if (descriptions.Length > 0)
					{
						return Translate(mResources, descriptions[0].Description);
					}
				}
				return Convert.ToString(item);
			}

			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return true;
			}

			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return new StandardValuesCollection(mSetting.Items);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				return sourceType == typeof(string);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				foreach (object item in mSetting.Items)
				{
					if (Text(item) == (string)value)
					{
						return item;
					}
				}
				throw new FormatException((string)value);
			}

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				return destinationType == typeof(string) ? Text(value) : base.ConvertTo(context, culture, value, destinationType);
			}
		}

		private static string Translate(ResourceManager resources, string key)
		{
			string text = (resources == null || key == null) ? null : resources.GetString(key);
			return text ?? key;
		}
	}
}
