/*
 * Sets up the player's ship as a Good-alliance Ship using the "Ship7" image, starting still at
 * angle 0, with its life, motion and bullet settings taken from the main-ship defaults.
 */
namespace SpaceGame.Sprites
{
    using System.Windows;

    public class MainShip : Ship
    {
        #region Constructors

        public MainShip()
            : base(Alliance.Good, "Ship7")
        {
            this.Life = Defaults.MainShipLife;

            this.VelocityInPixelsPerSecond = 0;
            this.Angle = 0;
            this.AccelerationInPixelsPerSecondPerSecond = Defaults.MainShipAcceleration;

            this.RotationalVelocityDegreesPerSecond = Defaults.MainShipRotationalVelocity;

            // In pixels per second
            this.MaxVelocity = Defaults.MainShipMaxVelocity;

            // These replace the general bullet defaults that the Ship constructor assigns first.
            this.BulletVelocity = Defaults.MainShipBulletVelocity;
            this.BulletsPerSecond = Defaults.MainShipBulletsPerSecond;
        }

        #endregion Constructors
    }
}
