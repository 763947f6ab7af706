/*
 * Kinds of parameter value; UserDefined stands apart at 99 from 0–6.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	public enum ParamTypes
	{
		Text		= 0,
		Currency	= 1,
		Number		= 2,
		List		= 3,
		DateTime	= 4,
		Date		= 5,
		Time		= 6,
		UserDefined	= 99
	}
}
