/*
 * Lists the database systems that the connection test in SqlUtil knows how to open.
 */
using System;

namespace AlneNo.SmartBatch.RemoteAgentConfig
{
    [Serializable()]
    public enum DbmsName
    {
        SqlServer = 0,
        Access = 1,
        Oracle = 2,
        Db2 = 3,
        MySql = 4
    }
}
