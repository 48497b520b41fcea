/*
 * Holds the game's tuning numbers as public static fields, all assigned in the static constructor,
 * which runs before any of them is first read. Sprite builders copy them into new sprites; for
 * example, SpriteFactory.BuildMainShip takes the MainShip values. Because the fields are writable,
 * a change made at run time reaches only code that reads them afterwards.
 */
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media;
using System.Collections.Generic;
using SpaceGame.Sprites;

namespace SpaceGame
{
    public static class Defaults
    {
        /// <summary>
        /// Only Bad (red) and Good (green) have entries, so looking up any other alliance throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<Alliance, Color> DefaultBulletColors;

        public static double BulletSize;
        public static double BulletsPerSecond;
        public static double BulletVelocity;

        public static double MainShipLife;
        public static double MainShipAcceleration;
        public static double MainShipRotationalVelocity;
        public static double MainShipMaxVelocity;
        public static double MainShipBulletVelocity;
        public static double MainShipBulletsPerSecond;

        public static double EnemyShipLife;
        public static double EnemyShipMaxVelocity;
        public static double EnemyShipFireDelayBetweenShots;
        public static double EnemyAcceleration;
        public static double EnemyRotationalVelocity;
        

        public static double EnemyStrafingMaxDistance;
        public static double EnemyStrafingMinDistance;

        static Defaults()
        {
            DefaultBulletColors = new Dictionary<Alliance,Color>();
            DefaultBulletColors.Add(Alliance.Bad, Colors.Red);
            DefaultBulletColors.Add(Alliance.Good, Colors.Green);

            BulletSize = 4;
            BulletsPerSecond = 5;
            BulletVelocity = 600;

            MainShipLife = 100;
            MainShipAcceleration = 200;            
            // Copied into the main ship's RotationalVelocityDegreesPerSecond, so Sprite.MoveSprite
            // turns it at most this × seconds × Boost degrees per frame, e.g. 9 degrees over a
            // 0.02 s frame with Boost 1.
            MainShipRotationalVelocity = 450;
            MainShipMaxVelocity = 400;
            MainShipBulletVelocity = 700;
            MainShipBulletsPerSecond = 8;

            EnemyShipLife = 2;            
            EnemyShipMaxVelocity = 400;
            EnemyShipFireDelayBetweenShots = 1;
            EnemyAcceleration = 100;
            EnemyRotationalVelocity = 300;          
           
            EnemyStrafingMaxDistance = 700;
            EnemyStrafingMinDistance = 200;            
        }
    }
}
