/*
 * Turns diff spans into readable strings, one per affected line, prefixed "Deleted: ", "Added: "
 * or "Changed: ". Deleted lines are read from the source list, and added or replaced lines from
 * the destination list.
 */
using System.Collections;

using AlneNo.SmartBatch.DiffEngine;

namespace AlneNo.SmartBatch.Util
{
    /// <summary>
    /// Builds a readable list of the differences between two texts.
    /// </summary>
    public class Results
    {
        public Results()
        {
        }

        public ArrayList GetResultsList(DiffList_BasicText source,
            DiffList_BasicText destination, ArrayList DiffLines)
        {
            ArrayList results = new ArrayList();
            int sourceIndex = 1;
            foreach (DiffResultSpan diffLine in DiffLines)
            {
                switch (diffLine.Status)
                {
                    case DiffResultSpanStatus.DeleteSource:
                        for (int i = 0; i < diffLine.Length; i++)
                        {
                            // Items returned by GetByIndex must be TextLine, or the cast throws
                            // InvalidCastException.
                            results.Add("Deleted: " +
                                ((TextLine)source.GetByIndex(diffLine.SourceIndex + i)).Line.ToString());
                            sourceIndex++;
                        }
                        break;
                    // Unchanged spans add no entries, so an identical pair of texts gives an empty
                    // list.
                    case DiffResultSpanStatus.NoChange:
                        for (int i = 0; i < diffLine.Length; i++)
                        {
                            sourceIndex++;
                        }
                        break;
                    case DiffResultSpanStatus.AddDestination:
                        for (int i = 0; i < diffLine.Length; i++)
                        {
                            results.Add("Added: " +
                                ((TextLine)destination.GetByIndex(diffLine.DestIndex + i)).Line.ToString());
                            sourceIndex++;
                        }
                        break;
                    case DiffResultSpanStatus.Replace:
                        for (int i = 0; i < diffLine.Length; i++)
                        {
                            results.Add("Changed: " +
                                ((TextLine)destination.GetByIndex(diffLine.DestIndex + i)).Line.ToString());
                            sourceIndex++;
                        }
                        break;
                }
            }
            return results;
        }
    }
}
