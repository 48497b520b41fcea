/*
 * Settable data for one level; LevelFactory fills every property except LevelIntroImageName, and
 * Ships holds image-key strings.
 */
using System;
using System.Collections.Generic;

namespace SpaceGame.Levels
{
    public class LevelInfo
    {
        public int Number { get; set; }
        public string Name { get; set; }
        public TimeSpan Duration { get; set; }
        public List<string> Ships { get; set; }
        public TimeSpan WarpTime { get; set; }
        public string LevelIntroImageName { get; set; }
    }
}
