using System;
using System.Collections.Generic;

namespace QuaroRio.Application
{
    /// <summary>
    /// The levels built by ControllerChallenge, one segment list per level.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        public List<LevelSegment> levels;
    }
}
