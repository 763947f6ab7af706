/*
 * A GoView whose background is a two-colour diagonal gradient. Before each paint it reads the
 * start colour from DiagramViewControl's colour picker, fills the whole document extent, and then
 * lets the base view draw its own decoration on top.
 */
using Northwoods.Go;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AlneNo.SmartBatch.SbAdmin
{
	// This class creates a gradient consisting of two colors.
	public class GoViewGradient : GoView
	{
		private static Color startColor = Color.RoyalBlue;
		private static Color endColor = Color.WhiteSmoke;

        public GoViewGradient()
        {
		}

		protected override void PaintBackgroundDecoration(Graphics g, RectangleF clipRect)
		{
			// Read on every paint, so a newly picked colour shows on the next repaint.
			startColor = DiagramViewControl.frmColors.btnBackGroundX.SelectedColor;
			// The gradient spans the document bounds rather than the clip rectangle, so it stays
			// aligned while scrolling.
			RectangleF r = DocExtent;
			Brush brush = new LinearGradientBrush(r, startColor, endColor, LinearGradientMode.BackwardDiagonal);
			g.FillRectangle(brush, r);
			brush.Dispose(); // its GDI+ resource is freed
			base.PaintBackgroundDecoration(g, clipRect);
		}
	}
}
