using System;


namespace AlneNo.SmartBatch.Util
{
    /// <summary>
    /// Helpers for reading command line parameters.
    /// </summary>
    public class ParameterParser
    {
        public ParameterParser()
        {
        }

        /// <summary>
        /// Locates the postfix to the parameter.  Typically used in the case of "/Param:PostfixValue" in the
        /// command parameter arguments.  Method returns "PostfixValue" by identifying the "/Param:" parameter
        /// and then by that index returns the listed postfix (if it exists).  The method returns string.Empty
        /// if the parameter prexif wasn't found in the commandLineParameters.
        /// </summary>
        /// <param name="parameterPrefix"></param>
        /// <param name="commandlineParameters"></param>
        /// <returns></returns>
        public static string GetPostfixText(string parameterPrefix, string[] commandlineParameters)
        {
            string val = "";
            string comparevalue = "";
            // Matches case-insensitively anywhere in each argument, and the last matching argument
            // wins. For example "/Job:" with "/job: Nightly " gives "Nightly". Returns "" when
            // nothing matches; a null array throws.
            for (int x = 0; x < commandlineParameters.Length; x++)
            {
                string lowerValue = commandlineParameters[x].ToLower();
                comparevalue = commandlineParameters[x];
                int idx = lowerValue.IndexOf(parameterPrefix.ToLower(), 0);
                if (idx > -1)
                {
                    val = comparevalue.Substring(idx + parameterPrefix.Length);
                }
            }

            return val.Trim();
        }

        /// <summary>
        /// Locates the postfix to the parameter.  Typically used in the case of "/Param:PostfixValue" in the
        /// command parameter arguments.  Method returns "PostfixValue" by identifying the "/Param:" parameter
        /// and then by that index returns the listed postfix (if it exists).  The method returns defaultValue
        /// if the parameter prexif wasn't found in the commandLineParameters.
        /// </summary>
        /// <param name="parameterPrefix"></param>
        /// <param name="commandLineParameters"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetPostfixText(string parameterPrefix, string[] commandLineParameters, string defaultValue)
        {
            string returnedString = GetPostfixText(parameterPrefix, commandLineParameters);

            // This is done as we can't return null that easily
            if (returnedString == null || returnedString.Length == 0)
            {
                return defaultValue;
            }
            else
                return returnedString;
        }

        public static string GetDelimittedValue(string parameterPrefix, string args, string delmittedBy)
        {
            // Split the string into all of the parameters as based upon the delimitor.
            // For example, it can evaluate "/xyz=/x /job=job/job1 /jCH1=ch2", will return
            // first parameter as /xyz=/x, second /job=job/job1 and third /JCH1=ch2.

            // Cycle thru the list of args found and identify the parameter we are looking for and 
            // return its parameter value.

            string[] log = args.Split(char.Parse(delmittedBy));

            for (int x = 0; x < log.Length; x++)
            {
                // Only the argument is lowered, so a prefix containing capitals never matches.
                if (log[x].ToLower().StartsWith(parameterPrefix))
                {
                    // Split the string at the assignment a "xyz=test", return "test"
                    string[] prestr = log[x].Split(char.Parse("="));

                    if (prestr.Length < 2)
                    {
                        return string.Empty;
                    }

                    // Returns the text between the first and second '=', so "/a=b=c" gives "b".
                    return prestr[1];
                }
            }

            return string.Empty;
        }
    }
}
