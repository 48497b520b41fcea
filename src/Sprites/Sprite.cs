/*
 * Base for every on-screen object: it wraps a FrameworkElement on MainPage.MainCanvas, positioned
 * through Canvas.Left/Top and turned and scaled by a transform group. The constructor subscribes
 * PrepareForNextFrame to MainPage.NextFrame, so each frame moves the sprite along Angle (0 right,
 * 90 up) at its speed times Boost. MoveToDestination also makes each frame steer and accelerate
 * toward a point until within tolerance. Remove undoes the subscription and the canvas entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using System.IO.IsolatedStorage;

namespace SpaceGame.Sprites
{
    public class Sprite : DependencyObject
    {
        protected RotateTransform RotateTransform;
        protected ScaleTransform ScaleTransform;

        private double AnglePrivate;
        private double VelocityPrivate;
        private bool RotateVisualPrivate;

        public Alliance Alliance { get; set; }

        public SpriteDrawState DrawState { get; protected set; }
        public SpriteInteractionState Interaction { get; protected set; }

        public double X { get { return Canvas.GetLeft(Visual); } set { Canvas.SetLeft(Visual, value); } }
        public double Y { get { return Canvas.GetTop(Visual); } set { Canvas.SetTop(Visual, value); } }
        /// <summary>
        /// ActualWidth and ActualHeight stay 0 until layout has measured the element, so until then
        /// a new sprite has zero size for IntersectsWith.
        /// </summary>
        public double Width { get { return Visual.ActualWidth * ScaleTransform.ScaleX; } }
        public double Height { get { return Visual.ActualHeight * ScaleTransform.ScaleY; } }

        public double Angle { 
          get { return AnglePrivate; }
          set { 
            AnglePrivate = value;

            if(RotateVisual)
            {
              // Angle counts counter-clockwise but RotateTransform turns clockwise, hence 360 −
              // value; e.g. Angle 90 sets 270. The pivot is recomputed from the current size on
              // each set.
              RotateTransform.Angle = 360 - value;
              RotateTransform.CenterX = Visual.ActualWidth / 2;
              RotateTransform.CenterY = Visual.ActualHeight / 2;  
            }            
          }
        }

        public double VelocityInPixelsPerSecond {
          get { return VelocityPrivate; }
          set
          {
            // Only the upper bound is enforced, and only on assignment: with MaxVelocity 400,
            // setting 450 stores 400, while lowering MaxVelocity later leaves the stored speed
            // alone.
            VelocityPrivate = Math.Min(value, MaxVelocity);
          }
        }

        public double MaxVelocity { get; set; }
        public double CurrentVelocity { get; set; }

        public double AccelerationInPixelsPerSecondPerSecond { get; set; }
        public double RotationalVelocityDegreesPerSecond { get; set; }
        public bool RotateVisual { get { return RotateVisualPrivate; } set { RotateVisualPrivate = value; if (value) Angle = AnglePrivate; else RotateTransform.Angle = 0; } }
        public bool ShouldMoveToDestination { get; set; }
        public double DestinationX { get; set; }
        public double DestinationY { get; set; }
        public double DestinationArrivalTolerance { get; set; }

        public double Boost { get; set; }

        protected FrameworkElement Visual {get; set; }
        protected GameState GameState { get; set; }

        public Sprite(FrameworkElement visual)
        {
            this.Boost = 1;
            this.MaxVelocity = double.MaxValue;
            this.Visual = visual;
            RotateTransform = new RotateTransform();
            ScaleTransform = new ScaleTransform();
            TransformGroup group = new TransformGroup();
            group.Children.Add(RotateTransform);
            group.Children.Add(ScaleTransform);
            this.Visual.RenderTransform = group;

            // Must follow creation of the transforms, since the RotateVisual setter writes
            // RotateTransform.
            this.RotateVisual = true;

            // Requires the root visual to be a MainPage; otherwise mainPage is null and the next
            // line throws, so sprites can only be made after App startup.
            MainPage mainPage = Application.Current.RootVisual as MainPage;                        
            this.GameState = mainPage.GameState;
            // The NextFrame subscription drives all movement and keeps the sprite referenced by
            // the page until Remove unsubscribes it.
            mainPage.NextFrame += PrepareForNextFrame;
            mainPage.MainCanvas.Children.Add(this.Visual);
        }

        protected virtual bool IntersectsWith(Sprite otherSprite)
        {            
            // Axis-aligned box test that ignores rotation; touching edges count, e.g. one sprite
            // at X 0 with width 10 and another at X 10 overlap on x.
            return ((this.X <= otherSprite.X + otherSprite.Width) &&
                    (this.X + this.Width >= otherSprite.X) &&
                    (this.Y <= otherSprite.Y + otherSprite.Height) &&
                    (this.Y + this.Height >= otherSprite.Y));        
        }

        protected virtual void PrepareForNextFrame(double secondsSinceLastFrame)
        {            
            this.MoveSprite(secondsSinceLastFrame);
        }

        protected virtual void MoveSprite(double secondsSinceLastFrame)
        {
            if (this.ShouldMoveToDestination)
            {
                if (this.IsWithinDestinationTolerance())
                {
                    // On arrival, steering stops and speed drops to 0, so the move below covers no
                    // distance.
                    this.ShouldMoveToDestination = false;                    
                    this.VelocityInPixelsPerSecond = 0;
                }
                else
                {
                    var calculatedAngle = MathUtils.FindAngleToPosition(this.X, this.Y, this.DestinationX, this.DestinationY);

                    // Shifts the target by ±360 when that is closer, so the turn takes the short
                    // way: from Angle 350 to target 10 the gap is 340, but 370 is only 20 away, so
                    // the sprite turns up through 360 and wraps to 0.
                    var angleDifference = Math.Abs(calculatedAngle - this.Angle);
                    if (angleDifference > Math.Abs((calculatedAngle + 360) - this.Angle))
                        calculatedAngle += 360;

                    if (angleDifference > Math.Abs((calculatedAngle - 360) - this.Angle))
                        calculatedAngle -= 360;
                    

                    if (calculatedAngle < this.Angle)
                    {
                        //Calculate the angle (Rotation)
                        this.Angle = Math.Max(this.Angle - this.RotationalVelocityDegreesPerSecond * secondsSinceLastFrame * this.Boost, calculatedAngle);
                    }

                    if (calculatedAngle > this.Angle)
                    {
                        this.Angle = Math.Min(this.Angle + this.RotationalVelocityDegreesPerSecond * secondsSinceLastFrame * this.Boost, calculatedAngle);
                    }

                    if (this.Angle < 0) this.Angle += 360; 
                    if (this.Angle > 360) this.Angle -= 360;

                    // Speed keeps rising while steering, capped by MaxVelocity through the setter.
                    this.VelocityInPixelsPerSecond += this.AccelerationInPixelsPerSecondPerSecond * secondsSinceLastFrame;                    
                }
            }
            

            //Calculate Velocity!
            var intendedDistance = this.VelocityInPixelsPerSecond * secondsSinceLastFrame * this.Boost;
            var angleInRadians = MathUtils.DegreesToRadians(this.Angle);
                        
            this.X = this.X + (intendedDistance * Math.Cos(angleInRadians));
            // Y is subtracted because screen y grows downward, so 90° moves up: Angle 90, speed
            // 100, 0.5 s and Boost 1 barely change X and lower Y by 50.
            this.Y = this.Y - (intendedDistance * Math.Sin(angleInRadians));
        }

        public void MoveToDestination(double x, double y)
        {
            this.MoveToDestination(x, y, MathUtils.DefaultDestinationTolerance);
        }

        public void MoveToDestination(double x, double y, double tolerance)
        {
            this.DestinationX = x;
            this.DestinationY = y;
            this.ShouldMoveToDestination = true;
            this.DestinationArrivalTolerance = tolerance;
        }

        private bool IsWithinDestinationTolerance()
        {
            var distanceToDestination = Math.Abs(Math.Sqrt(Math.Pow(this.X - this.DestinationX, 2) + Math.Pow(this.Y - this.DestinationY, 2)));
            // Arrival is inclusive: with tolerance 10, a sprite 6 right and 8 below the
            // destination is 10 away and counts as arrived.
            return this.DestinationArrivalTolerance >= distanceToDestination;
        }

        public virtual void RegisterCollision(Sprite otherSprite)
        {            
        }

        /// <summary>
        /// Detaches the frame handler and the visual, but leaves GameState lists to overriding
        /// classes such as Bullet.
        /// </summary>
        public virtual void Remove()
        {
            MainPage mainPage = Application.Current.RootVisual as MainPage;                        
            mainPage.NextFrame -= PrepareForNextFrame;
            mainPage.MainCanvas.Children.Remove(this.Visual);
        }
    }
}
