/*
 * Validates and formats string parameter values through Convert, reporting failure as false or the
 * "ERROR" string instead of throwing; Methods lists the runtime type's declared instance methods.
 */
using System;
using System.Collections;
using System.Reflection;

namespace AlneNo.Application.Parameters
{
	public abstract class ParameterBase
	{
		/// <summary>
		/// Returned by the formatters on any failure; FormatText never returns it.
		/// </summary>
		private static readonly string cnstError = "ERROR";

		public virtual bool IsValidDateTime(string dateTime)
		{
			try
			{
				Convert.ToDateTime(dateTime);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public virtual bool IsValidText(string text)
		{
			try
			{
				// Null throws on Trim and yields false; length is counted after trimming.
				if(text.Trim().Length <= 255)
					return true;
			}
			catch(Exception)
			{
				return false;
			}
			return false;
		}

		public virtual bool IsValidNumber(string number)
		{
			try
			{
				// Only whole numbers in Int32 range pass, so "1.5" fails, while null converts to 0
				// and passes.
				Convert.ToInt32(number);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public virtual string FormatDateTime(string dateTime, string format)
		{
			try
			{
				DateTime date = Convert.ToDateTime(dateTime);
				return date.ToString(format);
			}
			catch(Exception)
			{
				return cnstError;
			}
		}

		public virtual string FormatDateTimeCalcDays(string dateTime, string format)
		{
			try
			{
				// Expects "pattern|days", e.g. "dd.MM.yyyy|-3" moves back three days then formats;
				// zero or several '|' give ERROR.
				string[] formatParts = format.Split('|');
				if(formatParts.Length != 2)
					return cnstError;

				DateTime date = Convert.ToDateTime(dateTime);
				DateTime calcDate = date.AddDays(Convert.ToInt32(formatParts[1]));
				return calcDate.ToString(formatParts[0]);
			}
			catch(Exception)
			{
				return cnstError;
			}
		}

		public virtual string FormatText(string text, string format)
		{
			return text;
		}

		public virtual string FormatNumber(string number, string format)
		{
			try
			{
				// Null or blank format uses default double formatting.
				if(format == null || format.Trim().Length == 0)
				{
					double doubleNoFormat = Convert.ToDouble(number);
					return doubleNoFormat.ToString();
				}
				else
				{
				        double doubleToFormat = Convert.ToDouble(number);
				        return doubleToFormat.ToString(format);								
				}
			}
			catch(Exception)
			{
				return cnstError;
			}
		}

		public virtual SortedList Methods()
		{
			MethodInfo[] methods = this.GetType().GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public |
                                                               BindingFlags.NonPublic | BindingFlags.Instance);
			SortedList methodList = new SortedList(methods.Length);
			foreach (MethodInfo m in methods)	
			{
				// Names are keys, so two overloads sharing a name make Add throw.
				methodList.Add(m.Name, m.Name);			
			}
			return methodList;
		}
	}
}
