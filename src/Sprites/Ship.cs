/*
 * Gives every ship life, firing and removal behaviour on top of ImageSprite. Each ship has a
 * normal image and an explosion animation; the ship joins GameState.Ships when built. Each frame,
 * a firing ship shoots once enough time has passed, and enemy bullets lower its life. At zero life
 * it switches to Exploding, and when that animation ends Remove drops it from the list and raises
 * ShipRemoved.
 */
namespace SpaceGame.Sprites
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    public class Ship : ImageSprite
    {
        #region Events

        // Generic event for whenever the ship's
        // Life is Zero.
        public event EventHandler<EventArgs> ShipRemoved;

        #endregion Events

        #region Constructors

        // Ships can only be one of two alliances.
        public Ship(Alliance alliance, string imageKey)
            : base(
                new VisualState[] {
                    new VisualState {
                        DrawState = SpriteDrawState.Normal,
                        Provider = SpriteFactory.GetStaticProvider(imageKey)
                    },
                    new VisualState
                    {
                        DrawState = SpriteDrawState.Exploding,
                        Provider = SpriteFactory.GetExplosionProvider()
                   }
                   })
        {
            this.Boost = 1;

            this.BulletVelocity = Defaults.BulletVelocity;
            this.BulletsPerSecond = Defaults.BulletsPerSecond;

            // MinValue makes the elapsed time huge, so the first shot fires without waiting.
            this.TimeLastBulletWasFired = DateTime.MinValue;

            // Removal waits for the explosion animation to end, so the wreck is drawn until its
            // last frame.
            this.StateVisualProviders[SpriteDrawState.Exploding].StateHasEnded += new EventHandler<EventArgs>(this.Ship_StateHasEnded);
            this.Alliance = alliance;

            this.ScaleTransform.ScaleX =0.75;
            this.ScaleTransform.ScaleY = 0.75;

            this.GameState.Ships.Add(this);
        }

        #endregion Constructors

        #region Properties

        public double Life { get; set; }

        public double BulletsPerSecond { get; set; }
        public bool IsFiring { get; set; }
        public double BulletVelocity { get; set; }

        protected DateTime TimeLastBulletWasFired { get; set; }

        #endregion Properties

        #region Methods

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);

            // Fire a bullet if firing (a bullet was last fired
            // more than (1 seconds / bullets per second) seconds
            // ago)
            if (this.IsFiring)
            {
                // With 4 bullets per second and Boost 1, a shot fires once more than 0.25 s has
                // passed since the last one.
                if ((DateTime.Now - this.TimeLastBulletWasFired).TotalSeconds >
                        1 / (this.BulletsPerSecond * Boost))
                {
                    this.Fire();
                }
            }
        }

        private void Ship_StateHasEnded(object sender, EventArgs e)
        {
            this.Remove();
        }

        public override void RegisterCollision(Sprite otherSprite)
        {
            base.RegisterCollision(otherSprite);

            if (otherSprite is Bullet)
            {
                if (otherSprite.Alliance != this.Alliance)
                {
                    // Each enemy bullet costs one life; bullets of the ship's own alliance do
                    // nothing.
                    this.Life = this.Life - 1;

                    if (this.Life <= 0)
                    {
                        this.DrawState = SpriteDrawState.Exploding;
                        // Setting Ignore at the moment life reaches zero takes the exploding ship
                        // out of further interaction.
                        this.Interaction = SpriteInteractionState.Ignore;
                    }
                }
            }
        }

        // Fire a bullet from the middle of the ship
        // and in the direction the ship is facing.
        protected virtual void Fire()
        {
            this.TimeLastBulletWasFired = DateTime.Now;

            Sprite newBullet = this.BuildBullet();

            newBullet.VelocityInPixelsPerSecond = this.BulletVelocity * this.Boost;
            newBullet.Angle = this.Angle;

            // The bullet starts half a ship width out from the centre along the facing; at angle 0
            // with X = 100 and Width = 40 the point is 140, less half the bullet's width. Y
            // subtracts the sine because screen y grows downward.
            newBullet.X = this.X + this.Width / 2
                + Math.Cos(MathUtils.DegreesToRadians(this.Angle)) * (this.Width / 2) - newBullet.Width / 2;
            newBullet.Y = this.Y + this.Height / 2
                - Math.Sin(MathUtils.DegreesToRadians(this.Angle)) * (this.Width / 2) - newBullet.Width / 2;
        }

        // Create the type of bullet this Sprite type creates.
        protected virtual Sprite BuildBullet()
        {
            return new Bullet(this.Alliance, Defaults.DefaultBulletColors[this.Alliance], Defaults.BulletSize);
        }

        public override void Remove()
        {
            base.Remove();

            this.GameState.Ships.Remove(this);

            // The handler is detached before ShipRemoved is raised.
            this.StateVisualProviders[SpriteDrawState.Exploding].StateHasEnded -= new EventHandler<EventArgs>(this.Ship_StateHasEnded);
            if (this.ShipRemoved != null)
            {
                this.ShipRemoved(this, new EventArgs());
            }
        }

        #endregion Methods
    }
}
