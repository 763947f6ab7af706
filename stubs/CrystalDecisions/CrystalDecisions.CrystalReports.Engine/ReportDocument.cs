// Stand-in for Crystal Reports: a report holds its file name, its parameter values and the rows
// it is given; it renders nothing itself (the viewer lays out the rows). A report file of this
// stand-in is text: one parameter a line, "name;value kind;discrete or range;prompt".
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using CrystalDecisions.Shared;

[assembly: InternalsVisibleTo("CrystalDecisions.Windows.Forms")]
[assembly: InternalsVisibleTo("CrystalDecisions.Web")]

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : Component
    {
        private readonly DataDefinition dataDefinition = new DataDefinition();
        private readonly ReportDefinition reportDefinition = new ReportDefinition();

        /// <summary>The report's rows: a table or a list (as handed to SetDataSource), or null.</summary>
        internal object Rows { get; private set; }

        internal string FileName { get; private set; }

        public DataDefinition DataDefinition
        {
            get { return dataDefinition; }
        }

        public ReportDefinition ReportDefinition
        {
            get { return reportDefinition; }
        }

        public void Load(string filename)
        {
            // Crystal Reports reports a failed load with its own LoadSaveReportException, while
            // this stub throws FileNotFoundException for a missing file.
            if (!File.Exists(filename))
                throw new FileNotFoundException("Load report failed: the report file does not exist.", filename);
            FileName = filename;
            foreach (string line in File.ReadAllLines(filename))
            {
                string[] part = line.Split(';');
                if (part.Length == 4)
                    dataDefinition.ParameterFields.Add(new ParameterFieldDefinition(part[0],
                        (ParameterValueKind)Enum.Parse(typeof(ParameterValueKind), part[1]),
                        (DiscreteOrRangeKind)Enum.Parse(typeof(DiscreteOrRangeKind), part[2]), part[3]));
            }
        }

        /// <summary>Takes a DataSet (its first table), a DataTable or any other list of rows.</summary>
        public void SetDataSource(object dataSource)
        {
            DataSet ds = dataSource as DataSet;
            // Only the DataSet's first table is used, while Crystal Reports binds each of the
            // DataSet's tables to the report table of the same name.
            if (ds != null)
                Rows = ds.Tables.Count > 0 ? ds.Tables[0] : null;
            else if (dataSource is IListSource || dataSource is IList)
                Rows = dataSource;
            else
            {
                ArrayList list = new ArrayList();
                foreach (object row in (IEnumerable)dataSource)
                    list.Add(row);
                Rows = list;
            }
        }

        /// <summary>Sets a parameter's value; a name the report does not define yet is added as a text parameter.</summary>
        public void SetParameterValue(string name, object val)
        {
            ParameterFieldDefinition field = dataDefinition.ParameterFields.Find(name);
            // Crystal Reports throws for a parameter name the report does not define, rather than
            // adding one.
            if (field == null)
            {
                field = new ParameterFieldDefinition(name);
                dataDefinition.ParameterFields.Add(field);
            }
            field.Value = val;
        }
    }

    public class ReportClass : ReportDocument
    {
        public virtual string ResourceName { get; set; }
        public virtual bool NewGenerator { get; set; }
        public virtual string FullResourceName { get; set; }
    }

    public class DataDefinition
    {
        private readonly ParameterFieldDefinitions parameterFields = new ParameterFieldDefinitions();

        internal DataDefinition()
        {
        }

        public ParameterFieldDefinitions ParameterFields
        {
            get { return parameterFields; }
        }
    }

    public class ParameterFieldDefinitions : IEnumerable
    {
        private readonly List<ParameterFieldDefinition> fields = new List<ParameterFieldDefinition>();

        internal ParameterFieldDefinitions()
        {
        }

        public ParameterFieldDefinition this[int index]
        {
            get { return fields[index]; }
        }

        internal ParameterFieldDefinition Find(string name)
        {
            return fields.Find(f => f.ParameterFieldName == name);
        }

        internal void Add(ParameterFieldDefinition field)
        {
            fields.Add(field);
        }

        public IEnumerator GetEnumerator()
        {
            return fields.GetEnumerator();
        }
    }

    public class ParameterFieldDefinition : IParameterField
    {
        internal ParameterFieldDefinition(string name)
        {
            ParameterFieldName = name;
            PromptText = "";
            ParameterValueKind = ParameterValueKind.StringParameter;
            DiscreteOrRangeKind = DiscreteOrRangeKind.DiscreteValue;
        }

        internal ParameterFieldDefinition(string name, ParameterValueKind valueKind, DiscreteOrRangeKind rangeKind, string prompt)
        {
            ParameterFieldName = name;
            PromptText = prompt;
            ParameterValueKind = valueKind;
            DiscreteOrRangeKind = rangeKind;
        }

        public string ParameterFieldName { get; private set; }
        public string PromptText { get; private set; }
        public ParameterValueKind ParameterValueKind { get; private set; }
        public DiscreteOrRangeKind DiscreteOrRangeKind { get; private set; }

        internal object Value { get; set; }
    }

    public class ReportDefinition
    {
        private readonly Sections sections = new Sections();

        internal ReportDefinition()
        {
        }

        public Sections Sections
        {
            get { return sections; }
        }
    }

    /// <summary>The report's sections by position; a section is made the first time it is asked for.</summary>
    public class Sections
    {
        private readonly List<Section> sections = new List<Section>();

        internal Sections()
        {
        }

        public Section this[int index]
        {
            get
            {
                // Crystal Reports throws for an index past its last section, while here any
                // non-negative index succeeds.
                while (sections.Count <= index)
                    sections.Add(new Section());
                return sections[index];
            }
        }
    }

    public class Section
    {
    }
}
