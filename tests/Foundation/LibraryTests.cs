/*
 * Checks three library pieces without the database: the custom history writer's log line, the
 * Parameter helper's formatting and checks, and the WizardHeader control's painting. The painting
 * is judged by reading pixels back from the screen.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlneNo.Application.Parameters;
using AlneNo.SmartBatch.Data;
using ReflectionIT.Common.Windows.Forms;
using Xunit;

namespace SmartBatch.Tests.Foundation
{
	public class LibraryTests
	{
		[Fact]
		public void CustomHistoryAppendsALinePerEvent()
		{
			Guid id = Guid.NewGuid();
			// The writer appends to CustomHistory.log in a CustomHistory folder under the
			// application base directory. The test finds its own line by a fresh Guid, so earlier
			// lines in the file don't matter.
			new AlneNo.SmartBatch.CustomHistory.HistoryWriter().Write(id, "Copy", "Nightly", "Batch", HistoryEvents.Error, "failed");
			string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomHistory", "CustomHistory.log"));
			// The expected line keeps two spaces after "Message:", exactly as the writer formats
			// it.
			Assert.Contains("History Event ID (" + id + ") Operation (Copy) Step (Nightly) Job (Batch) - History event (Error) Message:  failed", log);
		}

		[Fact]
		public void ParametersAreValidatedAndFormatted()
		{
			Parameter parameter = new Parameter();
			// The format is a date pattern, a bar, then a day offset, so 2024-01-10 with -3 gives
			// 2024-01-07. Without the offset, the result is the string ERROR rather than an
			// exception.
			Assert.Equal("2024-01-07", parameter.FormatDateTimeCalcDays("2024-01-10", "yyyy-MM-dd|-3"));
			Assert.Equal("ERROR", parameter.FormatDateTimeCalcDays("2024-01-10", "yyyy-MM-dd"));
			// Unparsable input to FormatNumber also gives ERROR, while 12.5 with the format 0.00
			// gives 12.50.
			Assert.Equal("ERROR", parameter.FormatNumber("abc", "0.00"));
			Assert.Equal("12.50", parameter.FormatNumber("12.5", "0.00"));
			Assert.True(parameter.IsValidNumber("42"));
			Assert.False(parameter.IsValidDateTime("not a date"));
			// A text of 256 characters is rejected.
			Assert.False(parameter.IsValidText(new string('a', 256)));
			Assert.True(parameter.Methods().ContainsKey("FormatNumber"));
		}

		[Fact]
		public void WizardHeaderPaintsItsTextAndSeparator()
		{
			using (Form form = new Form())
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Location = new Point(0, 0);
				form.Size = new Size(420, 200);
				WizardHeader header = new WizardHeader();
				header.Text = "Database Wizard";
				header.Description = "Choose the database";
				form.Controls.Add(header);
				form.Show();
				// Pumping messages 20 times, 20 ms apart, lets the form appear and paint before
				// Refresh forces one more paint.
				for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
				header.Refresh();
				Application.DoEvents();

				// CopyFromScreen reads what is shown on screen, so the form must be visible at (0,
				// 0). The header's client area is first turned into screen coordinates.
				Rectangle area = header.RectangleToScreen(header.ClientRectangle);
				using (Bitmap shot = new Bitmap(area.Width, area.Height))
				{
					using (Graphics g = Graphics.FromImage(shot))
						g.CopyFromScreen(area.Location, Point.Empty, area.Size);
					// Counts pixels below half brightness in x 20–199 and y 8–44, which is 180 ×
					// 37 = 6660 pixels. More than 50 dark pixels is taken as drawn text.
					int dark = 0;
					for (int x = 20; x < 200; x++)
						for (int y = 8; y < 45; y++)
							if (shot.GetPixel(x, y).GetBrightness() < 0.5f) dark++;
					Assert.True(dark > 50, "no text drawn");
					// At x 100, two pixels above the header's bottom edge, the separator must not
					// be white.
					Assert.NotEqual(Color.White.ToArgb(), shot.GetPixel(100, header.Height - 2).ToArgb());
				}
			}
		}
	}
}
