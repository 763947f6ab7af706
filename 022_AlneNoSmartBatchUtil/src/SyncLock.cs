using System;
using System.Collections;
using System.Threading;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// A lock shared by every caller that uses the same name. Lock() waits at most the timeout
	/// and throws SynchronizationLockException when the lock is not had in that time; the
	/// returned token releases the lock when it is disposed.
	/// </summary>
	public class SyncLock
	{
		private static Hashtable names = new Hashtable();

		private string name;
		private int timeout;

		public SyncLock(string name, int timeout)
		{
			this.name = name;
			this.timeout = timeout;
		}

		public LockToken Lock()
		{
			object target;
			lock (names.SyncRoot)
			{
				target = names[name];
				if (target == null)
				{
					target = new object();
					names[name] = target;
				}
			}
			return new SyncLockOn(target, name, timeout).Lock();
		}
	}

	/// <summary>
	/// Holds a SyncLock until it is disposed.
	/// </summary>
	public class LockToken : IDisposable
	{
		private object target;

		internal LockToken(object target)
		{
			this.target = target;
		}

		public void Dispose()
		{
			if (target != null)
			{
				Monitor.Exit(target);
				target = null;
			}
		}
	}

	/// <summary>
	/// A lock on a given object; the name only tells which lock timed out.
	/// </summary>
	public class SyncLockOn
	{
		private object target;
		private string name;
		private int timeout;

		public SyncLockOn(object target, string name, int timeout)
		{
			this.target = target;
			this.name = name;
			this.timeout = timeout;
		}

		public LockTokenOn Lock()
		{
			if (!Monitor.TryEnter(target, timeout))
				throw new SynchronizationLockException("Timed out after " + timeout + " ms waiting for the lock (" + name + ").");
			return new LockTokenOn(target);
		}
	}

	/// <summary>
	/// Holds a SyncLockOn until it is disposed.
	/// </summary>
	public class LockTokenOn : LockToken
	{
		internal LockTokenOn(object target) : base(target)
		{
		}
	}
}
