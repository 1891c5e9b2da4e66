// Stand-in for the forms, menus, providers, translation and settings panel of the maker's
// framework (assembly RaltaLia), written from their callers: only the members that the graph
// instrument calls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;
using WeifenLuo.WinFormsUI.Docking;

namespace RaltaLia.Localization
{
	public interface ITranslatableContainer
	{
		ResourceManager GetRessMgr();
	}

	public static class LVLanguage
	{
		private static Hashtable mProviders = new Hashtable();

		internal static event EventHandler LanguageChanged;

		/// <summary>
		/// Translatable form or panel, and the provider that holds the translation ids of its parts.
		/// </summary>
		public static Hashtable LanguagePropertyProviderHashtable
		{
			get { return mProviders; }
		}

		/// <summary>
		/// Sets the UI culture and translates every translatable form and panel again.
		/// </summary>
		public static void SetLanguage(string language)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
			if (LanguageChanged != null)
			{
				LanguageChanged(null, EventArgs.Empty);
			}
			foreach (object container in new ArrayList(mProviders.Keys))
			{
				if (container is LVSettingsPanel && !((Control)container).IsDisposed)
				{
					((LVSettingsPanel)container).SetLanguage(language);
				}
			}
		}

		public static ResourceManager GetTranslateResManager(Assembly assembly)
		{
			foreach (string name in assembly.GetManifestResourceNames())
			{
				if (name.EndsWith(".Resources.Translation.Strings.resources"))
				{
					return new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
				}
			}
			return null;
		}

		/// <summary>
		/// Sets the text of each part of the container that carries a translation id.
		/// </summary>
		internal static void Translate(object container, string language)
		{
			LVLanguagePropertyProvider provider = mProviders[container] as LVLanguagePropertyProvider;
			if (provider != null && container is ITranslatableContainer)
			{
				provider.Translate(((ITranslatableContainer)container).GetRessMgr(), new CultureInfo(language));
			}
		}
	}
}

namespace RaltaLia.Drawing
{
	public class PrinterBounds
	{
		public PrinterBounds(PrintPageEventArgs e)
		{
			HardMarginLeft = e.PageSettings.HardMarginX;
			HardMarginTop = e.PageSettings.HardMarginY;
		}

		public float HardMarginLeft { get; private set; }
		public float HardMarginTop { get; private set; }
	}
}

namespace RaltaLia.Windows.Forms
{
	public class LVForm : Form
	{
		protected HelpProvider mHelpProvider = new HelpProvider();

		public LVForm()
		{
			LVLanguage.LanguageChanged += OnLanguageChanged;
		}

		public string HelpFileName { get; set; }
		public string HelpKeyword { get; set; }
		public string HelpNamespace { get; set; }
		public HelpNavigator HelpNavigator { get; set; }

		/// <summary>
		/// Translates the parts that carry a translation id, then calls OnTranslate.
		/// </summary>
		public void SetLanguage(string language)
		{
			LVLanguage.Translate(this, language);
			OnTranslate(this, EventArgs.Empty);
		}

		public virtual void OnTranslate(object sender, EventArgs e)
		{
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			SetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
		}

		protected override void Dispose(bool disposing)
		{
			LVLanguage.LanguageChanged -= OnLanguageChanged;
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The form of a module: receives the clicks and pop-ups of its LVModuleMenu.
	/// </summary>
	public class LVModuleForm : LVForm
	{
		protected virtual void Initialize()
		{
		}

		protected internal virtual void OnMenuItemClick(object sender, EventArgs e)
		{
		}

		protected internal virtual void OnMenuPopUp(object sender, EventArgs e)
		{
		}
	}

	public class LVModuleMenuEventArgs : EventArgs
	{
		public LVModuleMenuEventArgs(string id)
		{
			Id = id;
		}

		public string Id { get; private set; }
	}

	/// <summary>
	/// A main menu that routes the Click and Popup of each item, with the item's id, to its form.
	/// </summary>
	public class LVModuleMenu : MainMenu
	{
		public LVIdPropertyProvider IdProvider { get; set; }

		public void EnableItemEvents()
		{
			EnableItemEvents(MenuItems);
		}

		private void EnableItemEvents(Menu.MenuItemCollection items)
		{
			foreach (MenuItem item in items)
			{
				item.Click += OnItemClick;
				item.Popup += OnItemPopup;
				if (item.OwnerDraw)
				{
					item.MeasureItem += OnMeasureItem;
					item.DrawItem += OnDrawItem;
				}
				EnableItemEvents(item.MenuItems);
			}
		}

		private void OnItemClick(object sender, EventArgs e)
		{
			LVModuleForm form = GetForm() as LVModuleForm;
			if (form != null)
			{
				form.OnMenuItemClick(sender, new LVModuleMenuEventArgs(IdProvider.GetId(sender)));
			}
		}

		private void OnItemPopup(object sender, EventArgs e)
		{
			LVModuleForm form = GetForm() as LVModuleForm;
			if (form != null)
			{
				form.OnMenuPopUp(sender, new LVModuleMenuEventArgs(IdProvider.GetId(sender)));
			}
		}

		private void OnMeasureItem(object sender, MeasureItemEventArgs e)
		{
			SizeF size = e.Graphics.MeasureString(((MenuItem)sender).Text, SystemInformation.MenuFont);
			e.ItemWidth = (int)size.Width + 4;
			e.ItemHeight = (int)size.Height;
		}

		private void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.Graphics.DrawString(((MenuItem)sender).Text, SystemInformation.MenuFont, SystemBrushes.MenuText, e.Bounds.X + 2, e.Bounds.Y);
		}
	}

	public class LVIdPropertyProvider : Component
	{
		private Hashtable mIds = new Hashtable();

		public LVIdPropertyProvider(IContainer container)
		{
			container.Add(this);
		}

		public void SetId(object target, string id)
		{
			mIds[target] = id;
		}

		public string GetId(object target)
		{
			return (string)mIds[target];
		}
	}

	public class LVLanguagePropertyProvider : Component
	{
		private Hashtable mIds = new Hashtable();

		public LVLanguagePropertyProvider(IContainer container)
		{
			container.Add(this);
		}

		public void SetTranslationID(object target, string id)
		{
			mIds[target] = id;
		}

		internal void Translate(ResourceManager resources, CultureInfo culture)
		{
			foreach (DictionaryEntry entry in mIds)
			{
				string text = resources.GetString((string)entry.Value, culture);
				if (text != null)
				{
					LVThreadSafe.SetProperty(entry.Key, "Text", text, null);
				}
			}
		}
	}

	public class LVContextMenu : ContextMenu
	{
		public Form ParentForm { get; set; }
	}

	public class LVToolStrip : ToolStrip
	{
	}

	public class LVLabel : Label
	{
	}

	public class LVTextBox : TextBox
	{
	}

	public class LVButton : Button
	{
	}

	public class LVAboutForm : Form
	{
		private Label mSoftName = new Label();
		private Label mVersion = new Label();
		private Label mYear = new Label();

		public LVAboutForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(300, 130);
			Label[] labels = { mSoftName, mVersion, mYear };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].SetBounds(20, 15 + 25 * i, 260, 20);
				Controls.Add(labels[i]);
			}
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(205, 95, 75, 23);
			Controls.Add(ok);
			AcceptButton = ok;
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public string SoftName
		{
			get { return mSoftName.Text; }
			set { mSoftName.Text = value; }
		}

		public string Version
		{
			get { return mVersion.Text; }
			set { mVersion.Text = value; }
		}

		public string Year
		{
			get { return mYear.Text; }
			set { mYear.Text = value; }
		}
	}

	/// <summary>
	/// Sets properties and refreshes controls on the thread that owns them.
	/// </summary>
	public static class LVThreadSafe
	{
		public static void SetPropertyFromResKey(object target, Type resourcesType, string key, string property, object[] index)
		{
			ResourceManager resources = (ResourceManager)resourcesType.GetProperty("ResourceManager",
				BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null, null);
			SetProperty(target, property, resources.GetString(key), index);
		}

		internal static void SetProperty(object target, string property, object value, object[] index)
		{
			Control control = target as Control;
			if (control != null && control.InvokeRequired)
			{
				control.Invoke(new Action(delegate { SetProperty(target, property, value, index); }));
				return;
			}
			target.GetType().GetProperty(property).SetValue(target, value, index);
		}

		public static void Refresh(Control control)
		{
			if (control.InvokeRequired)
			{
				control.Invoke(new MethodInvoker(control.Refresh));
			}
			else
			{
				control.Refresh();
			}
		}
	}

	/// <summary>
	/// A docked panel with a grid that shows a section of settings under their translated names.
	/// </summary>
	public class LVSettingsPanel : DockContent
	{
		protected PropertyGrid propertyGrid = new PropertyGrid();

		public LVSettingsPanel()
		{
			propertyGrid.Dock = DockStyle.Fill;
			// Mono's grid files the rows of a category under a row named like it: no categories.
			propertyGrid.PropertySort = PropertySort.Alphabetical;
			Controls.Add(propertyGrid);
		}

		public void SetLanguage(string language)
		{
			LVLanguage.Translate(this, language);
			propertyGrid.SelectedObject = InitializePropertyGrid();
		}

		/// <summary>
		/// Fills the bag with the settings of the category, named through this panel's resources.
		/// </summary>
		public void ActivateSection(LVCommonSettings settings, PropertyBag bag, LVSettingCategory category)
		{
			ResourceManager resources = this is ITranslatableContainer ? ((ITranslatableContainer)this).GetRessMgr() : null;
			foreach (LVSetting setting in settings.mSettings)
			{
				if (setting.IsIn(category))
				{
					bag.Add(setting, resources);
				}
			}
		}

		public void SetSettingReadOnly(bool readOnly, string name, string category)
		{
			PropertyBag bag = propertyGrid.SelectedObject as PropertyBag;
			if (bag != null)
			{
				bag.SetReadOnly(name, category, readOnly);
			}
		}

		public void RefreshGrid()
		{
			propertyGrid.Refresh();
		}

		protected virtual PropertyBag InitializePropertyGrid()
		{
			return null;
		}
	}
}
