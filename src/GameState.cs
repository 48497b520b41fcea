/*
 * Holds the live ship and weapon sprites and a kill count; Clear removes every sprite in both
 * lists.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using SpaceGame.Sprites;

namespace SpaceGame
{
    public class GameState
    {
        public List<Sprite> Ships = new List<Sprite>();
        public List<Sprite> Weapons = new List<Sprite>();

        public int Kills { get; set; }

        public void Clear()
        {
            // Each Remove must take its sprite out of the list, as Bullet.Remove does for Weapons,
            // or the count never drops.
            while (Ships.Count > 0)
            {
                Ships[0].Remove();
            }

            while (Weapons.Count > 0)
            {
                Weapons[0].Remove();
            }
        }
    }
}
