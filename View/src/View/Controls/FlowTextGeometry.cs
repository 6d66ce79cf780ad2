/*
 * Two text elements that sit on a Canvas implement IView.IFlowText, and both move by reading and
 * writing the Canvas Top and Left attached properties. FlowTextLabel shows its text as Label
 * content. FlowTextGeometry turns its text into an outline geometry once, during initialization,
 * and draws it with a separate fill brush and stroke pen.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Globalization;
using ObviVex.Model.ViewModels;

namespace ObviVex.View.Controls
{
	/// <summary>
	/// 上に流れるだけの単純なテキスト。
	/// </summary>
	public class FlowTextLabel : Label, IView.IFlowText
	{
		public double Top
		{
			get { return Canvas.GetTop(this); }
			set { Canvas.SetTop(this, value); }
		}
		public double Left
		{
			get { return Canvas.GetLeft(this); }
			set { Canvas.SetLeft(this, value); }
		}
		public double Width
		{
			get { return base.ActualWidth; }
		}
		/// <summary>
		/// Reports the font size rather than a measured height, so line spacing and descenders are
		/// not counted.
		/// </summary>
		public double Height
		{
			get { return FontSize; }
		}
		public new double ActualWidth
		{
			get { throw new Exception(); }
		}
		public new double ActualHeight
		{
			get { throw new Exception(); }
		}
		public string Text
		{
			get { return Content as string; }
			set { Content = value; }
		}
	}

	/// <summary>
	/// 上に流れるだけの単純なテキスト。
	/// </summary>
	public class FlowTextGeometry : FrameworkElement, IView.IFlowText
	{
		/// <summary>
		/// Built once by CreateText and reused on every render; later changes to Text, font or Bold
		/// do not rebuild it.
		/// </summary>
		Geometry _textGeometry;
		public double Top
		{
			get { return Canvas.GetTop(this); }
			set { Canvas.SetTop(this, value); }
		}
		public double Left
		{
			get { return Canvas.GetLeft(this); }
			set { Canvas.SetLeft(this, value); }
		}

		public FontFamily FontFamily { get; set; }

		public double FontSize { get; set; }

		public System.Windows.Media.Brush Foreground { get; set; }

		public System.Windows.Media.Brush Stroke { get; set; }

		public ushort StrokeThickness { get; set; }

		public string Text { get; set; }

		public bool Bold { get; set; }

		/// <summary>
		/// The properties must already be set here, as they are when assigned in XAML, because this
		/// is the only place the geometry is built.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			CreateText();
		}

		void CreateText()
		{
			// The null check means a second call leaves the existing geometry and size in place.
			if (_textGeometry == null)
			{
				FontStyle fontStyle = FontStyles.Normal;
				FontWeight fontWeight = Bold ? FontWeights.Bold : FontWeights.Medium;
				// The black brush only satisfies FormattedText; the geometry keeps no colour, and
				// OnRender applies Foreground and Stroke.
				FormattedText formattedText = new FormattedText(Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
					new Typeface(this.FontFamily, fontStyle, fontWeight, FontStretches.Normal), this.FontSize, Brushes.Black);
				_textGeometry = formattedText.BuildGeometry(new Point(0, 0));
				// The size reaches the far edge of the glyph bounds plus the pen width, so the
				// stroke is not clipped. For example, bounds Left 2 and Width 50 with
				// StrokeThickness 3 give Width 55.
				this.Width = _textGeometry.Bounds.Left + _textGeometry.Bounds.Width + this.StrokeThickness;
				this.Height = _textGeometry.Bounds.Top + _textGeometry.Bounds.Height + this.StrokeThickness;
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			drawingContext.DrawGeometry(this.Foreground, new Pen(this.Stroke, this.StrokeThickness), _textGeometry);
		}
	}

}
