/*
 * Background stars: each takes a random position, speed and diameter, with brightness tied to
 * speed, and drifts down, left or outward from the canvas centre according to its StarMovement.
 * After each frame's base movement, stars that left the canvas are wrapped or re-placed, and a
 * canvas resize rescales positions proportionally. All stars share one MainPage reference captured
 * when the class is first used.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.Windows.Threading;
using System.IO.IsolatedStorage;

namespace SpaceGame.Sprites
{
    public class Star : Sprite
    {
        /// <summary>
        /// Read once for the type, so the root visual must already be a MainPage when Star is first
        /// touched.
        /// </summary>
        private static MainPage mainPage = Application.Current.RootVisual as MainPage;
        private StarMovement Movement;
        private static Random StarRandom = new Random();

        private static SolidColorBrush[] Brushes;
        static Star()
        {
            Brushes = new SolidColorBrush[20];
            for (int i = 0; i < 20; i++)
            {                
                var brightness = (byte)(55 + (i * 10));
                Brushes[i] = new SolidColorBrush(new Color() { A = 255, R = brightness, G = brightness, B = brightness });
            }
        }

        public Star(StarMovement movement)
            : base(new Ellipse())
        {
            this.Movement = movement;
            // Movement is set first because PlaceStarRandomly checks it for ThreeDee.
            this.PlaceStarRandomly(mainPage.MainCanvas.ActualWidth, mainPage.MainCanvas.ActualHeight);
            var speed = StarRandom.Next(0, 20);
            // speed is 0 to 19 and serves as both velocity and brush index, so faster stars are
            // brighter: speed 3 gives 35 px/s and brightness 85.
            this.VelocityInPixelsPerSecond = (speed * 10) + 5;

            switch (this.Movement)
            {
                case StarMovement.TopToBottom:
                    // MoveSprite subtracts d·sin(270°), which adds d to Y, so these stars fall
                    // down the canvas.
                    this.Angle = 270;
                    break;

                case StarMovement.RightToLeft:
                    this.Angle = 180;
                    break;

                case StarMovement.ThreeDee:
                    // On a canvas not yet sized this returns early, and Angle stays 0 until the
                    // star is re-placed on a sized canvas.
                    this.CalculateAngleBasedOnCenter();
                    break;
            }

            Ellipse ellipse = this.Visual as Ellipse;
            var diameter = (StarRandom.NextDouble() * 3) + 1;
            ellipse.Width = diameter;
            ellipse.Height = diameter;            
            ellipse.Fill = Brushes[speed];

            mainPage.MainCanvas.SizeChanged += this.MainCanvas_SizeChanged;
        }

        void MainCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.PreviousSize.Width > 0 && e.PreviousSize.Height > 0)
            { 
                // Keeps relative position, e.g. X 200 on an 800-wide canvas (25%) becomes 250 at
                // width 1000. A zero previous size, as at first layout, re-places the star
                // instead.
                var percentX = this.X / e.PreviousSize.Width;
                var percentY = this.Y / e.PreviousSize.Height;

                this.X = e.NewSize.Width * percentX;
                this.Y = e.NewSize.Height * percentY;
            }
            else
                this.PlaceStarRandomly(e.NewSize.Width, e.NewSize.Height);            
        }

        private void PlaceStarRandomly(double width, double height)
        {
            this.X = StarRandom.NextDouble() * width;
            this.Y = StarRandom.NextDouble() * height;

            if (this.Movement == StarMovement.ThreeDee && width > 0 && height > 0)
                this.CalculateAngleBasedOnCenter();            
        }

        /// <summary>
        /// Points the star away from the canvas centre so ThreeDee stars fly outwards. This is the
        /// inverse of the FindAngleToPosition quadrant logic, using the centre as origin.
        /// </summary>
        private void CalculateAngleBasedOnCenter()
        {
            if (mainPage.MainCanvas.ActualWidth == 0 || mainPage.MainCanvas.ActualHeight == 0)
                return;

            var toX = (mainPage.MainCanvas.ActualWidth / 2);
            var toY = (mainPage.MainCanvas.ActualHeight / 2);

            // Angle points from the centre to the star: on an 800×600 canvas the centre is
            // (400,300), and a star at (500,200) gives opp 100, adj 100, so 45°. A star on the
            // centre column gets 90 or 270 from an infinite ratio, and one at the exact centre
            // gets NaN.
            var opp = Math.Abs(toY - Y);
            var adj = Math.Abs(toX - X);

            if (this.X > toX)
            {
                if (Y < toY)
                {
                    this.Angle = MathUtils.RadiansToDegrees(Math.Atan(opp / adj));
                }
                else
                {
                    this.Angle = 360 - MathUtils.RadiansToDegrees(Math.Atan(opp / adj));
                }
            }
            else
            {
                if (Y < toY)
                {
                    this.Angle = 180 - MathUtils.RadiansToDegrees(Math.Atan(opp / adj));
                }
                else
                {
                    this.Angle = 180 + MathUtils.RadiansToDegrees(Math.Atan(opp / adj));
                }
            }   
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);

            // A left-moving star that comes within its own width of the left edge reappears one
            // width past the right edge; TopToBottom stars restart at Y 0.
            if (this.Movement == StarMovement.RightToLeft && mainPage.MainCanvas.ActualWidth > 0 && this.X < 0 + this.Width)
            {
                this.X = mainPage.MainCanvas.ActualWidth + this.Width;
            }

            if (this.Movement == StarMovement.TopToBottom && mainPage.MainCanvas.ActualHeight > 0 && this.Y > mainPage.MainCanvas.ActualHeight)
            {
                this.Y = 0;
            }

            if (this.Movement == StarMovement.ThreeDee && 
                mainPage.MainCanvas.ActualHeight > 0 &&
                mainPage.MainCanvas.ActualWidth > 0)
            {
                // Outward stars more than 10 px beyond any edge are re-placed anywhere on the
                // canvas with a fresh outward angle, keeping their speed and size.
                if (this.X < -10 ||
                    this.X > mainPage.MainCanvas.ActualWidth + 10 ||
                    this.Y < -10 ||
                    this.Y > mainPage.MainCanvas.ActualHeight + 10)
                {
                    this.PlaceStarRandomly(mainPage.MainCanvas.ActualWidth, mainPage.MainCanvas.ActualHeight);
                }
            }
        }
    }
}
