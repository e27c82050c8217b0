using System;
using System.Collections.Generic;

namespace QuaroRio.Application
{
    /// <summary>
    /// One level: its items in order and the plate count they add up to.
    /// </summary>
    [Serializable]
    public class LevelSegment
    {
        public int totalCount;
        public List<SegmentItem> segmentItems;
    }
}
