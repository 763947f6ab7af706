using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// The accounts and groups of this computer, read from /etc/passwd and /etc/group and
	/// changed with the system's useradd, userdel, gpasswd and groupdel. The location (a
	/// computer or domain name) always means this computer.
	/// </summary>
	public class DirectoryUtil
	{
		/// <summary>
		/// user name → description.
		/// </summary>
		public static SortedList Users(string location)
		{
			SortedList users = new SortedList(StringComparer.OrdinalIgnoreCase);
			foreach (string[] user in Entries("/etc/passwd"))
				users[user[0]] = user.Length > 4 ? user[4] : string.Empty;
			return users;
		}

		/// <summary>
		/// group name → group name.
		/// </summary>
		public static SortedList Groups(string location)
		{
			SortedList groups = new SortedList(StringComparer.OrdinalIgnoreCase);
			foreach (string[] group in Entries("/etc/group"))
				groups[group[0]] = group[0];
			return groups;
		}

		/// <summary>
		/// user name → user name, for the group's listed members and the users whose primary
		/// group it is.
		/// </summary>
		public static SortedList GroupMembers(string location, string groupName)
		{
			SortedList members = new SortedList(StringComparer.OrdinalIgnoreCase);
			foreach (string[] group in Entries("/etc/group"))
			{
				if (!group[0].Equals(groupName, StringComparison.OrdinalIgnoreCase) || group.Length < 4)
					continue;
				foreach (string member in group[3].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					members[member] = member;
				foreach (string[] user in Entries("/etc/passwd"))
					if (user.Length > 3 && user[3] == group[2])
						members[user[0]] = user[0];
			}
			return members;
		}

		public static bool IsInGroup(string location, string userName, string groupName)
		{
			return GroupMembers(location, groupName).ContainsKey(userName);
		}

		/// <summary>
		/// The system account that a service runs under.
		/// </summary>
		public static bool IsLocalSystem(string userName)
		{
			return userName != null && (userName.ToLower() == "system" || userName == "root");
		}

		/// <summary>
		/// computer name → computer name; this computer is the only one known.
		/// </summary>
		public static SortedList Computers(string domain)
		{
			SortedList computers = new SortedList(StringComparer.OrdinalIgnoreCase);
			computers[Environment.MachineName] = Environment.MachineName;
			return computers;
		}

		public static void AddUser(string location, string userName, string description)
		{
			Run("useradd", "-c \"" + description + "\" " + userName);
		}

		public static void DeleteUser(string location, string userName)
		{
			Run("userdel", userName);
		}

		public static void AddUserToGroup(string location, string userName, string groupName)
		{
			Run("gpasswd", "-a " + userName + " " + groupName);
		}

		public static void DeleteUserFromGroup(string location, string userName, string groupName)
		{
			Run("gpasswd", "-d " + userName + " " + groupName);
		}

		public static void AddGroup(string location, string groupName, string description)
		{
			Run("groupadd", groupName);
		}

		public static void DeleteGroup(string location, string groupName)
		{
			Run("groupdel", groupName);
		}

		private static ArrayList Entries(string file)
		{
			ArrayList entries = new ArrayList();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
					if (line.Length > 0 && !line.StartsWith("#"))
						entries.Add(line.Split(':'));
			return entries;
		}

		private static void Run(string program, string arguments)
		{
			ProcessStartInfo psi = new ProcessStartInfo(program, arguments);
			psi.UseShellExecute = false;
			psi.RedirectStandardError = true;
			using (Process process = Process.Start(psi))
			{
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new ApplicationException(program + " " + arguments + ": " + error.Trim());
			}
		}
	}
}
