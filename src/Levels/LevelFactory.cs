/*
 * Builds the two hard-coded levels in play order; each call creates fresh LevelInfo objects and
 * lists, leaving LevelIntroImageName null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.Generic;

namespace SpaceGame.Levels
{
    public class LevelFactory
    {

        public List<LevelInfo> BuildLevels()
        {
            var toReturn = new List<LevelInfo>();

            var level1 = new LevelInfo();
            level1.Number = 1;
            level1.Name = "First Strike";
            // Level 2 differs only by a shorter 2.5 s warp time and the extra ship "Ship4"; both
            // last one minute.
            level1.WarpTime = TimeSpan.FromSeconds(3);
            level1.Duration = TimeSpan.FromMinutes(1);
            level1.Ships = new List<string>();
            // These strings are image keys of the kind SpriteFactory uses: "Ship1" is the player's
            // ship, and the rest appear in its EnemyShipNames.
            level1.Ships.Add("Ship1");
            level1.Ships.Add("Ship2");
            level1.Ships.Add("Ship3");
            toReturn.Add(level1);

            var level2 = new LevelInfo();
            level2.Number = 2; 
            level2.Name = "Second Strike";
            level2.WarpTime = TimeSpan.FromSeconds(2.5);
            level2.Duration = TimeSpan.FromMinutes(1);
            level2.Ships = new List<string>();
            level2.Ships.Add("Ship1");
            level2.Ships.Add("Ship2");
            level2.Ships.Add("Ship3");
            level2.Ships.Add("Ship4");
            toReturn.Add(level2);

            return toReturn;
        }
    }
}
