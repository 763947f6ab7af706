/*
 * Names three remote change kinds, Add, Update and Delete, numbered 0 to 2.
 */
namespace AlneNo.SmartBatch.SmartSetParameter
{
	internal enum RemoteAction
	{
        Add = 0,
        Update = 1,
        Delete = 2
	}
}
