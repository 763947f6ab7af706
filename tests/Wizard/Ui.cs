using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SmartBatch.Tests.Wizard
{
	/// <summary>
	/// Drives the program's forms as a user does: on one UI thread, as in the program, answering
	/// the message boxes they show and keeping the messages.
	/// </summary>
	static class Ui
	{
		static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

		static Ui()
		{
			Thread thread = new Thread(() =>
			{
				foreach (Action action in work.GetConsumingEnumerable())
					action();
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		public static void Run(Action body)
		{
			Exception failure = null;
			using (ManualResetEvent done = new ManualResetEvent(false))
			{
				work.Add(() =>
				{
					try { body(); }
					catch (Exception e) { failure = e; }
					finally { done.Set(); }
				});
				done.WaitOne();
			}
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		public static void Click(Control control)
		{
			((Button)control).PerformClick();
			Application.DoEvents();
		}
	}

	/// <summary>
	/// Answers each message box of this thread in turn (OK when no answer is left) and keeps its
	/// text.
	/// </summary>
	sealed class Dialogs : IDisposable
	{
		readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		readonly Queue<DialogResult> answers;
		public readonly List<string> Texts = new List<string>();

		public Dialogs(params DialogResult[] answers)
		{
			this.answers = new Queue<DialogResult>(answers);
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form form in new List<Form>(EnumerateForms()))
				{
					if (form.GetType().Name == "MessageBoxForm" && !form.InvokeRequired && form.Visible && form.DialogResult == DialogResult.None)
					{
						Texts.Add(Ui.Field<string>(form, "msgbox_text"));
						form.DialogResult = this.answers.Count > 0 ? this.answers.Dequeue() : DialogResult.OK;
					}
				}
			};
			timer.Start();
		}

		static IEnumerable<Form> EnumerateForms()
		{
			foreach (Form form in Application.OpenForms)
				yield return form;
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
