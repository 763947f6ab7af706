using System;
using System.Collections;

namespace AlneNo.SmartBatch.DiffEngine
{
	public enum DiffResultSpanStatus
	{
		NoChange,
		Replace,
		DeleteSource,
		AddDestination
	}

	/// <summary>
	/// One line of a text being compared.
	/// </summary>
	public class TextLine
	{
		public string Line;

		public TextLine(string line)
		{
			Line = line;
		}
	}

	/// <summary>
	/// A text split into its lines.
	/// </summary>
	public class DiffList_BasicText
	{
		private ArrayList lines = new ArrayList();

		public DiffList_BasicText(string text)
		{
			foreach (string line in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
				lines.Add(new TextLine(line));
		}

		public int Count()
		{
			return lines.Count;
		}

		public object GetByIndex(int index)
		{
			return lines[index];
		}
	}

	/// <summary>
	/// A run of lines that the source and the destination have the same, or that one changed.
	/// </summary>
	public class DiffResultSpan
	{
		public DiffResultSpanStatus Status;
		public int SourceIndex;
		public int DestIndex;
		public int Length;

		public DiffResultSpan(DiffResultSpanStatus status, int sourceIndex, int destIndex, int length)
		{
			Status = status;
			SourceIndex = sourceIndex;
			DestIndex = destIndex;
			Length = length;
		}
	}

	/// <summary>
	/// Compares two texts line by line (longest common subsequence) and reports the spans that
	/// turn the source into the destination.
	/// </summary>
	public class DiffEngine
	{
		private DiffList_BasicText source;
		private DiffList_BasicText dest;
		private ArrayList report = new ArrayList();

		public void ProcessDiff(DiffList_BasicText source, DiffList_BasicText destination)
		{
			this.source = source;
			this.dest = destination;
			int n = source.Count(), m = destination.Count();
			// common[i, j] = length of the longest common subsequence of source[i..] and dest[j..].
			int[,] common = new int[n + 1, m + 1];
			for (int i = n - 1; i >= 0; i--)
				for (int j = m - 1; j >= 0; j--)
					common[i, j] = LineAt(source, i) == LineAt(destination, j)
						? common[i + 1, j + 1] + 1
						: Math.Max(common[i + 1, j], common[i, j + 1]);

			report = new ArrayList();
			int s = 0, d = 0;
			while (s < n || d < m)
			{
				if (s < n && d < m && LineAt(source, s) == LineAt(destination, d))
				{
					int start = s;
					while (s < n && d < m && LineAt(source, s) == LineAt(destination, d)) { s++; d++; }
					report.Add(new DiffResultSpan(DiffResultSpanStatus.NoChange, start, d - (s - start), s - start));
					continue;
				}
				int s0 = s, d0 = d;
				while ((s < n || d < m) && !(s < n && d < m && LineAt(source, s) == LineAt(destination, d)))
				{
					if (d >= m || (s < n && common[s + 1, d] >= common[s, d + 1])) s++;
					else d++;
				}
				int deleted = s - s0, added = d - d0, replaced = Math.Min(deleted, added);
				if (replaced > 0)
					report.Add(new DiffResultSpan(DiffResultSpanStatus.Replace, s0, d0, replaced));
				if (deleted > replaced)
					report.Add(new DiffResultSpan(DiffResultSpanStatus.DeleteSource, s0 + replaced, d0, deleted - replaced));
				if (added > replaced)
					report.Add(new DiffResultSpan(DiffResultSpanStatus.AddDestination, s0, d0 + replaced, added - replaced));
			}
		}

		public ArrayList DiffReport()
		{
			return report;
		}

		private static string LineAt(DiffList_BasicText list, int index)
		{
			return ((TextLine)list.GetByIndex(index)).Line;
		}
	}
}
