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

    public class ExportOptions
    {
    }

    public class RequestContext
    {
    }
}
