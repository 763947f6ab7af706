// Stand-in for the Crystal Reports viewer: a title with the report's name and parameter values
// above a grid of the report's rows.
using System.IO;
using System.Text;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly Label title = new Label();
        private readonly DataGridView grid = new DataGridView();
        private object reportSource;

        public CrystalReportViewer()
        {
            title.Dock = DockStyle.Top;
            title.AutoSize = true;
            title.Padding = new Padding(4);
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            Controls.Add(grid);
            Controls.Add(title);
        }

        /// <summary>The report shown: a ReportDocument; anything else shows nothing.</summary>
        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                ReportDocument report = value as ReportDocument;
                StringBuilder text = new StringBuilder();
                if (report != null)
                {
                    text.Append(report.FileName != null ? Path.GetFileNameWithoutExtension(report.FileName) : report.GetType().Name);
                    foreach (ParameterFieldDefinition field in report.DataDefinition.ParameterFields)
                        text.Append("   ").Append(field.ParameterFieldName).Append(": ").Append(field.Value);
                }
                title.Text = text.ToString();
                grid.DataSource = report != null ? report.Rows : null;
            }
        }

        /// <summary>
        /// These settings are only stored and change nothing shown here. Crystal's viewer uses them
        /// for its view, group tree, toolbar buttons and record selection.
        /// </summary>
        public int ActiveViewIndex { get; set; }
        public bool DisplayGroupTree { get; set; }
        public string SelectionFormula { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowGroupTreeButton { get; set; }
        public bool ShowRefreshButton { get; set; }
        public string ViewTimeSelectionFormula { get; set; }
    }
}
