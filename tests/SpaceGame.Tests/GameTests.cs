/*
 * Drives one running game through the plug-in's clicks, pointer moves, keys and frames, and checks
 * the page's game state, canvas children and text blocks after each step. One static PlugIn is
 * started on first use and shared by all tests. DeclarationOrderer sorts them by metadata token,
 * so they run in written order. Tests that need a fresh game call NewGame first: it loses the ship
 * and answers Play again "Yes". The opening test relies on nothing having run before it, and the
 * closing one answers "No", so both must keep their places.
 */
namespace SpaceGame.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using Silverlight;
    using SpaceGame.Sprites;
    using Xunit;
    using Xunit.Abstractions;
    using Xunit.Sdk;

    /// <summary>
    /// The jobs, through the plug-in as a user drives them: one started game for the process (App
    /// and Star's page are one per process), its tests run in the order they are written, and
    /// each but the first begins a new game.
    /// </summary>
    [TestCaseOrderer("SpaceGame.Tests.DeclarationOrderer", "SpaceGame.Tests")]
    public class GameTests
    {
        /// <summary>
        /// A static initializer, so the game starts once, the first time the class is used, and
        /// every test drives the same instance.
        /// </summary>
        private static readonly PlugIn Game = PlugIn.Start(() => new App());

        #region Helpers

        /// <summary>
        /// Each helper looks its element up again on every call, so after a new game it sees the
        /// page as it is now.
        /// </summary>
        private static MainPage Page { get { return (MainPage)Game.Application.RootVisual; } }

        private static Canvas MainCanvas { get { return (Canvas)Game.Find("MainCanvas"); } }

        private static ProgressBar ShieldGauge { get { return (ProgressBar)Game.Find("ShieldGauge"); } }

        /// <summary>
        /// The first ship with the good alliance. First throws InvalidOperationException when there
        /// is none, as between losing the ship and starting again.
        /// </summary>
        private static Ship Player { get { return (Ship)Page.GameState.Ships.First(s => s.Alliance == Alliance.Good); } }

        /// <summary>
        /// A fresh list on each call, so a count taken before a step is not changed by it.
        /// </summary>
        private static List<StrafingShip> Enemies() { return Page.GameState.Ships.OfType<StrafingShip>().ToList(); }

        private static List<Sprite> PlayerBullets() { return Page.GameState.Weapons.Where(w => w.Alliance == Alliance.Good).ToList(); }

        private static string Text(string name) { return ((TextBlock)Game.Find(name)).Text; }

        /// <summary>
        /// The path the image was given, as compared below, e.g. "Images/Ship1.png".
        /// </summary>
        private static string ImageFile(Image image) { return ((BitmapImage)image.Source).UriSource.OriginalString; }

        // As a user starts a new game: the ship lost, then Play again "Yes".
        private static void NewGame()
        {
            // Play again is only offered on the game-over screen, which LoseTheShip waits for.
            LoseTheShip();
            Game.Click(Game.Find("PlayAgainYesButton"));
            // One frame so the new game's sprites and text are drawn before the caller checks
            // them.
            Game.Frame();
        }

        private static void LoseTheShip()
        {
            // With one point of life, a single enemy bullet is enough to end the ship.
            Player.Life = 1;
            // The bullet is not kept here. The tests show a new bullet already among the game's
            // weapons, and at the ship's centre it hits on the next frame.
            BulletAt(Player, Alliance.Bad);
            // Allows up to one second for the game-over screen; RunUntil fails the test if it has
            // not shown by then.
            RunUntil(() => Game.Find("GameOverScreen").Visibility == Visibility.Visible, 1);
        }

        // Frames until the condition holds, for at most that many seconds.
        private static void RunUntil(Func<bool> condition, double seconds, Action eachFrame = null)
        {
            // The deadline is wall-clock time, so slow frames cannot stretch the wait. The
            // condition is tested first, so a condition that already holds runs no frames.
            for (var end = DateTime.Now.AddSeconds(seconds); !condition() && DateTime.Now < end;)
            {
                // Short steps let eachFrame sample often, as the top-speed check needs.
                Game.Run(0.01);
                eachFrame?.Invoke();
            }

            // Tested again after the loop, so a timeout fails here rather than in a later, less
            // clear assertion.
            Assert.True(condition());
        }

        private static Bullet BulletAt(Sprite ship, Alliance alliance)
        {
            // Good gives a plain green Bullet. Any other alliance gives a red StrafingBullet made
            // with Player, whichever ship is passed in.
            Bullet bullet = alliance == Alliance.Good ? new Bullet(alliance, Colors.Green, 4) : new StrafingBullet(Player, Colors.Red, 4);
            // Centred on the ship: for the 48-px player at X 100, the bullet's X is 100 + 24 =
            // 124.
            bullet.X = ship.X + ship.Width / 2;
            bullet.Y = ship.Y + ship.Height / 2;
            return bullet;
        }

        /// <summary>
        /// Lets a test call MoveSprite with a chosen time, stepping motion without a page frame.
        /// </summary>
        private class TestSprite : Sprite
        {
            public TestSprite() : base(new Ellipse()) { }

            public void Move(double seconds) { this.MoveSprite(seconds); }
        }

        #endregion Helpers

        [Fact]
        public void StartShowsStarsTheShipAndAFullShield()
        {
            // Before any frame: 200 stars as ellipses, and one image for the player's ship.
            Assert.Equal(200, MainCanvas.Children.OfType<Ellipse>().Count());
            Assert.Single(MainCanvas.Children.OfType<Image>());
            Assert.Single(Page.GameState.Ships);
            Assert.Equal(100, ShieldGauge.Value);
            Assert.Equal(100, ShieldGauge.Maximum);

            // The first frame sets the ship's image and the counters' text.
            Game.Frame();
            Assert.Equal("Images/Ship1.png", ImageFile(MainCanvas.Children.OfType<Image>().Single()));
            // The 48-px width is where the 24-px offsets in later tests come from.
            Assert.Equal(48, Player.Width);
            Assert.Equal("Ships: 1", Text("ShipsTextBlock"));
            Assert.Equal("Bullets: 0", Text("WeaponsTextBlock"));
            Assert.Equal("Kills: 0", Text("KillsTextBlock"));
            Assert.Equal(Visibility.Collapsed, Game.Find("GameOverScreen").Visibility);
        }

        [Fact]
        public void MoveSpriteTurnsTheShortWayAndKeepsToMaxVelocity()
        {
            // 450 degrees a second over a 0.01 s step turns 4.5 degrees.
            var sprite = new TestSprite { RotationalVelocityDegreesPerSecond = 450, X = 100, Y = 100 };
            try
            {
                // Heading 350, the pointer at about 5.7 degrees: 4.5 degrees on, up through 360.
                sprite.Angle = 350;
                sprite.MoveToDestination(200, 90);
                // 350 + 4.5 = 354.5; turning the long way would have given 345.5.
                sprite.Move(0.01);
                Assert.Equal(354.5, sprite.Angle, 6);

                // Heading 2, the pointer at about 354.3 degrees: back down through 0.
                sprite.Angle = 2;
                sprite.MoveToDestination(200, 110);
                // 2 − 4.5 = −2.5, which wraps to 357.5.
                sprite.Move(0.01);
                Assert.Equal(357.5, sprite.Angle, 6);

                // 1000 px/s² for one second would pass 400, so a result of exactly 400 shows the
                // cap.
                sprite.MaxVelocity = 400;
                sprite.AccelerationInPixelsPerSecondPerSecond = 1000;
                sprite.Move(1);
                Assert.Equal(400, sprite.VelocityInPixelsPerSecond);
            }
            finally
            {
                // Removed even when an assertion fails, since later tests count the game's
                // sprites.
                sprite.Remove();
            }
        }

        [Fact]
        public void ThePointerSteersTheShipAndIsClampedToTheCanvas()
        {
            NewGame();
            var ship = Player;
            // The destination is the pointer less half the ship, so the ship's centre arrives at
            // the pointer: 700 − 24 = 676.
            Game.MouseMove(MainCanvas, 700, 500);
            Assert.Equal(700 - 24, ship.DestinationX);

            double topSpeed = 0;
            // Records the highest speed over the steps until the ship stops steering, for up to 6
            // s.
            RunUntil(() => !ship.ShouldMoveToDestination, 6, () => topSpeed = Math.Max(topSpeed, ship.VelocityInPixelsPerSecond));
            Assert.Equal(400, topSpeed);
            // On arrival the ship's centre is within 10 px of the pointer.
            Assert.InRange(MathUtils.CalculateDistance(ship.X + 24, ship.Y + 24, 700, 500), 0, 10);

            // A pointer off the canvas is clamped: x −50 becomes 0, giving −24; y 900 becomes 600,
            // giving 576.
            Game.MouseMove(MainCanvas, -50, 900);
            Assert.Equal(-24, ship.DestinationX);
            Assert.Equal(600 - 24, ship.DestinationY);
        }

        [Fact]
        public void TheLeftButtonFiresUntilReleasedAndBulletsLastThreeSeconds()
        {
            NewGame();
            Game.MouseLeftButtonDown(MainCanvas, 10, 10);
            Game.Run(1);
            // 7 to 9 bullets in one second leaves room for frame timing.
            Assert.InRange(PlayerBullets().Count, 7, 9);
            Assert.All(PlayerBullets(), b => Assert.Equal(700, b.VelocityInPixelsPerSecond));
            // Besides the 200 stars, each weapon adds one ellipse to the canvas.
            Assert.Equal(200 + Page.GameState.Weapons.Count, MainCanvas.Children.OfType<Ellipse>().Count());
            Assert.Equal("Bullets: " + Page.GameState.Weapons.Count, Text("WeaponsTextBlock"));

            // Released off the canvas: the capture brings the release to it.
            Game.MouseLeftButtonUp(Game.Find("KillsTextBlock"), 900, 900);
            // The count at release; no bullet may be added in the next half second.
            var fired = PlayerBullets().Count;
            Game.Run(0.5);
            Assert.Equal(fired, PlayerBullets().Count);
            // 3.1 s after release is past the three-second life of the last bullet fired.
            Game.Run(2.6);
            Assert.Empty(PlayerBullets());
        }

        [Fact]
        public void HoldingBDoublesTheFireRateAndBulletSpeed()
        {
            NewGame();
            // B is held before the button goes down.
            Game.KeyDown(Key.B);
            Game.MouseLeftButtonDown(MainCanvas, 10, 10);
            Game.Run(1);
            Game.MouseLeftButtonUp(MainCanvas, 10, 10);
            // About twice the 7 to 9 of plain fire.
            Assert.InRange(PlayerBullets().Count, 14, 17);
            // 1400 = 2 × 700.
            Assert.All(PlayerBullets(), b => Assert.Equal(1400, b.VelocityInPixelsPerSecond));

            Game.KeyUp(Key.B);
            Game.MouseLeftButtonDown(MainCanvas, 10, 10);
            Game.Run(0.2);
            Game.MouseLeftButtonUp(MainCanvas, 10, 10);
            // With B released, the newest bullet is back at 700 px/s.
            Assert.Equal(700, PlayerBullets().Last().VelocityInPixelsPerSecond);
        }

        [Fact]
        public void KeySRefillsTheShield()
        {
            NewGame();
            // One frame after S, life goes from 30 back to 100.
            Player.Life = 30;
            Game.KeyDown(Key.S);
            Game.Frame();
            Assert.Equal(100, ShieldGauge.Value);
        }

        [Fact]
        public void TheShieldGaugeShowsLifeRedBelowTwenty()
        {
            NewGame();
            // 19 is below twenty, so red.
            Player.Life = 19;
            Game.Frame();
            Assert.Equal(19, ShieldGauge.Value);
            Assert.Equal(Colors.Red, ((SolidColorBrush)ShieldGauge.Foreground).Color);

            // 20 is the boundary and no longer below twenty, so green.
            Player.Life = 20;
            Game.Frame();
            Assert.Equal(Colors.Green, ((SolidColorBrush)ShieldGauge.Foreground).Color);
        }

        [Fact]
        public void EnemiesComeWithTheTimerTheRightButtonAndKeyX()
        {
            NewGame();
            // 3.2 s of play is long enough for the enemy timer to add one or two enemies.
            Game.Run(3.2);
            Assert.InRange(Enemies().Count, 1, 2);
            var before = Enemies().Count;

            var reachedRoot = false;
            // A handler on LayoutRoot shows whether the right-button press travels past the
            // canvas.
            MouseButtonEventHandler onRoot = (sender, e) => reachedRoot = true;
            Game.Find("LayoutRoot").MouseRightButtonDown += onRoot;
            // The right click adds exactly one enemy; the false below shows the press stopped at
            // the canvas.
            Game.MouseRightButtonDown(MainCanvas, 100, 100);
            // Removed at once, so later presses cannot set the flag.
            Game.Find("LayoutRoot").MouseRightButtonDown -= onRoot;
            Assert.Equal(before + 1, Enemies().Count);
            Assert.False(reachedRoot);

            // X adds 25 enemies in one go, every one inside the 800 by 600 canvas.
            Game.KeyDown(Key.X);
            Assert.Equal(before + 26, Enemies().Count);
            // Skip(before) checks only the enemies just added.
            Assert.All(Enemies().Skip(before), e => Assert.True(e.X >= 0 && e.X <= 800 && e.Y >= 0 && e.Y <= 600));
        }

        [Fact]
        public void StarsFlyOutwardAtTheirOwnSpeedAndComeBackPastAnEdge()
        {
            NewGame();
            var stars = MainCanvas.Children.OfType<Ellipse>().ToList();
            var before = stars.Select(s => new Point(Canvas.GetLeft(s), Canvas.GetTop(s))).ToList();
            // The sleep gives the frame at least 0.1 s, large enough for steps to be measured.
            Thread.Sleep(100);
            Game.Frame();

            // One frame's time for all: each star's step over its speed (its brightness less 50).
            var ratios = new List<double>();
            for (int i = 0; i < stars.Count; i++)
            {
                var from = before[i];
                // Stars within 30 px of an edge are skipped, since they could wrap within this
                // frame.
                if (from.X < 30 || from.X > 770 || from.Y < 30 || from.Y > 570)
                {
                    continue;
                }

                double dx = Canvas.GetLeft(stars[i]) - from.X, dy = Canvas.GetTop(stars[i]) - from.Y;
                // A positive dot product with the offset from the centre (400, 300) means the star
                // moved away from the centre.
                Assert.True(dx * (from.X - 400) + dy * (from.Y - 300) > 0);
                // With red 150, a speed of 100 and a 12-px step give a ratio of 0.12.
                ratios.Add(Math.Sqrt(dx * dx + dy * dy) / (((SolidColorBrush)stars[i].Fill).Color.R - 50));
            }

            // Equal ratios for every star show that one elapsed time drove them all.
            Assert.InRange(ratios.Max() - ratios.Min(), 0, 1e-9);
            // Loose bounds on that shared time factor, allowing for the 0.1 s sleep and a slow
            // frame.
            Assert.InRange(ratios[0], 0.09, 0.5);

            // At −5 the star is still moving outward, ending between −8 and −2.
            Canvas.SetLeft(stars[0], -5);
            Game.Frame();
            Assert.InRange(Canvas.GetLeft(stars[0]), -8, -2);
            // At −15 it is past the edge and is put back inside the canvas.
            Canvas.SetLeft(stars[0], -15);
            Game.Frame();
            Assert.InRange(Canvas.GetLeft(stars[0]), 0, 800);
        }

        [Fact]
        public void FullScreenResizesTheCanvasAndStarsKeepTheirPlace()
        {
            NewGame();
            var star = MainCanvas.Children.OfType<Ellipse>().First();
            // The star's place as a fraction of the 800-px width, e.g. 0.25 for 200.
            var fraction = Canvas.GetLeft(star) / 800;

            Game.Click(Game.Find("FullScreenButton"));
            Assert.True(Game.Application.Host.Content.IsFullScreen);
            // Full screen gives 1280 by 1024 here.
            Assert.Equal(1280, MainCanvas.ActualWidth);
            Assert.Equal(1024, MainCanvas.ActualHeight);
            // The star keeps the same fraction: 0.25 of 1280 is 320.
            Assert.Equal(fraction * 1280, Canvas.GetLeft(star), 6);

            Game.Click(Game.Find("FullScreenButton"));
            Assert.False(Game.Application.Host.Content.IsFullScreen);
            Assert.Equal(800, MainCanvas.ActualWidth);
            Assert.Equal(fraction * 800, Canvas.GetLeft(star), 6);
        }

        [Fact]
        public void AnEnemyWarpsInStandingStillThenShowsItsShip()
        {
            NewGame();
            Game.MouseRightButtonDown(MainCanvas, 100, 100);
            // The enemy added last; its image is the canvas's last Image.
            var enemy = Enemies().Last();
            var image = MainCanvas.Children.OfType<Image>().Last();
            double x = enemy.X, y = enemy.Y;

            Game.Frame();
            Assert.Equal("Images/JumpIn1.png", ImageFile(image));
            // 0.3 s into the warp the enemy is still building, ignores hits and has not moved.
            Game.Run(0.3);
            Assert.Equal(SpriteDrawState.Building, enemy.DrawState);
            Assert.Equal(SpriteInteractionState.Ignore, enemy.Interaction);
            Assert.Equal(x, enemy.X);
            Assert.Equal(y, enemy.Y);

            // Once drawn as normal, it becomes active after one more frame.
            RunUntil(() => enemy.DrawState == SpriteDrawState.Normal, 1);
            Game.Frame();
            Assert.Equal(SpriteInteractionState.Active, enemy.Interaction);
            Assert.Matches("^Images/Ship[2-6].png$", ImageFile(image));
        }

        [Fact]
        public void AnEnemyAttacksFromAfarBreaksOffCloseByAndFiresAtMostFiveASecond()
        {
            NewGame();

            // The timer's enemy, the only one for the next 3 s, 260 px from the still player.
            RunUntil(() => Enemies().Any(), 3.5);
            var enemy = Enemies().Single();
            // Places the enemy on the top edge, away from the still player.
            enemy.X = 260;
            enemy.Y = 0;
            var shots = new HashSet<Sprite>();
            // Collected into a set across frames, so a bullet that lives several frames is counted
            // once.
            Action countShots = () => shots.UnionWith(Page.GameState.Weapons.OfType<StrafingBullet>());

            // No shots while the enemy warps in.
            RunUntil(() => enemy.Interaction == SpriteInteractionState.Active, 1, countShots);
            Assert.Empty(shots);
            var attackStart = DateTime.Now;
            Game.Frame();
            // Once active, it heads for the player's position.
            Assert.Equal(Player.X, enemy.DestinationX);
            Assert.Equal(Player.Y, enemy.DestinationY);

            // Closes to within 200 px.
            RunUntil(() => MathUtils.CalculateDistance(enemy.X, enemy.Y, Player.X, Player.Y) <= 200, 2, countShots);
            Game.Frame();
            // Breaking off means a new destination at least 350 px from the player.
            Assert.True(MathUtils.CalculateDistance(enemy.DestinationX, enemy.DestinationY, Player.X, Player.Y) >= 350);
            Assert.NotEmpty(shots);
            // At most five shots a second since the attack began, plus one for timing.
            Assert.True(shots.Count <= 5 * (DateTime.Now - attackStart).TotalSeconds + 1);

            // Back past the minimum distance it keeps retreating.
            RunUntil(() => MathUtils.CalculateDistance(enemy.X, enemy.Y, Player.X, Player.Y) > 300, 4);
            Game.Frame();
            Assert.True(MathUtils.CalculateDistance(enemy.DestinationX, enemy.DestinationY, Player.X, Player.Y) >= 350);
        }

        [Fact]
        public void BulletsCostTheOtherSideALifeAndPassThroughTheirOwn()
        {
            NewGame();
            // A bullet of the player's own side, at the player's centre, costs no life and stays
            // in play.
            var own = BulletAt(Player, Alliance.Good);
            Game.Frame();
            Assert.Equal(100, Player.Life);
            Assert.Contains(own, Page.GameState.Weapons);

            // A second enemy at the canvas centre (400, 300).
            SpriteFactory.CreateRandomEnemy(400, 300, Player);
            var enemy = Enemies().Single();
            RunUntil(() => enemy.Interaction == SpriteInteractionState.Active, 1);

            // An enemy's bullet hits only the player.
            var strafing = BulletAt(enemy, Alliance.Bad);
            Game.Frame();
            // From 2 life: the enemy's own side's bullet does nothing and stays in play.
            Assert.Equal(2, enemy.Life);
            Assert.Contains(strafing, Page.GameState.Weapons);

            // A good hit leaves 1 life and the bullet is spent.
            var hit = BulletAt(enemy, Alliance.Good);
            Game.Frame();
            Assert.Equal(1, enemy.Life);
            Assert.DoesNotContain(hit, Page.GameState.Weapons);

            // The next hit sets it exploding; one more while exploding brings life to 0.
            BulletAt(enemy, Alliance.Good);
            Game.Frame();
            Assert.Equal(SpriteDrawState.Exploding, enemy.DrawState);
            BulletAt(enemy, Alliance.Good);
            Game.Frame();
            Assert.Equal(0, enemy.Life);

            // The ship leaves the list once the explosion ends, and the kill is counted.
            RunUntil(() => !Page.GameState.Ships.Contains(enemy), 1);
            Game.Frame();
            Assert.Equal("Kills: 1", Text("KillsTextBlock"));
        }

        [Fact]
        public void LosingTheShipShowsGameOverAndYesStartsANewGame()
        {
            NewGame();
            // An enemy in play, so the new game has to clear it.
            Game.MouseRightButtonDown(MainCanvas, 100, 100);
            var lost = Player;
            LoseTheShip();
            Assert.DoesNotContain(lost, Page.GameState.Ships);

            Game.Click(Game.Find("PlayAgainYesButton"));
            Game.Frame();
            Assert.Equal(Visibility.Collapsed, Game.Find("GameOverScreen").Visibility);
            // Only the new ship remains, at full life.
            Assert.Equal(100, Assert.IsAssignableFrom<Ship>(Assert.Single(Page.GameState.Ships)).Life);
            Assert.Equal(200, MainCanvas.Children.OfType<Ellipse>().Count());
            Assert.Single(MainCanvas.Children.OfType<Image>());
            Assert.Equal(100, ShieldGauge.Value);
            Assert.Equal("Kills: 0", Text("KillsTextBlock"));
        }

        [Fact]
        public void AnErrorInAFrameIsReportedToThePageAndTheGameGoesOn()
        {
            NewGame();
            // The error report goes to standard error, so Console.Error is swapped for a writer.
            var errors = new StringWriter();
            var standardError = Console.Error;
            // A frame delegate that always throws.
            MainPage.NextFrameDelegate fail = seconds => throw new InvalidOperationException("boom");
            Console.SetError(errors);
            try
            {
                Page.NextFrame += fail;
                Game.Frame();
                Page.NextFrame -= fail;
                // A frame without the failing delegate.
                Game.Frame();
            }
            finally
            {
                // Removed again in case Frame threw before the first removal; removing a delegate
                // not in the list changes nothing.
                Page.NextFrame -= fail;
                Console.SetError(standardError);
            }

            // The report takes the form of a script throw carrying the exception's message.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application boom", errors.ToString());
            Player.Life = 50;
            Game.Frame();
            // Later frames still update the gauge.
            Assert.Equal(50, ShieldGauge.Value);
        }

        // Last: "No" stops the enemy timer for the rest of the process.
        [Fact]
        public void NoStopsTheEnemiesAndClearsTheCanvas()
        {
            NewGame();
            LoseTheShip();
            // "No" hides the screen and empties the canvas.
            Game.Click(Game.Find("PlayAgainNoButton"));
            Assert.Equal(Visibility.Collapsed, Game.Find("GameOverScreen").Visibility);
            Assert.Empty(MainCanvas.Children);
            var ships = Page.GameState.Ships.Count;
            // No ship is added over 3.2 s, so the enemy timer has stopped.
            Game.Run(3.2);
            Assert.Equal(ships, Page.GameState.Ships.Count);
        }
    }

    /// <summary>
    /// Runs a class's tests in the order they are written.
    /// </summary>
    public class DeclarationOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // The C# compiler emits methods in declaration order, so sorting by metadata token
            // gives the order they are written in.
            return testCases.OrderBy(t => t.TestMethod.Method.ToRuntimeMethod().MetadataToken);
        }
    }
}
