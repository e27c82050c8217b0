using System;
using System.Collections.Generic;

namespace QuaroRio.Application
{
    /// <summary>
    /// count plates drawn from the plate pools listed in ids, each turned by rotate degrees from
    /// the one before (0 for a random turn).
    /// </summary>
    [Serializable]
    public class SegmentItem
    {
        public int count;
        public List<int> ids;
        public int rotate;
    }
}
