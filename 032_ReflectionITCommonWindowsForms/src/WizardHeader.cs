using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ReflectionIT.Common.Windows.Forms
{
	/// <summary>
	/// Wizard header control used in the WizardControl.
	/// </summary>
	[ToolboxBitmap(typeof(Bitmap))]
	[DefaultProperty("Description")]
	public class WizardHeader : Control
	{
		/// <summary>
		/// Gets or set a value decribing the image displayed in the header.
		/// </summary>
		private Image mImage;
		/// <summary>
		/// Gets or sets the text of the description.
		/// </summary>
		private string mDescription = "";
		/// <summary>
		/// Creates a new wizard header instance.
		/// </summary>		
		public WizardHeader()
		{
			BackColor = Color.White;
			Dock = DockStyle.Top;
			
			// The header cannot take focus, so tabbing skips it.
			SetStyle(ControlStyles.Selectable, false);
			// The layout depends on Width and Height, so a resize must repaint the whole control
			// and not just the newly exposed strip.
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		/// <summary>
		/// Raises the Paint event.
		/// </summary>
		/// <param name="e">A PaintEventArgs containing the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Graphics g = e.Graphics;

			Pen p = new Pen(SystemColors.ControlDark);
			p.Width = 1;
			// The separator sits two pixels above the bottom; at the default height of 60 it is
			// drawn at y = 58.
			g.DrawLine(p, new Point(0, Height - 2), new Point(Width - 2, Height - 2));

			Font f = new Font(Font, FontStyle.Bold);
			SolidBrush b = new SolidBrush(ForeColor);
			g.DrawString(Text, f, b, 20, 11);

			g.DrawString(Description, Font, b, 42, 26);

			if (Image != null)
			{
				Bitmap bmp = (Bitmap) Image;
				// Right-aligned 10 pixels from the edge and centred vertically; a 48x48 image in a
				// 408x60 header lands at (350, 6).
				g.DrawImage(Image, 
					Width - bmp.Width - 10, 
					(Height - bmp.Height) / 2
					);
			}
			p.Dispose();
			f.Dispose();
			b.Dispose();
		}
		/// <summary>
		/// Gets or sets the text of the description.
		/// </summary>
		[Bindable(true), 
		Category("Appearance"), 
		DefaultValue(""),
		Description("The text of the description.")]
		public string Description
		{
			get { return mDescription; }
			set 
			{ 
				mDescription = value; 
				// Each setter invalidates so that the new value shows on the next paint.
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the text of the WizardHeader.
		/// </summary>
		[Bindable(false), 
		Category("Appearance"),
		DefaultValue("Text"),
		Description("The text of the WizardHeader.")]
		public override string Text 
		{ 
			get { return base.Text;  } 
			set 
			{ 
				base.Text = value;

				Invalidate();
			} 
		}
		/// <summary>
		/// Gets or sets the image of the header.
		/// </summary>
		[Bindable(true), 
		Category("Appearance"), 
		Description("The image displayed in the header.")]
		public Image Image 
		{
			get { return mImage; }
			set 
			{
				mImage = value;

				Invalidate();
			}
		}

		/// <summary>
		/// Gets the default size of the header.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				return new Size(408, 60);
			}
		}
	}
}
