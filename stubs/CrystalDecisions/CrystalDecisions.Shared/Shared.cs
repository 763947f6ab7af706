// Stand-in for Crystal Reports: the kinds of report parameters and the types that the report
// classes name.
namespace CrystalDecisions.Shared
{
    public enum ParameterValueKind
    {
        NumberParameter,
        CurrencyParameter,
        BooleanParameter,
        DateParameter,
        StringParameter,
        TimeParameter
    }

    public enum DiscreteOrRangeKind
    {
        DiscreteValue,
        RangeValue
    }

    public interface IParameterField
    {
    }

    public class ParameterField
    {
    }

    /// <summary>A range parameter's value: its start and its end.</summary>
    public class ParameterRangeValue
    {
        public object StartValue { get; set; }
        public object EndValue { get; set; }

        public override string ToString()
        {
            return StartValue + " - " + EndValue;
        }
    }

    public class ExportOptions
    {
    }

    public class RequestContext
    {
    }
}
