/*
 * Defines the job report as a Crystal Reports class bound to its embedded .rpt, plus a matching
 * cached-report component that the report engine uses as a factory. JobReport maps five sections
 * and two parameter fields to fixed indexes in the report definition. CachedJobReport answers the
 * ICachedReport questions with constants: cacheable, no shared logon info, the default timeout and
 * no custom key. It builds each JobReport on demand through CreateReport.
 */
namespace AlneNo.SmartBatch.SbAdmin.Reports
{
    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.ComponentModel;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using CrystalDecisions.ReportSource;

    
    /// <summary>
    /// Each accessor reads the definition by index at call time; the names Section1 to Section5 map
    /// to indexes 0 to 4 here.
    /// </summary>
    public class JobReport : ReportClass
    {
        public JobReport()
        {
        }

        public override string ResourceName
        {
            get { return "JobReport.rpt"; }
            set
            {}
        }

        public override bool NewGenerator
        {
            // Fixed to true; assignments are ignored.
            get { return true; }
            set
            {}
        }

        public override string FullResourceName
        {
            // Must equal the embedded resource name of JobReport.rpt in this namespace, since the
            // short ResourceName alone does not carry the namespace.
            get { return "AlneNo.SmartBatch.SbAdmin.Reports.JobReport.rpt"; }
            set
            {}
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Section Section1
        {
            get { return this.ReportDefinition.Sections[0]; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section2
        {
            get { return this.ReportDefinition.Sections[1]; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section3
        {
            get { return this.ReportDefinition.Sections[2]; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Section Section4
        {
            get { return this.ReportDefinition.Sections[3]; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Section5
        {
            get { return this.ReportDefinition.Sections[4]; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterField Parameter_ReportUserId
        {
            // Indexes 0 and 1 follow the parameter order stored in the .rpt; reordering the
            // parameters there changes which field these properties return.
            get { return this.DataDefinition.ParameterFields[0]; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IParameterField Parameter_AppName
        {
            get { return this.DataDefinition.ParameterFields[1]; }
        }
    }


    [ToolboxBitmapAttribute(typeof(ExportOptions), "report.bmp")]
    public class CachedJobReport : Component, ICachedReport
    {
        public CachedJobReport()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual bool IsCacheable
        {
          get
          { return true; }
          set
          {}
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public virtual bool ShareDBLogonInfo
        {
          // Returns false whatever is assigned, so database logon info is not shared.
          get
          { return false; }
          set
          {}
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
          // Uses the shared default timeout from CachedReportConstants; setting this property has
          // no effect.
          get
          { return CachedReportConstants.DEFAULT_TIMEOUT; }
          set
          {}
        }

        public virtual ReportDocument CreateReport()
        {
            JobReport rpt = new JobReport();
            // Each call returns a new report object placed in this component's Site.
            rpt.Site = this.Site;
            return rpt;
        }

        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;

            return key;
        }
    }
 }
