/*
 * Base class whose SetField overloads turn a raw database value into a typed field value,
 * substituting a default when the value is DBNull. The first argument only selects the overload by
 * its type, and its value is ignored.
 */
using System;

namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
	public abstract class Reader
	{
        protected static string SetField(string field, object dbField)
        {
            return dbField != System.DBNull.Value ? Convert.ToString(dbField) : string.Empty;
        }

        protected static int SetField(int field, object dbField)
        {
            return dbField != System.DBNull.Value ? Convert.ToInt32(dbField) : 0;
        }

        protected static long SetField(long field, object dbField)
        {
            return dbField != System.DBNull.Value ? Convert.ToInt64(dbField) : 0;
        }

        protected static bool SetField(bool field, object dbField)
        {
            return dbField != System.DBNull.Value ?  Convert.ToBoolean(dbField) : false;
        }

        /// <summary>
        /// A non-null value must already be a boxed DateTime, or the cast throws; null gives
        /// ScheduleData.LowDate.
        /// </summary>
        protected static DateTime SetField(DateTime field, object dbField)
        {
            return dbField != System.DBNull.Value ? (DateTime)dbField : SmartBatch.Data.ScheduleData.LowDate;
        }

        /// <summary>
        /// The stored number is read as ticks, so 600000000 becomes 60 seconds.
        /// </summary>
        protected static TimeSpan SetField(TimeSpan field, object dbField)
        {
            return dbField != System.DBNull.Value ? new TimeSpan(Convert.ToInt64(dbField)) : new TimeSpan(0);
        }
        /// <summary>
        /// A null value yields a different new Guid on every call.
        /// </summary>
        protected static Guid SetField(Guid field, object dbField)
        {
            return dbField != System.DBNull.Value ? (Guid)dbField : Guid.NewGuid();
        }


	}
}
