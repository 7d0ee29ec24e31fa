/*
 * Orders IPriority items by ascending Priority; DefaultFrameContext is an empty IFrameContext.
 */
using System.Collections.Generic;

namespace Delirium.Frames
{
    public class PriorityComparer : IComparer<IPriority>
    {
        int IComparer<IPriority>.Compare(IPriority x, IPriority y)
        {
            if (x != null && y != null)
                return x.Priority.CompareTo(y.Priority);
            // A null on either side compares as equal to anything.
            return 0;
        }
    }
    
    public class DefaultFrameContext : IFrameContext
    {
        
    }
}
