/*
 * Static helpers that build configured sprites and VisualProviders: the player's ship from
 * Defaults, batches of outward-moving stars, enemies placed at a point, and image-frame providers
 * fetched from ImageSourceCache by key. Sprites register themselves with the page in their
 * constructors, so BuildStars and CreateRandomEnemy keep no reference. Its Random is separate from
 * MathUtils.Random.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Threading;

namespace SpaceGame.Sprites
{
    public class SpriteFactory
    {        
        public static Random Random = new Random();

        public static Ship BuildMainShip()
        {
            // The initializer sets properties after the Ship constructor has run; Alliance.Good
            // means a Bad bullet that hits this ship removes itself.
            return new Ship(Alliance.Good, "Ship1")
            {
                Life = Defaults.MainShipLife,
                AccelerationInPixelsPerSecondPerSecond = Defaults.MainShipAcceleration,
                BulletsPerSecond = Defaults.MainShipBulletsPerSecond,
                BulletVelocity = Defaults.MainShipBulletVelocity,                
                VelocityInPixelsPerSecond = 0,
                MaxVelocity = Defaults.MainShipMaxVelocity,                
                RotationalVelocityDegreesPerSecond = Defaults.MainShipRotationalVelocity                
            };
        }

        public static void BuildStars(int count)
        {
            // Each Star needs the MainPage root visual and hooks into NextFrame itself, so the
            // result of new is simply dropped.
            for (int i = 0; i < count; i++)
                new Star(StarMovement.ThreeDee);            
        }

        private static string[] EnemyShipNames = new string[] { "Ship2", "Ship3", "Ship4", "Ship5", "Ship6" };
        public static string GetRandomShipImageName()
        {
            // Next's upper bound is exclusive, giving indexes 0 to 4, so each of the five names is
            // equally likely.
            return EnemyShipNames[Random.Next(0, EnemyShipNames.Length)];
        }

        public static void CreateRandomEnemy(double x, double y, Sprite target)
        {
            // Always builds a StrafingShip aimed at target, whatever the method's name says.
            Ship enemy = new StrafingShip(target);
            enemy.X = x;
            enemy.Y = y;
        }


        public static VisualProvider GetJumpInProvider()
        {
            // Builds a new provider on each call, with eight JumpIn frames in order; the explosion
            // provider below has four.
            return new VisualProvider(16, new ImageSource[] { ImageSourceCache.GetImageSource("JumpIn1"),
                                                              ImageSourceCache.GetImageSource("JumpIn2"),
                                                              ImageSourceCache.GetImageSource("JumpIn3"),
                                                              ImageSourceCache.GetImageSource("JumpIn4"),
                                                              ImageSourceCache.GetImageSource("JumpIn5"),
                                                              ImageSourceCache.GetImageSource("JumpIn6"),
                                                              ImageSourceCache.GetImageSource("JumpIn7"),
                                                              ImageSourceCache.GetImageSource("JumpIn8") });
        }

        public static VisualProvider GetStaticProvider(string key)
        {
            // Wraps the single image for key, with 0 as the first argument, unlike 16 and 12 for
            // the animated providers.
            return new VisualProvider(0, new ImageSource[] { ImageSourceCache.GetImageSource(key) });
        }

        public static VisualProvider GetExplosionProvider()
        {
            return new VisualProvider(12, new ImageSource[] { ImageSourceCache.GetImageSource("Explosion1a"),
                                                              ImageSourceCache.GetImageSource("Explosion1b"),
                                                              ImageSourceCache.GetImageSource("Explosion1c"),
                                                              ImageSourceCache.GetImageSource("Explosion1d") });
        }
    }
}
