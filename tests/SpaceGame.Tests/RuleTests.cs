/*
 * Checks the game's rules without starting the plug-in: the level list, the angle from one point
 * to another, the timed image frames and the image cache's fallback. The frame test sleeps real
 * time and relies on each sleep landing inside the expected quarter-second frame.
 */
namespace SpaceGame.Tests
{
    using System;
    using System.Threading;
    using System.Windows.Media;
    using SpaceGame.Levels;
    using SpaceGame.Sprites;
    using Xunit;

    /// <summary>
    /// The rules that the jobs rest on, where they need no running page.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void BuildLevelsGivesTheTwoStrikes()
        {
            // ConvertAll below shows that BuildLevels returns a List.
            var levels = new LevelFactory().BuildLevels();

            Assert.Equal(new[] { "First Strike", "Second Strike" }, levels.ConvertAll(l => l.Name));
            Assert.Equal(TimeSpan.FromSeconds(3), levels[0].WarpTime);
            Assert.Equal(TimeSpan.FromSeconds(2.5), levels[1].WarpTime);
            Assert.Equal(3, levels[0].Ships.Count);
            Assert.Equal(4, levels[1].Ships.Count);
        }

        // Screen y grows downwards, so "up and right" is 45 degrees.
        [Theory]
        [InlineData(10, -10, 45)]
        [InlineData(-10, -10, 135)]
        [InlineData(-10, 10, 225)]
        [InlineData(10, 10, 315)]
        public void FindAngleToPositionCoversTheFourQuadrants(double toX, double toY, double angle)
        {
            // Compared to six decimal places.
            Assert.Equal(angle, MathUtils.FindAngleToPosition(0, 0, toX, toY), 6);
        }

        [Fact]
        public void VisualProviderShowsAFixedFrameOrTheFrameByTimeAndEnds()
        {
            var first = ImageSourceCache.GetImageSource("JumpIn1");
            var second = ImageSourceCache.GetImageSource("JumpIn2");
            // A rate of 0 holds the first frame, however much time passes.
            var still = new VisualProvider(0, new ImageSource[] { first, second });
            Assert.Same(first, still.GetImageSource());
            Thread.Sleep(300);
            Assert.Same(first, still.GetImageSource());

            // 4 frames a second: frame 1 from 0.25 s, ended from 0.5 s.
            var animated = new VisualProvider(4, new ImageSource[] { first, second });
            var ended = 0;
            // Counts each StateHasEnded raised.
            animated.StateHasEnded += (sender, e) => ended++;
            Assert.Same(first, animated.GetImageSource());
            Thread.Sleep(300);
            // 0.3 s × 4 = 1.2, so frame 1.
            Assert.Same(second, animated.GetImageSource());
            Assert.Equal(0, ended);
            Thread.Sleep(300);
            // 0.6 s × 4 = 2.4, past the two frames: no image, and the end raised once.
            Assert.Null(animated.GetImageSource());
            Assert.Equal(1, ended);
        }

        [Fact]
        public void AnUnknownImageKeyFallsBackToError()
        {
            // An unknown key gives the very instance cached for "Error".
            Assert.Same(ImageSourceCache.GetImageSource("Error"), ImageSourceCache.GetImageSource("NoSuchShip"));
        }
    }
}
