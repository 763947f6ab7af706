/*
 * Inserts, updates and deletes Operator rows from an OperatorData, passing each statement and its
 * name/value parameter pairs to the inherited TableWriter.Write. Write decides between insert and
 * update by asking OperatorListManager.Item whether a row with the same AppName and Name already
 * exists. One static lock serializes Write and Delete within this process, so no other write from
 * this class can run between the existence check and the insert or update that follows it.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes operators (table Operator), the people alert lists notify.
	/// </summary>
	public class OperatorWriter : TableWriter
	{
		/// <summary>
		/// Shared by every call of this class; writes made by other classes do not take it.
		/// </summary>
		private static object typeLockObject = new object();

		private const string InsertSql = "Insert Into Operator (AppName, Name, NotifyByEmail, NotifyByPager, NotifyByMsgr, EmailAddress, EmailFormat, PagerEmailAddress, PagerFormat, AlternateEmailAddress, AlternateEmailFormat, Domain, Location, DaysAvailable, NotifySunBTime, NotifySunETime, NotifyMonBTime, NotifyMonETime, NotifyTueBTime, NotifyTueETime, NotifyWedBTime, NotifyWedETime, NotifyThuBTime, NotifyThuETime, NotifyFriBTime, NotifyFriETime, NotifySatBTime, NotifySatETime, Enabled, ModUser, ModDate) Values (@AppName, @Name, @NotifyByEmail, @NotifyByPager, @NotifyByMsgr, @EmailAddress, @EmailFormat, @PagerEmailAddress, @PagerFormat, @AlternateEmailAddress, @AlternateEmailFormat, @Domain, @Location, @DaysAvailable, @NotifySunBTime, @NotifySunETime, @NotifyMonBTime, @NotifyMonETime, @NotifyTueBTime, @NotifyTueETime, @NotifyWedBTime, @NotifyWedETime, @NotifyThuBTime, @NotifyThuETime, @NotifyFriBTime, @NotifyFriETime, @NotifySatBTime, @NotifySatETime, @Enabled, @ModUser, @ModDate)";
		/// <summary>
		/// AppName and Name appear only in the Where clause, so an update never changes an
		/// operator's key.
		/// </summary>
		private const string UpdateSql = "Update Operator Set NotifyByEmail = @NotifyByEmail, NotifyByPager = @NotifyByPager, NotifyByMsgr = @NotifyByMsgr, EmailAddress = @EmailAddress, EmailFormat = @EmailFormat, PagerEmailAddress = @PagerEmailAddress, PagerFormat = @PagerFormat, AlternateEmailAddress = @AlternateEmailAddress, AlternateEmailFormat = @AlternateEmailFormat, Domain = @Domain, Location = @Location, DaysAvailable = @DaysAvailable, NotifySunBTime = @NotifySunBTime, NotifySunETime = @NotifySunETime, NotifyMonBTime = @NotifyMonBTime, NotifyMonETime = @NotifyMonETime, NotifyTueBTime = @NotifyTueBTime, NotifyTueETime = @NotifyTueETime, NotifyWedBTime = @NotifyWedBTime, NotifyWedETime = @NotifyWedETime, NotifyThuBTime = @NotifyThuBTime, NotifyThuETime = @NotifyThuETime, NotifyFriBTime = @NotifyFriBTime, NotifyFriETime = @NotifyFriETime, NotifySatBTime = @NotifySatBTime, NotifySatETime = @NotifySatETime, Enabled = @Enabled, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And Name = @Name";

		/// <summary>
		/// Inserts a new operator, or updates it; with add, an existing operator throws instead.
		/// </summary>
		public static void Write(OperatorData od, bool add)
		{
			lock (typeLockObject)
			{
				string sql = InsertSql;
				// The check reads the table directly through Item rather than the cached
				// OperatorList, so a row added since the last load is still found.
				if (OperatorListManager.Instance().Item(od.AppName, od.Name) != null)
				{
					if (add)
					{
						// Message 21, filled in with the operator's name; when add is false the
						// code falls through to an update instead.
						throw new ApplicationException(Msg.GetMsg(21, od.Name));
					}
					sql = UpdateSql;
				}
				// The arguments alternate parameter name and value. ModDate is taken from the
				// clock at the time of writing, and od.ModDate is not used.
				new OperatorWriter().Write(sql,
					"@AppName", od.AppName, "@Name", od.Name, "@NotifyByEmail", od.NotifyByEmail, "@NotifyByPager", od.NotifyByPager,
					"@NotifyByMsgr", od.NotifyByMsgr, "@EmailAddress", od.EmailAddress, "@EmailFormat", od.EmailFormat, "@PagerEmailAddress", od.PagerEmailAddress,
					"@PagerFormat", od.PagerFormat, "@AlternateEmailAddress", od.AlternateEmailAddress, "@AlternateEmailFormat", od.AlternateEmailFormat, "@Domain", od.Domain,
					"@Location", od.Location, "@DaysAvailable", od.DaysAvailable, "@NotifySunBTime", od.NotifySunBTime, "@NotifySunETime", od.NotifySunETime,
					"@NotifyMonBTime", od.NotifyMonBTime, "@NotifyMonETime", od.NotifyMonETime, "@NotifyTueBTime", od.NotifyTueBTime, "@NotifyTueETime", od.NotifyTueETime,
					"@NotifyWedBTime", od.NotifyWedBTime, "@NotifyWedETime", od.NotifyWedETime, "@NotifyThuBTime", od.NotifyThuBTime, "@NotifyThuETime", od.NotifyThuETime,
					"@NotifyFriBTime", od.NotifyFriBTime, "@NotifyFriETime", od.NotifyFriETime, "@NotifySatBTime", od.NotifySatBTime, "@NotifySatETime", od.NotifySatETime,
					"@Enabled", od.Enabled, "@ModUser", od.ModUser, "@ModDate", DateTime.Now);
			}
		}

		public static void Delete(OperatorData od)
		{
			lock (typeLockObject)
			{
				// Matches on the same two key columns as the update, and writes only the Operator
				// table.
				new OperatorWriter().Write("Delete From Operator Where AppName = @AppName And Name = @Name", "@AppName", od.AppName, "@Name", od.Name);
			}
		}
	}
}
