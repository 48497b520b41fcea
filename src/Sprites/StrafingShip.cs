namespace SpaceGame.Sprites
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class StrafingShip : Ship
    {
        #region Constructors

        private double BaseFireRate;

        // Keeps track of enemy's state
        private bool Attacking = true;

        // Keeps track of that state's progression
        private VisualProvider JumpInProvider;

        public StrafingShip(Sprite target)
            : base(Alliance.Bad, SpriteFactory.GetRandomShipImageName())
        {
            // Building is the state used when the ship warps in.
            this.JumpInProvider = SpriteFactory.GetJumpInProvider();

            // Each StrafingShip gets its own jump-in provider, so its animation timing starts
            // independently.
            this.StateVisualProviders.Add(SpriteDrawState.Building, this.JumpInProvider);

            // Subscribe to the "jump in" animation's state determination
            // in order to determine when to start the fight.
            this.JumpInProvider.StateHasEnded += new EventHandler<EventArgs>(this.jumpInProvider_StateHasEnded);

            // Starts in the warp-in state; the ship does not fire while Building.
            this.DrawState = SpriteDrawState.Building;
            // Stands still and takes no hits until the jump in is over.
            this.Interaction = SpriteInteractionState.Ignore;

            // Will be shooting once the jump in is over.

            this.Life = Defaults.EnemyShipLife;

            // So we can play with fire rates over time if we want.
            this.BaseFireRate = this.BulletsPerSecond;
            // Caps the random extra delay Fire adds after each shot.
            this.MaxFireDelayBetweenShots = Defaults.EnemyShipFireDelayBetweenShots;

            // The ship that this guy is going after.
            this.Target = target;

            this.AccelerationInPixelsPerSecondPerSecond = Defaults.EnemyAcceleration;
            this.RotationalVelocityDegreesPerSecond = Defaults.EnemyRotationalVelocity;

            // In pixels per second
            this.MaxVelocity = Defaults.EnemyShipMaxVelocity;

            this.MaximumDistanceFromTarget = Defaults.EnemyStrafingMaxDistance;
            this.MinimumDistanceFromTarget = Defaults.EnemyStrafingMinDistance;

            // Random starting heading in the range 0 to 360 degrees.
            this.Angle = MathUtils.Random.NextDouble() * 360.0;
        }

        #endregion Constructors

        #region Properties

        // Sets how far the enemy retreats from its target.
        public double MaximumDistanceFromTarget { get; set; }

        // Below this distance the enemy stops attacking and retreats.
        public double MinimumDistanceFromTarget { get; set; }

        // The ship going after...
        public Sprite Target { get; set; }

        public double MaxFireDelayBetweenShots { get; set; }
        #endregion Properties

        #region Methods

        private void jumpInProvider_StateHasEnded(object sender, EventArgs e)
        {
            // Unsubscribes so repeated end-of-state events cannot reset the draw state more than
            // once.
            this.JumpInProvider.StateHasEnded -= new EventHandler<EventArgs>(this.jumpInProvider_StateHasEnded);

            this.DrawState = SpriteDrawState.Normal;
            // Only after warping in does the ship take part in collisions.
            this.Interaction = SpriteInteractionState.Active;
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);

            // Stops firing once the target ignores collisions, for example while it is exploding.
            this.IsFiring = (this.Attacking && this.Target.Interaction != SpriteInteractionState.Ignore && (this.DrawState != SpriteDrawState.Building));

            // A ship that ignores collisions (still warping in or exploding) stands still and
            // skips steering.
            if (this.Interaction == SpriteInteractionState.Ignore)
            {
                this.VelocityInPixelsPerSecond = 0;

                return;
            }

            double distance = MathUtils.CalculateDistance(this.X, this.Y, this.Target.X, this.Target.Y);

            // Closer than the minimum distance, the ship breaks off and strafes until it is past
            // the maximum distance again.
            this.Attacking = (distance > (this.Attacking ? MinimumDistanceFromTarget : MaximumDistanceFromTarget));
            if (this.Attacking)
            {
                this.MoveToDestination(this.Target.X, this.Target.Y);
            }
            // Walks a strafing path around the ship.
            else
            {
                // A zero coordinate is treated as "no destination yet".
                if (this.DestinationX == 0 || this.DestinationY == 0)
                {
                    this.CalculateNewRetreat();
                }

                // Picks a new retreat point once the current one has come within half the maximum
                // distance of the target.
                if (MathUtils.CalculateDistance(this.DestinationX, this.DestinationY, this.Target.X, this.Target.Y) < this.MaximumDistanceFromTarget / 2)
                {
                    this.CalculateNewRetreat();
                }
            }
        }

        private void CalculateNewRetreat()
        {
            // Make sure we're coming in at an offset from the normal angle away
            // from the main ship.
            double angleToTarget = MathUtils.FindAngleToPosition(this.X, this.Y, this.Target.X, this.Target.Y);

            // Example: with the target at 90 degrees, the retreat angle falls between 315 and 405
            // before wrapping, so it stays 135 to 45 degrees away from the target's direction.
            double retreatAngle = angleToTarget - 135 + MathUtils.Random.NextDouble() * 90;

            if (retreatAngle > 360)
            {
                retreatAngle -= 360;
            }

            if (retreatAngle < 0)
            {
                retreatAngle += 360;
            }

            // ... and that it won't always turn left or right randomly.
            Point retreatPoint = MathUtils.FindPoint(this.X, this.Y, retreatAngle,
                this.MaximumDistanceFromTarget * 2);

            this.MoveToDestination(retreatPoint.X, retreatPoint.Y);
        }

        // Reset the delay between shots timer on firing
        protected override void Fire()
        {
            base.Fire();
            // Pushing the last-shot time forward adds a random pause of 0 to
            // MaxFireDelayBetweenShots seconds before the next shot.
            this.TimeLastBulletWasFired += TimeSpan.FromSeconds(MathUtils.Random.NextDouble() * this.MaxFireDelayBetweenShots);
        }

        // Shoot a strafing bullet
        protected override Sprite BuildBullet()
        {
            return new StrafingBullet(this.Target, Defaults.DefaultBulletColors[this.Alliance], Defaults.BulletSize);
        }

        public override void Remove()
        {
            base.Remove();

            // Each enemy removal adds to the kill count, whatever caused it.
            this.GameState.Kills += 1;
        }

        #endregion Methods
    }
}
