/*
 * Concrete parameter type whose overrides all forward unchanged to ParameterBase, so validation
 * and formatting behave exactly as in the base while the class itself can be instantiated.
 */
using System.Collections;

namespace AlneNo.Application.Parameters
{
	public class Parameter : ParameterBase
	{
		public Parameter()
		{
		}

		public override bool IsValidNumber(string number)
		{
			return base.IsValidNumber(number);
		}

		public override bool IsValidDateTime(string dateTime)
		{
			return base.IsValidDateTime(dateTime);
		}

		public override bool IsValidText(string text)
		{
			return base.IsValidText(text);
		}

		public override string FormatNumber(string number, string format)
		{
			return base.FormatNumber(number, format);
		}

		public override string FormatText(string text, string format)
		{
			return base.FormatText(text, format);
		}

		public override string FormatDateTime(string dateTime, string format)
		{
			return base.FormatDateTime(dateTime, format);        
		}

		public override string FormatDateTimeCalcDays(string dateTime, string format)
		{
			return base.FormatDateTimeCalcDays(dateTime, format);        
		}
		
		/// <summary>
		/// The base reflects on the runtime type with DeclaredOnly, so on a Parameter this lists
		/// the eight instance overrides declared here.
		/// </summary>
		public override SortedList Methods()
		{
			return base.Methods();
		}

		/// <summary>
		/// Static, so the Instance-only lookup in Methods leaves it out.
		/// </summary>
		private static void Main()
		{
		}
	}
}
