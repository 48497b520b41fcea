/*
 * A Bad-alliance bullet that checks overlap only against the single target it was given, instead
 * of scanning every ship.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace SpaceGame.Sprites
{
    public class StrafingBullet : Bullet
    {
        private Sprite Target;
        public StrafingBullet(Sprite target, Color color, double size)
            : base(Alliance.Bad, color, size)
        {
            this.Target = target;
        }

        protected override void DoHitTest()
        {
            if (this.Target.Interaction != SpriteInteractionState.Ignore &&
                IntersectsWith(this.Target))
            {
                // Unlike Bullet, the bullet registers first, removing itself if the target is not
                // Bad, before the target hears of the hit.
                RegisterCollision(this.Target);
                this.Target.RegisterCollision(this);
            }
        }
    }
}
