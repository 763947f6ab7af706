using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the UserProfiles object.
    /// </summary>
    public interface IUserProfiles
    {
        /// <summary>
        /// Lists the profiles of one account type for the application.
        /// </summary>
        SortedList Items(string appName, AccountTypes accountType);
        UserProfileData Item(string appName, string domainName, string userName, AccountTypes accountType);

        /// <summary>
        /// Takes IData instead of UserProfileData, so the argument type is not checked at compile
        /// time.
        /// </summary>
        void Delete(IData userProfileData);
        void Add(IData userProfileData);
        void Update(IData userProfileData);
    }
}
