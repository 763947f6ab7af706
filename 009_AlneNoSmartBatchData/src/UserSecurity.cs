/*
 * EditConfirmation flags combine bitwise, e.g. Update | Hold = 18; AccountTypes values do not.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Flags]
	public enum EditConfirmation
	{
		Add						= 1,
		Update					= 2,
		Delete					= 4,
		Execute					= 8,
		Hold					= 16,
		Resume					= 32
	}

	public enum AccountTypes
	{
		User				= 0,
		Group				= 1,
		WindowsUser			= 2,
		WindowsGroup		= 3
	}
}
