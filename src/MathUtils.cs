/*
 * Static helpers for distances, degree–radian conversion and angles between points, plus one
 * Random shared by any caller. FindAngleToPosition measures degrees counter-clockwise from the
 * positive x-axis, with smaller y meaning up, the same convention Sprite.MoveSprite moves by.
 */
using System;
using System.Windows;

namespace SpaceGame
{
    public static class MathUtils
    {
        /// <summary>
        /// The tolerance used by the two-argument Sprite.MoveToDestination.
        /// </summary>
        public const double DefaultDestinationTolerance = 10;
        public static Random Random = new Random();

        public static double CalculateDistance(double x1, double y1, double x2, double y2)
        {
            return Math.Abs(Math.Sqrt(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2)));
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * (Math.PI / 180);
        }

        public static double RadiansToDegrees(double radians)
        {
            // Same as radians × 180 / π; for example, π/2 gives 90.
            return (radians * 360) / (2 * Math.PI);
        }

        public static Point FindPoint(double originX, double originY, double angle, double distance)
        {            
            var x = originX + (distance * Math.Cos(DegreesToRadians(angle)));
            var y = originY + (distance * Math.Sin(DegreesToRadians(angle)));

            return new Point(x, y);            
        }

        public static double FindAngleToPosition(double originX, double originY, double toX, double toY)
        {
            // Vertical over horizontal distance. Equal x values make it infinite, so Atan yields
            // 90°, and identical points make it 0/0, a NaN that the result carries.
            var tan = Math.Abs(originY - toY) / Math.Abs(originX - toX);

            // Picks the quadrant: from origin (0,0), target (10,−10) gives Atan(1) = 45°,
            // up-right, while (−10,10) gives 180 + 45 = 225°, down-left.
            if (toX > originX)
            {
                if (toY < originY)
                {
                    return MathUtils.RadiansToDegrees(Math.Atan(tan));
                }
                else
                {
                    return 360 - MathUtils.RadiansToDegrees(Math.Atan(tan));
                }
            }
            else
            {
                if (toY < originY)
                {
                    return 180 - MathUtils.RadiansToDegrees(Math.Atan(tan));
                }
                else
                {
                    return 180 + MathUtils.RadiansToDegrees(Math.Atan(tan));
                }
            }
        }
    }
}
