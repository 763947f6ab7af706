using System;

namespace AlneNo.SmartBatch.Util
{
  /// <summary>
  /// Summary description for ValidateField.
  /// </summary>
  public class ValidateField
  {
    /// <summary>
    /// Checks the match of the field input.
    /// </summary>
    public static bool CheckSizeAndName(string field, int size, string name, ref string msg) {
      // Length is measured after trimming, so "  ab  " counts as 2, but the reserved-word check
      // uses the untrimmed text.
      if(field == null || field.Trim().Length == 0) {
        msg = Msg.GetMsg(1001, name, size.ToString());
        return false;
      }
			if(field.Trim().Length > size) {
				msg = Msg.GetMsg(126, name, size.ToString());
				return false;
			}
			// Placeholder list entries used by combo boxes are rejected as real values, in any
			// letter case.
			if(field.ToLower() == "<none>" || field.ToLower() == "<new>" || field.ToLower() == "<select>") {
				msg = string.Format("The ({0}) field cannot contain the value ({1}).  Please use a different value.", name, field);
				return false;
			}
			return true;
    }

    public static bool CheckSizeNotRequired(string field, int size, string name, ref string msg) {
      // Throws on null, unlike CheckSizeAndName; an empty field passes.
      if(field.Trim().Length > size) {
        msg = Msg.GetMsg(126, name, size.ToString());
        return false;
      }
      return true;
    }

    public static bool CheckRange(int field, int lowValue, int highValue, string name, ref string msg) {
      // Both bounds are inclusive.
      if(field < lowValue || field > highValue) {
        string[] args = {name, lowValue.ToString(), highValue.ToString()};
        msg = Msg.GetMsg(127, args);
        return false;
      }      
      return true;
    }

    /// <summary>
    /// Checks that the number is not greater than maxValue.
    /// </summary>
    public static bool CheckNumber(string fieldName, string number, int maxValue, ref string msg) {
      try {
        // Null converts to 0 and passes; non-numeric or out-of-int input reports int.MaxValue as
        // the limit.
        int num = Convert.ToInt32(number);
        // No lower bound: negative numbers pass.
        if(num <= maxValue) {
          return true;
        } else {
          msg = Msg.GetMsg(143, fieldName, maxValue.ToString());
        }
      }
      catch(Exception) {
        msg = Msg.GetMsg(143, fieldName, int.MaxValue.ToString());
      }
      return false;
    }

    /// <summary>
    /// Checks to make sure there is a field from the first field is paired with the second.
    /// </summary>
		/// <example>IpAddress numbers and Ports are a pair, there has to be a port for every IP Address.
		/// IpAddress => name1
		/// Port => name2</example>
		public static bool MustHaveItems(int num, string name1, string name2, ref string msg) {
      // Only checks that the count is at least one; it does not compare the two lists.
      if(num < 1) {
        msg = Msg.GetMsg(72, name1, name2);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Checks the date value.
    /// </summary>
    public static bool CheckDateValue(DateTime dt, DateTime minDate, DateTime maxDate, string fieldName, ref string msg) {
      // Bounds are inclusive.
      if(dt.CompareTo(minDate) < 0 || dt.CompareTo(maxDate) > 0) {
        string[] args = {fieldName, minDate.ToShortDateString(), maxDate.ToShortDateString()};
        msg = Msg.GetMsg(1015, args);
        return false;
      }
      return true;
    }
  }
}
