using System;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// Summary description for MyMathUtil.
	/// </summary>
	public class MyMathUtil
	{
		public static int Exp(int i)
		{
			// Returns 2 to the power i; i of 31 or more exceeds int and throws OverflowException.
			return Convert.ToInt32(Math.Pow(2,i));
		}
	}
}
