/*
 * Wraps a Crystal Reports layout that is stored as a resource and pairs it with a cache component
 * that creates copies of it on request. JobReport names the resource it loads and exposes five
 * report sections and two parameter fields by fixed position. CachedJobReport answers the cache
 * questions of the ICachedReport interface with constant values. It builds a new JobReport each
 * time the cache asks for one, passing on its own Site. Every setter in both classes ignores its
 * value, so the names, flags and timeout cannot be changed at run time.
 */
namespace AlneNo.SmartBatch.SbAdmin.Reports.LorbeVex
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Drawing;
    using CrystalDecisions.Shared;
    using CrystalDecisions.ReportSource;
    using CrystalDecisions.CrystalReports.Engine;
    
    /// <summary>
    /// Report document whose layout is loaded from the resource named below; every section and
    /// parameter accessor depends on the order in which that layout defines its sections and
    /// parameters.
    /// </summary>
    public class JobReport : CrystalDecisions.CrystalReports.Engine.ReportClass
    {
        
        public JobReport()
        {
        }
        
        /// <summary>
        /// Short resource name; the setter discards whatever is assigned, so the getter always
        /// returns this literal.
        /// </summary>
        public override string ResourceName
        {
            get
            {
                return "JobReport.rpt";
            }
            set
            {
            }
        }
        
        /// <summary>
        /// Fixed at true; assignments are silently dropped by the empty setter.
        /// </summary>
        public override bool NewGenerator
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        
        /// <summary>
        /// Namespace-qualified form of ResourceName; the string carries the namespace path, so it
        /// has to stay in step with the namespace under which the .rpt resource is built.
        /// </summary>
        public override string FullResourceName
        {
            get
            {
                return "AlneNo.SmartBatch.SbAdmin.Reports.LorbeVex.JobReport.rpt";
            }
            set
            {
            }
        }
        
        /// <summary>
        /// Positional accessor: Section1 through Section5 return Sections[0] through Sections[4],
        /// so reordering or removing sections in the layout changes what each property returns.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section1
        {
            get
            {
                return this.ReportDefinition.Sections[0];
            }
        }
        
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section2
        {
            get
            {
                return this.ReportDefinition.Sections[1];
            }
        }
        
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section3
        {
            get
            {
                return this.ReportDefinition.Sections[2];
            }
        }
        
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section4
        {
            get
            {
                return this.ReportDefinition.Sections[3];
            }
        }
        
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CrystalDecisions.CrystalReports.Engine.Section Section5
        {
            get
            {
                return this.ReportDefinition.Sections[4];
            }
        }
        
        /// <summary>
        /// Parameters are also taken by position, not by name: ReportUserId is ParameterFields[0]
        /// and AppName is ParameterFields[1]; swapping them in the layout would swap what these
        /// properties return.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CrystalDecisions.Shared.IParameterField Parameter_ReportUserId
        {
            get
            {
                return this.DataDefinition.ParameterFields[0];
            }
        }
        
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CrystalDecisions.Shared.IParameterField Parameter_AppName
        {
            get
            {
                return this.DataDefinition.ParameterFields[1];
            }
        }
    }
    
    /// <summary>
    /// Cache-facing factory for JobReport; it keeps no state of its own, and every property returns
    /// a constant.
    /// </summary>
    [System.Drawing.ToolboxBitmapAttribute(typeof(CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedJobReport : System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport
    {
        
        public CachedJobReport()
        {
        }
        
        /// <summary>
        /// Always reports the report as cacheable; the setter returns without storing anything.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public virtual bool IsCacheable
        {
            get
            {
                return true;
            }
            set
            {
                return;
            }
        }
        
        /// <summary>
        /// Always false, and assignments have no effect, so database logon information is never
        /// marked as shared.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                return false;
            }
            set
            {
                return;
            }
        }
        
        /// <summary>
        /// Uses the library's default cache timeout; a value assigned to this property is
        /// discarded.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public virtual System.TimeSpan CacheTimeOut
        {
            get
            {
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
                return;
            }
        }
        
        /// <summary>
        /// Returns a new JobReport on every call and gives it this component's Site, so the report
        /// sits in the same container as the cache component.
        /// </summary>
        public virtual CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport()
        {
            JobReport rptDoc = new JobReport();
            rptDoc.Site = this.Site;
            return rptDoc;
        }
        
        /// <summary>
        /// Always returns null; the request argument is never read, so the key does not depend on
        /// the request.
        /// </summary>
        public virtual string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request)
        {
            string key = null;
            return key;
        }
    }
}
