/*
 * Option values are powers of two, so several fit one integer.
 */
namespace AlneNo.SmartBatch.Data
{
	public enum Options
	{
		UseExitCodeRegX			=	1,
		UseKeywordRegX			=	2,
		RunTooLongIsError		=	4
	}
}
