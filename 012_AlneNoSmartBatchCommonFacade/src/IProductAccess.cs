/*
 * Contract with a single method that takes a product name and a computer name.
 */
namespace AlneNo.SmartBatch.CommonFacade
{
	public interface IProductAccess
	{
		void CustomerProductAccess(string productName, string computerName);
	}
}
