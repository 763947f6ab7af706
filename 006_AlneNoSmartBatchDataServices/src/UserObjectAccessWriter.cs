using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes a user's access to objects (table UserObjectAccess) and the scheduled objects a user
	/// owns (table UserObjectObject). ObjectType is stored as the ObjectTypes member name. Match is
	/// a reserved word in MySQL, so it is named only qualified.
	/// </summary>
	public class UserObjectAccessWriter : TableWriter
	{
		private static object typeLockObject = new object();

		/// <summary>
		/// Inserts the entry, or updates the one named by OriginalName; with add, an existing
		/// entry throws instead.
		/// </summary>
		public static void Write(UserObjectAccessData uoa, bool add)
		{
			lock (typeLockObject)
			{
				string originalName = uoa.OriginalName.Length == 0 ? uoa.ObjectName : uoa.OriginalName;
				if (UserObjectAccessListManager.Instance(uoa.AppName).UserObjectAccessExact(uoa.AppName, uoa.DomainName, uoa.UserName, uoa.ObjectType, originalName) == null)
				{
					new UserObjectAccessWriter().Write("Insert Into UserObjectAccess Values (@AppName, @DomainName, @UserName, @ObjectType, @ObjectName, @Description, @Match, @ModUser, @ModDate)",
						"@AppName", uoa.AppName, "@DomainName", uoa.DomainName, "@UserName", uoa.UserName, "@ObjectType", uoa.ObjectType.ToString(),
						"@ObjectName", uoa.ObjectName, "@Description", uoa.Description, "@Match", uoa.Match, "@ModUser", uoa.ModUser, "@ModDate", DateTime.Now);
					return;
				}
				if (add)
				{
					throw new ApplicationException(Msg.GetMsg(21, uoa.ObjectName));
				}
				new UserObjectAccessWriter().Write("Update UserObjectAccess Set ObjectName = @ObjectName, Description = @Description, UserObjectAccess.Match = @Match, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And DomainName = @DomainName And UserName = @UserName And ObjectType = @ObjectType And ObjectName = @OriginalName",
					"@ObjectName", uoa.ObjectName, "@Description", uoa.Description, "@Match", uoa.Match, "@ModUser", uoa.ModUser, "@ModDate", DateTime.Now,
					"@AppName", uoa.AppName, "@DomainName", uoa.DomainName, "@UserName", uoa.UserName, "@ObjectType", uoa.ObjectType.ToString(), "@OriginalName", originalName);
			}
		}

		/// <summary>
		/// Deletes the user's entries of the type, or only the named one when ObjectName is set.
		/// </summary>
		public static void Delete(UserObjectAccessData uoa)
		{
			lock (typeLockObject)
			{
				new UserObjectAccessWriter().Write("Delete From UserObjectAccess Where AppName = @AppName And DomainName = @DomainName And UserName = @UserName And ObjectType = @ObjectType And (@ObjectName = '' Or ObjectName = @ObjectName)",
					"@AppName", uoa.AppName, "@DomainName", uoa.DomainName, "@UserName", uoa.UserName, "@ObjectType", uoa.ObjectType.ToString(), "@ObjectName", uoa.ObjectName);
			}
		}

		/// <summary>
		/// Records that the user owns the scheduled object.
		/// </summary>
		public static void WriteUserObject(UserObjectAccessData uoa)
		{
			lock (typeLockObject)
			{
				new UserObjectAccessWriter().Write("Insert Into UserObjectObject (AppName, UserName, ObjectType, UserObjectName) Values (@AppName, @UserName, @ObjectType, @UserObjectName)",
					"@AppName", uoa.AppName, "@UserName", uoa.UserName, "@ObjectType", uoa.ObjectType.ToString(), "@UserObjectName", uoa.ObjectName);
			}
		}

		/// <summary>
		/// The submit wizard records the bare user name; the facades pass the object's ModUser,
		/// domain\user, so the name after the domain is matched. An empty name matches every user.
		/// </summary>
		public static void DeleteUserObjectObject(UserObjectAccessData uoa)
		{
			lock (typeLockObject)
			{
				new UserObjectAccessWriter().Write("Delete From UserObjectObject Where AppName = @AppName And (@UserName = '' Or UserName = @UserName) And ObjectType = @ObjectType And UserObjectName = @UserObjectName",
					"@AppName", uoa.AppName, "@UserName", uoa.UserName.Substring(uoa.UserName.LastIndexOf('\\') + 1), "@ObjectType", uoa.ObjectType.ToString(), "@UserObjectName", uoa.ObjectName);
			}
		}
	}
}
