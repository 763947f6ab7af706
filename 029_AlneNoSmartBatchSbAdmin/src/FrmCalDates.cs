/*
 * Shows a calendar of several months in which clicking a day turns its bolding on or off, and lets
 * the user change how many months are shown. The owner fills the bolded set through SelectedDates
 * and reads it back through the same property, either after OK or from an Applied handler. The
 * allDates table mirrors the calendar's bolded list so that each click knows which way to toggle.
 * Each month link calls setDate to set the month grid, then sizeIt to fit the controls around it,
 * and then places the buttons for that width.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.SbAdmin
{
	public class FrmCalDates : System.Windows.Forms.Form
	{
		#region  Class level declarations
		private DateTime[] selectedDates;
		private System.Windows.Forms.TabPage tbCalendar;
		private System.Windows.Forms.MonthCalendar calDates;
		private System.Windows.Forms.Label lblShowMonths;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.LinkLabel lnkOne;
		private System.Windows.Forms.LinkLabel lnkThree;
		private System.Windows.Forms.LinkLabel lnkSix;
		private System.Windows.Forms.LinkLabel lnkNine;
		private System.Windows.Forms.TabControl tbDates;
		private System.Windows.Forms.LinkLabel lnkTwelve;
		/// <summary>
		/// Holds the dates that are bolded now, keyed by the date with no time part.
		/// calDates_DateSelected checks it to decide whether a click adds or removes bolding, so it
		/// must stay in step with calDates.BoldedDates.
		/// </summary>
		private Hashtable allDates = new Hashtable();
		#endregion
		#region "Windows Form Designer generated code"
		public FrmCalDates()
		{
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.tbDates = new System.Windows.Forms.TabControl();
			this.tbCalendar = new System.Windows.Forms.TabPage();
			this.calDates = new System.Windows.Forms.MonthCalendar();
			this.lblShowMonths = new System.Windows.Forms.Label();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.lnkOne = new System.Windows.Forms.LinkLabel();
			this.lnkThree = new System.Windows.Forms.LinkLabel();
			this.lnkSix = new System.Windows.Forms.LinkLabel();
			this.lnkNine = new System.Windows.Forms.LinkLabel();
			this.lnkTwelve = new System.Windows.Forms.LinkLabel();
			this.tbDates.SuspendLayout();
			this.tbCalendar.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbDates
			// 
			this.tbDates.Controls.Add(this.tbCalendar);
			this.tbDates.Location = new System.Drawing.Point(6, 7);
			this.tbDates.Name = "tbDates";
			this.tbDates.SelectedIndex = 0;
			this.tbDates.Size = new System.Drawing.Size(802, 481);
			this.tbDates.TabIndex = 10;
			// 
			// tbCalendar
			// 
			this.tbCalendar.Controls.Add(this.calDates);
			this.tbCalendar.Location = new System.Drawing.Point(4, 22);
			this.tbCalendar.Name = "tbCalendar";
			this.tbCalendar.Size = new System.Drawing.Size(794, 455);
			this.tbCalendar.TabIndex = 0;
			this.tbCalendar.Text = "Calendar";
			// 
			// calDates
			// 
			this.calDates.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			this.calDates.CalendarDimensions = new System.Drawing.Size(4, 3);
			// Mono's calendar draws its days only in a whole-point font.
			this.calDates.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.calDates.Location = new System.Drawing.Point(8, 8);
			this.calDates.Name = "calDates";
			this.calDates.ShowTodayCircle = false;
			this.calDates.TabIndex = 1;
			this.calDates.TitleBackColor = System.Drawing.Color.FromArgb(192, 192, 255);
			this.calDates.TrailingForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.calDates.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.calDates_DateSelected);
			// 
			// lblShowMonths
			// 
			this.lblShowMonths.Location = new System.Drawing.Point(5, 496);
			this.lblShowMonths.Name = "lblShowMonths";
			this.lblShowMonths.Size = new System.Drawing.Size(80, 23);
			this.lblShowMonths.TabIndex = 16;
			this.lblShowMonths.Text = "Show Months:";
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(726, 492);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 14;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(649, 492);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(572, 492);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 12;
			this.btnOk.Text = "OK";
			// 
			// lnkOne
			// 
			this.lnkOne.Location = new System.Drawing.Point(104, 496);
			this.lnkOne.Name = "lnkOne";
			this.lnkOne.Size = new System.Drawing.Size(16, 23);
			this.lnkOne.TabIndex = 17;
			this.lnkOne.TabStop = true;
			this.lnkOne.Text = "1";
			this.lnkOne.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOne_LinkClicked);
			// 
			// lnkThree
			// 
			this.lnkThree.Location = new System.Drawing.Point(120, 496);
			this.lnkThree.Name = "lnkThree";
			this.lnkThree.Size = new System.Drawing.Size(16, 23);
			this.lnkThree.TabIndex = 18;
			this.lnkThree.TabStop = true;
			this.lnkThree.Text = "3";
			this.lnkThree.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkThree_LinkClicked);
			// 
			// lnkSix
			// 
			this.lnkSix.Location = new System.Drawing.Point(136, 496);
			this.lnkSix.Name = "lnkSix";
			this.lnkSix.Size = new System.Drawing.Size(16, 23);
			this.lnkSix.TabIndex = 19;
			this.lnkSix.TabStop = true;
			this.lnkSix.Text = "6";
			this.lnkSix.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSix_LinkClicked);
			// 
			// lnkNine
			// 
			this.lnkNine.Location = new System.Drawing.Point(152, 496);
			this.lnkNine.Name = "lnkNine";
			this.lnkNine.Size = new System.Drawing.Size(16, 23);
			this.lnkNine.TabIndex = 20;
			this.lnkNine.TabStop = true;
			this.lnkNine.Text = "9";
			this.lnkNine.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNine_LinkClicked);
			// 
			// lnkTwelve
			// 
			this.lnkTwelve.Location = new System.Drawing.Point(168, 496);
			this.lnkTwelve.Name = "lnkTwelve";
			this.lnkTwelve.Size = new System.Drawing.Size(24, 23);
			this.lnkTwelve.TabIndex = 21;
			this.lnkTwelve.TabStop = true;
			this.lnkTwelve.Text = "12";
			this.lnkTwelve.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTwelve_LinkClicked);
			// 
			// FrmCalDates
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(810, 520);
			this.Controls.Add(this.lnkTwelve);
			this.Controls.Add(this.lnkNine);
			this.Controls.Add(this.lnkSix);
			this.Controls.Add(this.lnkThree);
			this.Controls.Add(this.lnkOne);
			this.Controls.Add(this.lblShowMonths);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.tbDates);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmCalDates";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Calendar";
			this.tbDates.ResumeLayout(false);
			this.tbCalendar.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		/// <summary>
		/// Sets the month grid as columns by rows; for example, 3, 2 shows six months in three
		/// columns.
		/// </summary>
		private void setDate(int width, int height)
		{
			Size oSize = new Size(width, height);
			this.calDates.CalendarDimensions = oSize;
		}
		
		/// <summary>
		/// One month is too narrow to fit the buttons beside the links, so they go on a second row.
		/// With the tab at Y 7 and 193 high, sizeIt puts the link row at 208. The buttons then drop
		/// to 208 + 23 + 5 = 236, side by side from the label's X with 2-pixel gaps, and the form
		/// height becomes 193 + 92 = 285.
		/// </summary>
		private void lnkOne_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.setDate(1, 1);

			sizeIt(210, 193);
			this.btnOk.Location = new Point(this.lblShowMonths.Location.X, this.lblShowMonths.Location.Y + this.lblShowMonths.Size.Height + 5);
			this.btnCancel.Location = new Point(this.btnOk.Location.X + this.btnOk.Size.Width + 2, this.lblShowMonths.Location.Y + this.lblShowMonths.Size.Height + 5);
			this.btnApply.Location = new Point(this.btnCancel.Location.X + this.btnCancel.Size.Width + 2, this.lblShowMonths.Location.Y + this.lblShowMonths.Size.Height + 5);
			this.Size = new Size(this.tbDates.Width + 32, this.tbDates.Height + 92);
		}
		
		/// <summary>
		/// From three months up, the buttons share the link row. After sizeIt they are moved to a
		/// fixed X near the right end and placed back to back with 2-pixel gaps, so that X is tied
		/// to the tab width passed to sizeIt.
		/// </summary>
		private void lnkThree_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.setDate(3, 1);
			
			sizeIt(602, 193);
			this.btnOk.Location = new Point(375, this.lblShowMonths.Location.Y);
			this.btnCancel.Location = new Point(this.btnOk.Location.X + this.btnOk.Size.Width + 2, this.lblShowMonths.Location.Y);
			this.btnApply.Location = new Point(this.btnCancel.Location.X + this.btnCancel.Size.Width + 2, this.lblShowMonths.Location.Y);
		}
		
		private void lnkSix_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.setDate(3, 2);
			
			sizeIt(602, 337);
			this.btnOk.Location = new Point(375, this.lblShowMonths.Location.Y);
			this.btnCancel.Location = new Point(this.btnOk.Location.X + this.btnOk.Size.Width + 2, this.lblShowMonths.Location.Y);
			this.btnApply.Location = new Point(this.btnCancel.Location.X + this.btnCancel.Size.Width + 2, this.lblShowMonths.Location.Y);
		}
		
		private void lnkNine_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.setDate(3, 3);
			
			sizeIt(602, 481);
			this.btnOk.Location = new Point(375, this.lblShowMonths.Location.Y);
			this.btnCancel.Location = new Point(this.btnOk.Location.X + this.btnOk.Size.Width + 2, this.lblShowMonths.Location.Y);
			this.btnApply.Location = new Point(this.btnCancel.Location.X + this.btnCancel.Size.Width + 2, this.lblShowMonths.Location.Y);
		}
		private void lnkTwelve_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.setDate(4, 3);
			
			sizeIt(802, 481);
			this.btnOk.Location = new Point(569, this.lblShowMonths.Location.Y);
			this.btnCancel.Location = new Point(this.btnOk.Location.X + this.btnOk.Size.Width + 2, this.lblShowMonths.Location.Y);
			this.btnApply.Location = new Point(this.btnCancel.Location.X + this.btnCancel.Size.Width + 2, this.lblShowMonths.Location.Y);
		}
		
		/// <summary>
		/// Resizes the tab control and moves the label, every link and every button to a row 8
		/// pixels below the tab's bottom edge, keeping each X. The buttons' X is left for the
		/// caller to set. For 602 by 193 the row lands at Y 208 and the form becomes 622 by 256.
		/// </summary>
		private void sizeIt(int width, int height)
		{
			this.tbDates.Size = new Size(width, height);
			this.lblShowMonths.Location = new Point(this.lblShowMonths.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.lnkOne.Location = new Point(this.lnkOne.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.lnkThree.Location = new Point(this.lnkThree.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.lnkSix.Location = new Point(this.lnkSix.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.lnkNine.Location = new Point(this.lnkNine.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.lnkTwelve.Location = new Point(this.lnkTwelve.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.btnOk.Location = new Point(this.btnOk.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.btnCancel.Location = new Point(this.btnCancel.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.btnApply.Location = new Point(this.btnApply.Location.X, this.tbDates.Size.Height + this.tbDates.Location.Y + 8);
			this.Size = new Size(this.tbDates.Width + 20, this.tbDates.Height + 63);
			this.StartPosition = FormStartPosition.CenterScreen;
		}

		/// <summary>
		/// Apply hands the marked dates to the owner and leaves the calendar open.
		/// </summary>
		internal event EventHandler Applied;

		/// <summary>
		/// Raises Applied without closing, so a handler can read SelectedDates while the user keeps
		/// editing; OK and Cancel close the form through their DialogResult instead.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			if (Applied != null)
				Applied(this, e);
		}

		private void SetMenu()
		{
			
		}
		private void calDates_SelectDate(object sender, System.Windows.Forms.DateRangeEventArgs e)
		{
			
		}
		
		private void calDates_UnSelectDate(object sender, System.Windows.Forms.DateRangeEventArgs e)
		{
			
		}
		
		/// <summary>
		/// The setter bolds the given dates and records each one in allDates by its date part; a
		/// repeated date just overwrites its own key. The getter reads the calendar's bolded list,
		/// so it reflects every toggle made since.
		/// </summary>
		public DateTime[] SelectedDates
		{
			set
			{
				this.selectedDates = value;
				this.calDates.BoldedDates = value;
				foreach (DateTime date in value)
					this.allDates[date.Date] = date.Date;
			}
			get
			{
				return this.calDates.BoldedDates;
			}
		}
		#region Be careful if modifying - there is no event trapping for each date

		/// <summary>
		/// Only SelectionStart is toggled, so selecting a range affects its first day alone. The
		/// Contains check keeps Hashtable.Add from meeting a key it already holds, and
		/// UpdateBoldedDates makes the calendar redraw the change.
		/// </summary>
		private void calDates_DateSelected(object sender, System.Windows.Forms.DateRangeEventArgs e)
		{
			if (allDates.Contains(this.calDates.SelectionStart))
			{
				this.calDates.RemoveBoldedDate(this.calDates.SelectionStart);
				this.allDates.Remove(this.calDates.SelectionStart);
			}
			else
			{
				this.calDates.AddBoldedDate(this.calDates.SelectionStart);
				this.allDates.Add(this.calDates.SelectionStart, this.calDates.SelectionStart);
			}
			this.calDates.UpdateBoldedDates();

		}
		#endregion


	}
}
