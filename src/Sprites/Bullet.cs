/*
 * A small filled circle that joins GameState.Weapons on creation and, every frame, tests for
 * overlap, moves, then expires after its lifespan. Hitting a sprite of another alliance hides it,
 * stops its interaction and removes it; Remove also drops it from Weapons. Subclasses narrow what
 * it can hit by overriding DoHitTest.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.Windows.Threading;

namespace SpaceGame.Sprites
{
    public class Bullet : Sprite
    {
        /// <summary>
        /// One brush per distinct colour, reused by every later bullet of that colour.
        /// </summary>
        private static Dictionary<Color, Brush> Brushes = new Dictionary<Color, Brush>();

        private DateTime BulletCreationTime;
        public TimeSpan BulletLifeSpan { get; set; }

        public Bullet(Alliance alliance, Color color, double size)
            : base(new Ellipse())
        {
            this.BulletLifeSpan = TimeSpan.FromSeconds(3);
            this.Alliance = alliance;

            var ellipse = this.Visual as Ellipse;
            ellipse.Width = size;
            ellipse.Height = size;

            if (!Brushes.ContainsKey(color))
                Brushes.Add(color, new SolidColorBrush(color));

            ellipse.Fill = Brushes[color];    
            this.GameState.Weapons.Add(this);
            this.BulletCreationTime = DateTime.Now;
        }


        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {            
            // The hit test uses the position from before this frame's move.
            if (Interaction != SpriteInteractionState.Ignore)
                this.DoHitTest();

            base.PrepareForNextFrame(secondsSinceLastFrame);

            // Age is measured on the wall clock, not summed frame time, so stalled frames still
            // count toward the 3 s default.
            if (DateTime.Now > this.BulletCreationTime + this.BulletLifeSpan)
            {
                DrawState = SpriteDrawState.Invisible;
                Interaction = SpriteInteractionState.Ignore;
                Remove();
            }
        }

        protected virtual void DoHitTest()
        { 
            // Takes only the first interacting ship that overlaps, whatever its alliance. Both
            // sides are told, target first, and RegisterCollision below decides whether the bullet
            // dies.
            var firstTarget = this.GameState.Ships.Where(s => s.Interaction != SpriteInteractionState.Ignore && 
                                                              this.IntersectsWith(s)).FirstOrDefault();

            if (firstTarget != null)
            {
                firstTarget.RegisterCollision(this);
                this.RegisterCollision(firstTarget);
            }
        }

        public override void RegisterCollision(Sprite otherSprite)
        {
            base.RegisterCollision(otherSprite);
            if (otherSprite.Alliance != this.Alliance)
            {
                DrawState = SpriteDrawState.Invisible;
                Interaction = SpriteInteractionState.Ignore;
                Remove();
            }
        }

        public override void Remove()
        {
            base.Remove();
            GameState.Weapons.Remove(this);
        }
    }
}
