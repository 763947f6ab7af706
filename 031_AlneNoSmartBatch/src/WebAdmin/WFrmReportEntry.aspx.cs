/*
 * Builds a parameter entry form for a Crystal Reports file and passes the filled report to a
 * display page. On the first request, Page_Load reads the report name and file from session,
 * ReportSetup loads the report, and GenerateParameters adds a label and an input to tableEntry for
 * each parameter definition. Range parameters get a second input. Each input's ID is the parameter
 * name, with "-1" added for a range end, and SetReportValues reads posted values back under those
 * names when Print is clicked. The builder methods share the tableRow, tableCell and columnCount
 * fields, so they must run in the order GenerateParameters calls them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;


namespace AlneNo.SmartBatch.WebAdmin
{
    /// <summary>
    /// Summary description for WFrmReportEntry.
    /// </summary>
    public class WFrmReportEntry : BasePage
	{
		#region Controls defined

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblReportName;
		protected System.Web.UI.WebControls.Table tableEntry;
		protected System.Web.UI.WebControls.Button btnPrint;
		protected System.Web.UI.WebControls.Button btnBack;
        /// <summary>
        /// Scratch cell shared by the builder methods; each builder replaces it before use.
        /// </summary>
        private TableCell tableCell;
        protected System.Web.UI.WebControls.TextBox txtMessage;
        #endregion Controls defined


		#region Variable Definition

		/// <summary>
		/// Instance fields do not survive between requests, so Page_Load refills these from session
		/// on every load, postbacks included.
		/// </summary>
		private string reportName = null;
        private string reportFile = null;
        /// <summary>
        /// Row that receives the cells being built. GenerateParameters replaces it for each
        /// parameter and adds it to tableEntry afterwards.
        /// </summary>
        private TableRow tableRow = null;
        /// <summary>
        /// Counts cells handed out by GetTableRow. GenerateParameters never resets it, so the count
        /// carries over from one parameter to the next.
        /// </summary>
        private int columnCount = 0;

		#endregion


		/// <summary>
		/// Returns the row for the next cell. The first four calls return the same row. On the
		/// fifth call, that row is appended to tableEntry and a fresh row is returned, with the
		/// count restarting at 1.
		/// </summary>
		private TableRow GetTableRow()
		{
			if(columnCount == 4 || tableRow == null)
			{
				tableEntry.Rows.AddAt(tableEntry.Rows.Count, tableRow);
				columnCount = 0;
				tableRow = new TableRow();
			}

			columnCount ++;
			return tableRow;
		}

		/// <summary>
		/// Replaces tableRow without adding the old row to the table and without changing
		/// columnCount; the argument is ignored.
		/// </summary>
		private TableRow GetTableRow(bool newRow)
		{
			tableRow = new TableRow();
			return tableRow;
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Stops all processing when CheckSession returns false.
			if(!CheckSession())
				return;

			try
			{
				if(!Page.IsPostBack)
				{
					b.SetEndUserButtons(this);
				}

                // If a session entry is missing, ToString throws here and the catch below shows
                // the error.
                reportName = Session[SessionManager.ReportName].ToString().Trim();
                lblReportName.Text = reportName;
                reportFile = Session[SessionManager.ReportFile].ToString();
                
                // Inputs are generated only on the first request; Print reads the posted form
                // values rather than the controls.
                if(!Page.IsPostBack)
                    GenerateParameters();
			}
			catch(Exception ex)
			{
				b.Message.Text = "Error:  "+ex.Message;
			}

		}

		/// <summary>
		/// Adds two cells, each holding a 2px green label. They go through GetTableRow, so they
		/// count toward the four-cell limit.
		/// </summary>
		private void BlankRow()
		{
			tableRow = new TableRow();
			tableRow.CssClass = "TableRowBlank";
			for(int i = 0; i < 2; i++)
			{
				tableCell = new TableCell();
				tableCell.CssClass = "TableCellBlank";
				Label line = new Label();
				line.Height = new Unit("2px");
				line.BackColor = Color.Green;
				tableCell.Controls.Add(line);
				GetTableRow().Cells.Add(tableCell);
			}
		}

		/// <summary>
		/// Label text is the prompt, or the id if the prompt is empty, and only when displayText is
		/// true. A colon is added if the text has none. Empty text becomes a silver "."
		/// placeholder, so "Start" shows as "Start:" and the hidden range-end label shows as ".".
		/// </summary>
		private void NewLabel(string id, string prompt, bool displayText)
		{
            tableCell = new TableCell();
			tableCell.CssClass = "TableCell";

			Label label = new Label();
			label.ID = "lbl"+id;
			label.CssClass = "ReportLabel";
			if(displayText)
            {
                if(prompt.Length > 0)
                    label.Text = prompt;
                else
                    label.Text = id;
            }
			if(label.Text.Length > 0 && label.Text.LastIndexOf(":") < 0)
				label.Text += ":";
			else if(label.Text.Length == 0)
			{
				label.Text += ".";
				label.ForeColor = Color.Silver;
			}
			tableCell.Controls.Add(label);
			GetTableRow().Cells.Add(tableCell);
		}


		private void NewTextBox(ParameterFieldDefinition pField, bool rangeParam)
		{
			tableCell = new TableCell();
			tableCell.CssClass = "TableDataCell";
			TextBox tbox = new TextBox();
			tbox.CssClass = "TextBox";
			// The ID must match the name SetReportValues looks up in the posted form.
			tbox.ID = rangeParam?pField.ParameterFieldName+"-1":pField.ParameterFieldName;
            // Trimmed, upper-case comparison, so "@ReportUserId " also matches. The box is
            // read-only because SetReportValues takes this value from the identity, not from the
            // form.
            if (pField.ParameterFieldName.Trim().ToUpper() == "@REPORTUSERID")
            {
                tbox.Text = this.Page.User.Identity.Name.ToString();
                tbox.ReadOnly = true;
                tbox.CssClass = "TextBoxReadOnly";
            }
            if (pField.ParameterFieldName.Trim().ToUpper() == "@APPNAME")
            {
                // Prefilled but still editable.
                tbox.Text = ApplicationName;
            }
			tableCell.Controls.Add(tbox);
			GetTableRow().Cells.Add(tableCell);
		}

		/// <summary>
		/// Adds a label and text box. A range parameter also gets an unlabeled second pair for the
		/// end value.
		/// </summary>
		private void GenerateTextBox(ParameterFieldDefinition pField)
		{
			tableRow.Width = new Unit("100%");
			tableRow.CssClass = "TableRow";
			NewLabel(pField.ParameterFieldName, pField.PromptText, true);
			NewTextBox(pField, false);

			if(pField.DiscreteOrRangeKind == DiscreteOrRangeKind.DiscreteValue)
				return;

			// Styling is set again because GetTableRow may have swapped tableRow for a new row.
			tableRow.Width = new Unit("100%");
			tableRow.CssClass = "TableRow";
			NewLabel(pField.ParameterFieldName+"-1", "", false);
			NewTextBox(pField, true);
		}

		private void GenerateCheckBox(ParameterFieldDefinition pField)
		{

		}
		
		private void GenerateRadioButtons(ParameterFieldDefinition pField)
		{

		}


		private void NewDate(ParameterFieldDefinition pField, bool rangeParam)
		{
            tableCell = new TableCell();
			tableCell.CssClass = "TableDataCell";

			// Date entry uses the MonthDate.ascx user control, with the same ID rule as the text
			// boxes.
			Control uc = Page.LoadControl("MonthDate.ascx");
			uc.ID = rangeParam?pField.ParameterFieldName+"-1":pField.ParameterFieldName;
			tableCell.Controls.Add(uc);
			GetTableRow().Cells.Add(tableCell);
		}

		private void GenerateDate(ParameterFieldDefinition pField)
		{
			tableRow.Width = new Unit("100%");
			tableRow.CssClass = "TableRow";
			NewLabel(pField.ParameterFieldName, pField.PromptText, true);
			NewDate(pField, false);

			if(pField.DiscreteOrRangeKind == DiscreteOrRangeKind.DiscreteValue)
				return;

			tableRow.Width = new Unit("100%");
			tableRow.CssClass = "TableRow";
			NewLabel(pField.ParameterFieldName+"-1", "", false);
			NewDate(pField, true);
		}

		private void NewTime(ParameterFieldDefinition pField, bool rangeParam)
		{
			tableCell = new TableCell();
			tableCell.CssClass = "TableDataCell";
			TextBox tbox = new TextBox();
			tbox.CssClass = "TextBoxTime";
			// Time is entered as at most four characters.
			tbox.MaxLength = 4;
			tbox.ID = rangeParam?pField.ParameterFieldName+"-1":pField.ParameterFieldName;
			tableCell.Controls.Add(tbox);
			GetTableRow().Cells.Add(tableCell);
		}

		private void GenerateTime(ParameterFieldDefinition pField)
		{
			tableRow.Width = new Unit("100%");
			tableRow.CssClass = "TableRow";
			NewLabel(pField.ParameterFieldName, pField.PromptText, true);
			NewTime(pField, false);

			if(pField.DiscreteOrRangeKind == DiscreteOrRangeKind.DiscreteValue)
				return;

			tableRow.Width = new Unit("100%");
			tableRow.CssClass = "TableRow";
			NewLabel(pField.ParameterFieldName+"-1", "", false);
			NewTime(pField, true);
		}


        /// <summary>
        /// Returns a loaded report, or null after setting the page message. Callers must check for
        /// null.
        /// </summary>
        internal ReportDocument ReportSetup()
        {
            string reportPath = null;
            ReportDocument cr;
            string webPath;
            const string REPORT_PATH = "Reports";

            try
            {
                cr = new ReportDocument();
                // MapPath is relative to this page, so the first place tried is a Reports folder
                // beside it.
                webPath = MapPath(REPORT_PATH);
                reportPath = Path.Combine(webPath, reportFile);

                if (!File.Exists(reportPath))
                {
                    // The two Substring calls drop the last two path segments before looking in
                    // Reports there. For example, C:\site\admin\Reports becomes C:\site, and the
                    // file is then looked for in C:\site\Reports.
                    webPath = webPath.Substring(0, webPath.LastIndexOf("\\"));
                    webPath = webPath.Substring(0, webPath.LastIndexOf("\\"));
                    reportPath = Path.Combine(webPath, REPORT_PATH+"\\" + reportFile);
                    if (!File.Exists(reportPath))
                    {
                        b.Message.Text = "The report ("+reportName+") file ("+reportPath+") could not be found.";
                        return null;
                    }
                }
                cr.Load(reportPath);
            }
            catch (Exception ex)
            {
                b.Message.Text = "Unable to load report file (" + reportPath + "). " + ex.ToString() + "  " + (ex.InnerException != null ? ex.InnerException.Message : "");
                return null;
            }
            return cr;
        }

        /// <summary>
        /// Each parameter starts on a new row that is appended to tableEntry after its controls are
        /// built. Currency parameters and boolean parameters, whose builder is empty, still add a
        /// row.
        /// </summary>
        private void GenerateParameters()
        {
            ReportDocument cr = ReportSetup();
            if (cr == null)
                return;

            ParameterFieldDefinition pField;
            foreach (ParameterFieldDefinition _pField in cr.DataDefinition.ParameterFields)
            {
                pField = (ParameterFieldDefinition)_pField;
                tableRow = new TableRow();
				switch(pField.ParameterValueKind)
				{
					case ParameterValueKind.StringParameter:
						GenerateTextBox(pField);
						break;

					case ParameterValueKind.DateParameter:
						GenerateDate(pField);
						break;

					case ParameterValueKind.NumberParameter:
						GenerateTextBox(pField);
						break;

					case ParameterValueKind.BooleanParameter:
						GenerateRadioButtons(pField);
						break;

					case ParameterValueKind.CurrencyParameter:
						break;

					case ParameterValueKind.TimeParameter:
						GenerateTime(pField);
						break;
					
					default:
						// Page_Load's catch turns this exception into an on-page error.
						throw(new ApplicationException("Unknown parameter type ("+pField.ParameterValueKind.ToString()+")."));
				}
                tableEntry.Rows.AddAt(tableEntry.Rows.Count, tableRow);
            }
        }

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
		}

		private bool ValidateParameter(ParameterField pField, string paramValue)
		{
			return true;
		}

        /// <summary>
        /// Posted values are looked up by parameter name, and missing fields give null. A range
        /// takes its start from the name and its end from name plus "-1".
        /// </summary>
        private void SetReportValues(ReportDocument crReport)
        {
            foreach(ParameterFieldDefinition pField in crReport.DataDefinition.ParameterFields)
            {
                // The user ID always comes from the signed-in identity, and any posted value is
                // ignored.
                string value = pField.ParameterFieldName.Trim().ToUpper() == "@REPORTUSERID" ? this.Page.User.Identity.Name.ToString() : Request.Form[pField.ParameterFieldName];
                if (pField.DiscreteOrRangeKind != DiscreteOrRangeKind.DiscreteValue)
                {
                    ParameterRangeValue range = new ParameterRangeValue();
                    range.StartValue = value;
                    range.EndValue = Request.Form[pField.ParameterFieldName + "-1"];
                    crReport.SetParameterValue(pField.ParameterFieldName, range);
                }
                else
                    crReport.SetParameterValue(pField.ParameterFieldName, value);
            }
        }

        protected void btnPrint_Click(object sender, System.EventArgs e)
        {
            // The report is loaded again because the document used to build the form is not kept
            // between requests.
            ReportDocument cr = ReportSetup();
            if (cr == null)
                return;
            SetReportValues(cr);
            // The filled document goes to session for WFrmDisplayReport.aspx to show.
            Session[SessionManager.ReportDocument] = cr;
            Response.Redirect("WFrmDisplayReport.aspx");
        }

		protected void btnBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("WFrmReportList.aspx");
		}
	}
}
