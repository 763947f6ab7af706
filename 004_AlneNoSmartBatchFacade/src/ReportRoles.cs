/*
 * An internal enum lists the report roles Administrator, PowerUser and User, numbered 0 to 2.
 */
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    internal enum ReportRoles
    {
        Administrator = 0,
        PowerUser = 1,
        User = 2
    }
}
