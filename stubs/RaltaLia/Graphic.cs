// Stand-in for the maker's framework's graphic panel and its drawables (grids, axes, curves and
// title), written from their callers: only the members that the graph panel uses, with a small
// renderer behind them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Where a drawable goes in the panel; also the side an axis is drawn on.
	/// </summary>
	public enum Orientation
	{
		/// <summary>Main plotting area.</summary>
		Principal,
		/// <summary>South margin: horizontal axis along the bottom edge of the main area.</summary>
		Above,
		/// <summary>West margin: vertical axis along the left edge of the main area.</summary>
		Left,
		/// <summary>North margin: graph title.</summary>
		North
	}

	/// <summary>
	/// Something the graphic panel draws.
	/// </summary>
	public abstract class LVGraphicItem
	{
		internal static readonly Font TextFont = new Font(FontFamily.GenericSansSerif, 8.25f);
		internal static readonly Font SmallFont = new Font(FontFamily.GenericSansSerif, 6.5f);
		internal static readonly StringFormat Tight = StringFormat.GenericTypographic;
		internal static readonly StringFormat CenterTop = new StringFormat { Alignment = StringAlignment.Center };
		internal static readonly StringFormat CenterBottom = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Far };
		internal static readonly StringFormat RightTop = new StringFormat { Alignment = StringAlignment.Far };
		internal static readonly StringFormat CenterMiddle = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

		public bool DoDraw { get; set; } = true;
		public Color ItemColor { get; set; } = Color.Black;

		/// <summary>
		/// Draws the item into its own area (its margin or the main area).
		/// </summary>
		internal abstract void Draw(Graphics g, Rectangle area, Rectangle main);

		/// <summary>
		/// The main area as drawn: its right and bottom lines fall inside the rectangle.
		/// </summary>
		internal static RectangleF PlotRect(Rectangle main)
		{
			return new RectangleF(main.X, main.Y, main.Width - 1, main.Height - 1);
		}

		internal static bool Finite(double v)
		{
			return !double.IsNaN(v) && !double.IsInfinity(v);
		}
	}

	/// <summary>
	/// Panel with a main area and four margins, drawing its drawables in the order added.
	/// </summary>
	public class LVGraphicPanel : UserControl
	{
		private readonly List<KeyValuePair<LVGraphicItem, Orientation>> items = new List<KeyValuePair<LVGraphicItem, Orientation>>();
		private Color mainColor = Color.White;
		private Color northColor = SystemColors.Control;
		private Color southColor = SystemColors.Control;
		private Color eastColor = SystemColors.Control;
		private Color westColor = SystemColors.Control;
		private int northWidth;
		private int southWidth;
		private int eastWidth;
		private int westWidth;

		public LVGraphicPanel()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		public Color MainPanelcolor
		{
			get { return this.mainColor; }
			set { Set(ref this.mainColor, value); }
		}
		public Color NorthPanelcolor
		{
			get { return this.northColor; }
			set { Set(ref this.northColor, value); }
		}
		public Color SouthPanelcolor
		{
			get { return this.southColor; }
			set { Set(ref this.southColor, value); }
		}
		public Color EastPanelcolor
		{
			get { return this.eastColor; }
			set { Set(ref this.eastColor, value); }
		}
		public Color WestPanelcolor
		{
			get { return this.westColor; }
			set { Set(ref this.westColor, value); }
		}
		public int NorthPanelWidth
		{
			get { return this.northWidth; }
			set { Set(ref this.northWidth, value); }
		}
		public int SouthPanelWidth
		{
			get { return this.southWidth; }
			set { Set(ref this.southWidth, value); }
		}
		public int EastPanelWidth
		{
			get { return this.eastWidth; }
			set { Set(ref this.eastWidth, value); }
		}
		public int WestPanelWidth
		{
			get { return this.westWidth; }
			set { Set(ref this.westWidth, value); }
		}
		public int ScalePanel { get; set; }
		public bool ScrollablePanel { get; set; }
		public bool SelectableCurve { get; set; }

		public void AddDrawableToPanel(LVGraphicItem item, Orientation where)
		{
			this.items.Add(new KeyValuePair<LVGraphicItem, Orientation>(item, where));
			Invalidate();
		}

		/// <summary>
		/// Draws the panel from the origin, sized to the clip (the control's size when there is
		/// none), through a bitmap: Mono's printer graphics misplace text.
		/// </summary>
		public void Print(Graphics g)
		{
			RectangleF clip = g.ClipBounds;
			Size size = ClientSize;
			if (clip.Right >= 1 && clip.Bottom >= 1 && clip.Right < 100000 && clip.Bottom < 100000)
			{
				size = new Size((int)clip.Right, (int)clip.Bottom);
			}
			using (Bitmap page = new Bitmap(Math.Max(size.Width, 1) * 2, Math.Max(size.Height, 1) * 2))
			using (Graphics pageGraphics = Graphics.FromImage(page))
			{
				pageGraphics.ScaleTransform(2, 2);
				Render(pageGraphics, size);
				g.DrawImage(page, 0, 0, size.Width, size.Height);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Render(e.Graphics, ClientSize);
			base.OnPaint(e);
		}

		private void Set<T>(ref T field, T value)
		{
			field = value;
			Invalidate();
		}

		private void Render(Graphics g, Size size)
		{
			int w = Math.Max(size.Width, 0);
			int h = Math.Max(size.Height, 0);
			int n = Math.Min(Math.Max(this.northWidth, 0), h);
			int s = Math.Min(Math.Max(this.southWidth, 0), h - n);
			int west = Math.Min(Math.Max(this.westWidth, 0), w);
			int east = Math.Min(Math.Max(this.eastWidth, 0), w - west);
			Rectangle main = new Rectangle(west, n, w - west - east, h - n - s);
			Rectangle[] areas = new Rectangle[]
			{
				main,
				new Rectangle(0, h - s, w, s),
				new Rectangle(0, n, west, main.Height),
				new Rectangle(0, 0, w, n)
			};
			Fill(g, this.mainColor, main);
			Fill(g, this.southColor, areas[(int)Orientation.Above]);
			Fill(g, this.westColor, areas[(int)Orientation.Left]);
			Fill(g, this.northColor, areas[(int)Orientation.North]);
			Fill(g, this.eastColor, new Rectangle(w - east, n, east, main.Height));
			if (main.Width < 2 || main.Height < 2)
			{
				return;
			}
			foreach (KeyValuePair<LVGraphicItem, Orientation> item in this.items)
			{
				if (item.Key.DoDraw)
				{
					item.Key.Draw(g, areas[(int)item.Value], main);
				}
			}
		}

		private static void Fill(Graphics g, Color color, Rectangle r)
		{
			if (r.Width > 0 && r.Height > 0)
			{
				using (SolidBrush brush = new SolidBrush(color))
				{
					g.FillRectangle(brush, r);
				}
			}
		}
	}

	/// <summary>
	/// Axis along the bottom (Above) or left (Left) edge of the main area.
	/// </summary>
	public abstract class LVGraphicAxis : LVGraphicItem
	{
		private RectangleF lastLabel;

		public float Min { get; set; }
		public float Max { get; set; } = 10;
		public float Spacing { get; set; } = 1;
		public Orientation Orientation { get; set; } = Orientation.Above;
		public bool ShowNumbers { get; set; } = true;
		public bool ShowFirstNumber { get; set; } = true;
		public bool ShowLastNumber { get; set; } = true;
		public bool ShowUnits { get; set; } = true;
		public bool Invert { get; set; }
		public Color TextColor { get; set; } = Color.Black;
		public string Units { get; set; } = "";
		public string Text { get; set; } = "";

		/// <summary>
		/// Position of a data value on the scale between Min and Max; NaN when it has none.
		/// </summary>
		internal abstract double Scale(double value);

		/// <summary>
		/// Draws the ticks and numbers.
		/// </summary>
		internal abstract void DrawScale(Graphics g, RectangleF p, Pen pen, Brush brush);

		/// <summary>
		/// Pixel coordinate of a data value in the main area: x for a horizontal axis, y for a
		/// vertical one. NaN when the value or the limits give none.
		/// </summary>
		internal double ToPixel(double value, RectangleF p)
		{
			return ScaleToPixel(Scale(value), p);
		}

		internal double ScaleToPixel(double s, RectangleF p)
		{
			double min = Min;
			double max = Max;
			if (!Finite(s) || !Finite(min) || !Finite(max) || max == min)
			{
				return double.NaN;
			}
			double f = (s - min) / (max - min);
			if (Invert)
			{
				f = 1 - f;
			}
			return (Orientation == Orientation.Left ? p.Bottom - f * p.Height : p.Left + f * p.Width);
		}

		internal float Length(RectangleF p)
		{
			return (Orientation == Orientation.Left ? p.Height : p.Width);
		}

		internal override void Draw(Graphics g, Rectangle area, Rectangle main)
		{
			RectangleF p = PlotRect(main);
			bool vertical = (Orientation == Orientation.Left);
			this.lastLabel = RectangleF.Empty;
			using (Pen pen = new Pen(ItemColor))
			using (SolidBrush brush = new SolidBrush(TextColor))
			{
				g.DrawLine(pen, p.Left, (vertical ? p.Top : p.Bottom), (vertical ? p.Left : p.Right), p.Bottom);
				DrawScale(g, p, pen, brush);
				// Units go beyond the top of a vertical axis, or under the right end of a
				// horizontal one on the title's line, clear of the numbers.
				float titleLine = p.Bottom + 8 + TextFont.GetHeight(g);
				if (ShowUnits && !string.IsNullOrEmpty(Units))
				{
					g.DrawString(Units, TextFont, brush, (vertical ? p.Left : p.Right), (vertical ? p.Top - 11 : titleLine), (vertical ? CenterBottom : RightTop));
				}
				if (!string.IsNullOrEmpty(Text))
				{
					if (vertical)
					{
						GraphicsState state = g.Save();
						g.TranslateTransform(area.Left + 2, p.Top + p.Height / 2);
						g.RotateTransform(-90);
						g.DrawString(Text, TextFont, brush, 0, 0, CenterTop);
						g.Restore(state);
					}
					else
					{
						g.DrawString(Text, TextFont, brush, p.Left + p.Width / 2, titleLine, CenterTop);
					}
				}
			}
		}

		/// <summary>
		/// Draws a tick of the given length at a scale position.
		/// </summary>
		internal void Tick(Graphics g, Pen pen, double s, RectangleF p, float length)
		{
			double v = ScaleToPixel(s, p);
			if (Finite(v))
			{
				bool vertical = (Orientation == Orientation.Left);
				g.DrawLine(pen, (vertical ? p.Left - length : (float)v), (vertical ? (float)v : p.Bottom), (vertical ? p.Left : (float)v), (vertical ? (float)v : p.Bottom + length));
			}
		}

		/// <summary>
		/// Draws a number beside the tick at a scale position, with an optional exponent, unless
		/// it would overlap the previous number.
		/// </summary>
		internal void Label(Graphics g, Brush brush, double s, RectangleF p, string text, string exponent)
		{
			double v = ScaleToPixel(s, p);
			if (!Finite(v))
			{
				return;
			}
			SizeF t = g.MeasureString(text, TextFont, PointF.Empty, Tight);
			float w = t.Width + (exponent == null ? 0 : g.MeasureString(exponent, SmallFont, PointF.Empty, Tight).Width + 1);
			RectangleF r = (Orientation == Orientation.Left
				? new RectangleF(p.Left - 7 - w, (float)v - t.Height / 2, w, t.Height)
				: new RectangleF((float)v - w / 2, p.Bottom + 6, w, t.Height));
			if (!this.lastLabel.IsEmpty && this.lastLabel.IntersectsWith(r))
			{
				return;
			}
			this.lastLabel = RectangleF.Inflate(r, 4, 1);
			g.DrawString(text, TextFont, brush, r.X, r.Y, Tight);
			if (exponent != null)
			{
				g.DrawString(exponent, SmallFont, brush, r.X + t.Width + 1, r.Y - 3, Tight);
			}
		}
	}

	/// <summary>
	/// Linear axis: a tick every Spacing from Min to Max.
	/// </summary>
	public class LVGraphicLinAxis : LVGraphicAxis
	{
		public string ScaleFormat { get; set; } = "";

		internal override double Scale(double value)
		{
			return value;
		}

		internal override void DrawScale(Graphics g, RectangleF p, Pen pen, Brush brush)
		{
			double min = Min;
			double max = Max;
			double step = Spacing;
			if (!Finite(min) || !Finite(max) || !Finite(step) || step <= 0 || max == min)
			{
				return;
			}
			double count = Math.Floor(Math.Abs(max - min) / step + 1e-6);
			if (count < 1 || count > Length(p))
			{
				return;
			}
			double dir = (max > min ? step : -step);
			for (int i = 0; i <= (int)count; i++)
			{
				double v = min + i * dir;
				if (Math.Abs(v) < step * 1e-6)
				{
					v = 0;
				}
				Tick(g, pen, v, p, 5);
				if (ShowNumbers && (i > 0 || ShowFirstNumber) && (i < count || ShowLastNumber))
				{
					Label(g, brush, v, p, ((float)v).ToString(ScaleFormat), null);
				}
			}
		}
	}

	/// <summary>
	/// Logarithmic axis: Min and Max are decade exponents.
	/// </summary>
	public class LVGraphicLogAxis : LVGraphicAxis
	{
		/// <summary>
		/// Sub-ticks of each decade (9: at 1..9 x 10^k).
		/// </summary>
		public int SubSpacing { get; set; } = 9;

		internal override double Scale(double value)
		{
			return (value > 0 ? Math.Log10(value) : double.NaN);
		}

		internal override void DrawScale(Graphics g, RectangleF p, Pen pen, Brush brush)
		{
			double min = Min;
			double max = Max;
			if (!Finite(min) || !Finite(max) || max == min)
			{
				return;
			}
			double count = Math.Floor(Math.Abs(max - min) + 1e-6);
			if (count < 1 || count > Length(p))
			{
				return;
			}
			double dir = (max > min ? 1 : -1);
			bool subTicks = (SubSpacing > 1 && count * SubSpacing <= Length(p));
			for (int i = 0; i <= (int)count; i++)
			{
				double e = min + i * dir;
				Tick(g, pen, e, p, 5);
				if (subTicks && i < count)
				{
					for (int j = 1; j < SubSpacing; j++)
					{
						Tick(g, pen, Math.Min(e, e + dir) + Math.Log10(1 + j * 9.0 / SubSpacing), p, 3);
					}
				}
				if (ShowNumbers && (i > 0 || ShowFirstNumber) && (i < count || ShowLastNumber))
				{
					Label(g, brush, e, p, "10", ((float)e).ToString("0.###"));
				}
			}
		}
	}

	/// <summary>
	/// Grid of the main area: linear divisions, or decades with log-spaced sub-lines.
	/// </summary>
	public abstract class LVGraphicGridBase : LVGraphicItem
	{
		private readonly bool logX;
		private readonly bool logY;
		internal int subX;
		internal int subY;
		internal bool invertX;

		internal LVGraphicGridBase(bool logX, bool logY)
		{
			this.logX = logX;
			this.logY = logY;
		}

		public Color BackgroundColor { get; set; } = Color.White;
		public Color BorderColor { get; set; } = Color.Black;
		/// <summary>
		/// Divisions (or decades) along X, drawn as vertical lines.
		/// </summary>
		public int VerticalDivisionNb { get; set; }
		/// <summary>
		/// Divisions (or decades) along Y, drawn as horizontal lines.
		/// </summary>
		public int HorizontalDivisionNb { get; set; }

		internal override void Draw(Graphics g, Rectangle area, Rectangle main)
		{
			RectangleF p = PlotRect(main);
			using (SolidBrush back = new SolidBrush(BackgroundColor))
			{
				g.FillRectangle(back, main);
			}
			using (Pen pen = new Pen(ItemColor))
			{
				Lines(g, pen, p, VerticalDivisionNb, (this.logX ? this.subX : -1), this.invertX, false);
				Lines(g, pen, p, HorizontalDivisionNb, (this.logY ? this.subY : -1), false, true);
			}
			using (Pen border = new Pen(BorderColor))
			{
				g.DrawRectangle(border, p.X, p.Y, p.Width, p.Height);
			}
		}

		/// <summary>
		/// Lines of one direction: n linear divisions (sub &lt; 0), or n decades each with sub
		/// log-spaced lines. Nothing for n not positive or beyond the size in pixels.
		/// </summary>
		private static void Lines(Graphics g, Pen pen, RectangleF p, int n, int sub, bool invert, bool horizontal)
		{
			float length = (horizontal ? p.Height : p.Width);
			if (n <= 0 || n > length)
			{
				return;
			}
			int per = (sub > 1 && (long)n * sub <= length ? sub : 1);
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < per; j++)
				{
					double f = (sub < 0 ? (double)i / n : (i + Math.Log10(1 + j * 9.0 / per)) / n);
					if (invert)
					{
						f = 1 - f;
					}
					if (horizontal)
					{
						float y = (float)(p.Bottom - f * p.Height);
						g.DrawLine(pen, p.Left, y, p.Right, y);
					}
					else
					{
						float x = (float)(p.Left + f * p.Width);
						g.DrawLine(pen, x, p.Top, x, p.Bottom);
					}
				}
			}
		}
	}

	/// <summary>
	/// Linear grid.
	/// </summary>
	public class LVGraphicGrid : LVGraphicGridBase
	{
		public LVGraphicGrid() : base(false, false)
		{
		}
	}

	/// <summary>
	/// Grid logarithmic along X, linear along Y.
	/// </summary>
	public class LVGraphicAbLogGrid : LVGraphicGridBase
	{
		public LVGraphicAbLogGrid() : base(true, false)
		{
		}

		public int VerticalSubDivisionNb
		{
			get { return this.subX; }
			set { this.subX = value; }
		}
		public bool InvertX
		{
			get { return this.invertX; }
			set { this.invertX = value; }
		}
	}

	/// <summary>
	/// Grid linear along X, logarithmic along Y.
	/// </summary>
	public class LVGraphicOrLogGrid : LVGraphicGridBase
	{
		public LVGraphicOrLogGrid() : base(false, true)
		{
		}

		public int HorizontalSubDivisionNb
		{
			get { return this.subY; }
			set { this.subY = value; }
		}
	}

	/// <summary>
	/// Grid logarithmic both ways.
	/// </summary>
	public class LVGraphicLogGrid : LVGraphicGridBase
	{
		public LVGraphicLogGrid() : base(true, true)
		{
		}

		public int VerticalSubDivisionNb
		{
			get { return this.subX; }
			set { this.subX = value; }
		}
		public int HorizontalSubDivisionNb
		{
			get { return this.subY; }
			set { this.subY = value; }
		}
		public bool InvertX
		{
			get { return this.invertX; }
			set { this.invertX = value; }
		}
	}

	/// <summary>
	/// Data drawn through a horizontal and a vertical axis.
	/// </summary>
	public abstract class LVGraphicCurve : LVGraphicItem
	{
		private readonly List<PointF> data = new List<PointF>();

		public List<PointF> Data
		{
			get { return this.data; }
		}
		public LVGraphicAxis HorizontalAxis { get; set; }
		public LVGraphicAxis VerticalAxis { get; set; }

		public void ClearData()
		{
			this.data.Clear();
		}

		public void AddData(float x, float y)
		{
			this.data.Add(new PointF(x, y));
		}
	}

	/// <summary>
	/// Curve drawn as lines, dots or both, clipped to the main area.
	/// </summary>
	public class LVGraphicPointCurve : LVGraphicCurve
	{
		public bool ShowCurves { get; set; } = true;
		public bool ShowPoints { get; set; }
		public Color DotColor { get; set; } = Color.Black;
		public float DotRadius { get; set; } = 2;

		internal override void Draw(Graphics g, Rectangle area, Rectangle main)
		{
			if (HorizontalAxis == null || VerticalAxis == null || Data.Count == 0)
			{
				return;
			}
			RectangleF p = PlotRect(main);
			double r = (Finite(DotRadius) && DotRadius > 0 ? Math.Min(DotRadius, Math.Min(p.Width, p.Height)) : 0);
			GraphicsState state = g.Save();
			g.IntersectClip(main);
			using (Pen pen = new Pen(ItemColor))
			using (SolidBrush dot = new SolidBrush(DotColor))
			{
				double px = double.NaN;
				double py = double.NaN;
				foreach (PointF d in Data)
				{
					double x = HorizontalAxis.ToPixel(d.X, p);
					double y = VerticalAxis.ToPixel(d.Y, p);
					if (!Finite(x) || !Finite(y))
					{
						x = double.NaN;
					}
					else
					{
						if (ShowCurves && Finite(px))
						{
							Segment(g, pen, p, px, py, x, y);
						}
						if (ShowPoints && r > 0 && x >= p.Left - r && x <= p.Right + r && y >= p.Top - r && y <= p.Bottom + r)
						{
							g.FillEllipse(dot, (float)(x - r), (float)(y - r), (float)(2 * r), (float)(2 * r));
						}
					}
					px = x;
					py = y;
				}
			}
			g.Restore(state);
		}

		/// <summary>
		/// Draws the part of a segment inside the main area (Liang-Barsky), so GDI+ only gets
		/// coordinates within it.
		/// </summary>
		private static void Segment(Graphics g, Pen pen, RectangleF p, double x0, double y0, double x1, double y1)
		{
			double t0 = 0;
			double t1 = 1;
			double dx = x1 - x0;
			double dy = y1 - y0;
			if (!Clip(-dx, x0 - p.Left, ref t0, ref t1) || !Clip(dx, p.Right - x0, ref t0, ref t1)
				|| !Clip(-dy, y0 - p.Top, ref t0, ref t1) || !Clip(dy, p.Bottom - y0, ref t0, ref t1))
			{
				return;
			}
			g.DrawLine(pen, Bound(x0 + t0 * dx, p.Left, p.Right), Bound(y0 + t0 * dy, p.Top, p.Bottom),
				Bound(x0 + t1 * dx, p.Left, p.Right), Bound(y0 + t1 * dy, p.Top, p.Bottom));
		}

		private static bool Clip(double q, double r, ref double t0, ref double t1)
		{
			if (q == 0)
			{
				return (r >= 0);
			}
			double t = r / q;
			if (q < 0)
			{
				if (t > t1)
				{
					return false;
				}
				t0 = Math.Max(t0, t);
			}
			else
			{
				if (t < t0)
				{
					return false;
				}
				t1 = Math.Min(t1, t);
			}
			return true;
		}

		private static float Bound(double v, float low, float high)
		{
			return (float)Math.Max(low, Math.Min(high, v));
		}
	}

	/// <summary>
	/// Text centred in its area.
	/// </summary>
	public class LVGraphicTitle : LVGraphicItem
	{
		private static readonly Font TitleFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);

		public string Text { get; set; } = "";

		internal override void Draw(Graphics g, Rectangle area, Rectangle main)
		{
			if (string.IsNullOrEmpty(Text) || area.Width <= 0 || area.Height <= 0)
			{
				return;
			}
			using (SolidBrush brush = new SolidBrush(ItemColor))
			{
				g.DrawString(Text, TitleFont, brush, area, CenterMiddle);
			}
		}
	}
}
