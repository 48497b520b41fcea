/*
 * Runs the game: it builds a fresh GameState, a star field, the level list and the player ship,
 * then drives play from the per-frame rendering callback. Each frame raises NextFrame with the
 * seconds since the previous frame, then copies the ship's life and the GameState counts into the
 * gauge and text blocks. Mouse movement steers the ship, the left button fires, keys change boost
 * or spawn enemies, and a timer adds enemies. When the ship raises ShipRemoved the game-over
 * screen appears, and its buttons either start over through InitializeGame or stop the timer and
 * empty the canvas.
 */
namespace SpaceGame
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using SpaceGame.Levels;
    using SpaceGame.Sprites;

    public partial class MainPage : UserControl
    {

        #region Nested Types

        /// <summary>
        /// Handlers receive the elapsed seconds between two rendering callbacks, as computed in
        /// CompositionTarget_Rendering.
        /// </summary>
        public delegate void NextFrameDelegate(double secondsSinceLastFrame);

        #endregion Nested Types

        #region Fields

        private LevelInfo CurrentLevel;

        /// <summary>
        /// Started in MainPage_Loaded and stopped only by PlayAgainNoButton_MouseLeftButtonDown;
        /// each tick adds one enemy.
        /// </summary>
        private DispatcherTimer EnemyCreationTimer = new DispatcherTimer();
        private int LevelIndex;

        private List<LevelInfo> AllLevels;

        /// <summary>
        /// Time of the previous rendering callback; subtracting it from now gives the frame's
        /// elapsed seconds.
        /// </summary>
        private DateTime LastFrameTime;
        private Ship MainShip;

        /// <summary>
        /// The two brushes are kept as fields so the rendering handler can compare the gauge
        /// Foreground by reference and reassign it only when the colour band changes.
        /// </summary>
        private SolidColorBrush RedBrush = new SolidColorBrush(Colors.Red);
        private SolidColorBrush GreenBrush = new SolidColorBrush(Colors.Green);

        #endregion Fields

        #region Constructors

        public MainPage()
        {
            this.InitializeComponent();

            this.GameOverScreen.Visibility = Visibility.Collapsed;

            this.Loaded += new RoutedEventHandler(this.MainPage_Loaded);
        }

        #endregion Constructors

        #region Events

        // Fired every frame
        public event NextFrameDelegate NextFrame;

        #endregion Events

        #region Properties

        public GameState GameState { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called on load and again from the play-again button, so every piece of game state is
        /// rebuilt here.
        /// </summary>
        private void InitializeGame()
        {
            this.GameOverScreen.Visibility = Visibility.Collapsed;

            if (this.GameState != null)
            {
                // The old GameState is cleared before the reference is replaced.
                this.GameState.Clear();
            }

            this.GameState = new GameState();

            this.MainCanvas.Children.Clear();

            this.LastFrameTime = DateTime.Now;

            // Create 200 stars.
            SpriteFactory.BuildStars(200);

            // Build up all the levels in the form of Level Info objects.
            this.AllLevels = new LevelFactory().BuildLevels();

            // Set the level index to zero and make sure "current level"
            // is initialized to the first level.
            this.LevelIndex = 0;
            // BuildLevels must return at least one level, because indexing an empty list throws
            // here.
            this.CurrentLevel = this.AllLevels[this.LevelIndex];

            // BUild the main ship and keep track of the ship's
            // Removed event so the player knows when the game is over.
            this.MainShip = SpriteFactory.BuildMainShip();
            // Only this handler shows the game-over screen, so a game ends only through this
            // subscription.
            this.MainShip.ShipRemoved += new EventHandler<EventArgs>(this.MainShip_ShipRemoved);

            // Configure the shield/life gauge
            this.ShieldGauge.Maximum = Defaults.MainShipLife;
            this.ShieldGauge.Value = Defaults.MainShipLife;
        }

        private void MainShip_ShipRemoved(object sender, EventArgs e)
        {
            // Lets go of the removed ship; a new game subscribes to its new ship.
            this.MainShip.ShipRemoved -= new EventHandler<EventArgs>(this.MainShip_ShipRemoved);

            this.GameOverScreen.Visibility = Visibility.Visible;
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Initialization runs before any handler is attached, so the first rendering callback
            // already finds MainShip and GameState set.
            this.InitializeGame();

            CompositionTarget.Rendering += new EventHandler(this.CompositionTarget_Rendering);
            this.MainCanvas.MouseMove += new MouseEventHandler(this.MainCanvas_MouseMove);
            this.MainCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(MainCanvas_MouseLeftButtonDown);
            this.MainCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(MainCanvas_MouseLeftButtonUp);

            // Allows boosting by holding B
            this.KeyDown += new KeyEventHandler(MainPage_KeyDown);
            this.KeyUp += new KeyEventHandler(MainPage_KeyUp);

            // Start creating enemies
            this.EnemyCreationTimer.Interval = TimeSpan.FromSeconds(3);
            this.EnemyCreationTimer.Tick += new EventHandler(EnemyCreationTimer_Tick);
            this.EnemyCreationTimer.Start();
        }

        private void MainPage_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.B)
            {
                this.MainShip.Boost = 1.0;
            }
        }

        private void MainPage_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.B)
            {
                // Ship scales both fire rate and bullet speed by Boost, so 2.0 halves the gap
                // between shots: at 5 bullets per second it drops from 0.2 s to 0.1 s.
                this.MainShip.Boost = 2.0;
            }

            if (e.Key == Key.S)
            {
                // S refills the ship's life to its starting value.
                this.MainShip.Life = Defaults.MainShipLife;
            }

            if (e.Key == Key.X)
            {
                // X spawns 25 enemies at once, each at a random point inside the canvas.
                for (int i = 0; i < 25; ++i)
                {
                    SpriteFactory.CreateRandomEnemy(
                        MathUtils.Random.NextDouble() * this.MainCanvas.ActualWidth,
                        MathUtils.Random.NextDouble() * this.MainCanvas.ActualHeight, this.MainShip);
                }
            }
        }

        private void MainCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            SpriteFactory.CreateRandomEnemy(
                MathUtils.Random.NextDouble() * this.MainCanvas.ActualWidth,
                MathUtils.Random.NextDouble() * this.MainCanvas.ActualHeight,
                this.MainShip);

            // Marking the event handled stops it routing further.
            e.Handled = true;
        }

        private void MainCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.MainShip.IsFiring = false;
            this.MainCanvas.ReleaseMouseCapture();
        }

        private void MainCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.MainShip.IsFiring = true;
            // Capturing the mouse keeps MouseLeftButtonUp arriving even when the button is
            // released outside the canvas, so firing still stops.
            this.MainCanvas.CaptureMouse();
        }

        // Move the middle of the ship towards the cursor.
        private void MainCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(this.MainCanvas);
            double x = p.X;
            double y = p.Y;

            // The cursor is clamped to the canvas bounds: with a canvas 800 wide, x = -10 becomes
            // 0 and x = 850 becomes 800.
            if (x < 0)
            {
                x = 0;
            }

            if (y < 0)
            {
                y = 0;
            }

            if (x > this.MainCanvas.ActualWidth)
            {
                x = this.MainCanvas.ActualWidth;
            }

            if (y > this.MainCanvas.ActualHeight)
            {
                y = this.MainCanvas.ActualHeight;
            }

            // Subtracting half the ship's size turns the cursor point into a top-left destination;
            // a 40-wide ship with the cursor at x = 0 gets x = -20.
            MainShip.MoveToDestination(x - this.MainShip.Width / 2, y - this.MainShip.Height / 2);
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (this.NextFrame != null)
            {
                // Raised before LastFrameTime is updated, so the argument spans the whole
                // interval; a previous frame at 10.000 s and now at 10.016 s gives 0.016.
                this.NextFrame((DateTime.Now - this.LastFrameTime).TotalSeconds);
            }

            this.LastFrameTime = DateTime.Now;

            this.ShieldGauge.Value = this.MainShip.Life;

            // Life below 20 shows red and 20 or more shows green, so 19.5 turns the gauge red and
            // 20 turns it back.
            if (this.MainShip.Life < 20 && this.ShieldGauge.Foreground != this.RedBrush)
                this.ShieldGauge.Foreground = this.RedBrush;
            if (this.MainShip.Life >= 20 && this.ShieldGauge.Foreground != this.GreenBrush)
            {
                this.ShieldGauge.Foreground = this.GreenBrush;
            }

            // The labels show how many bullets and ships the GameState currently tracks, plus its
            // kill count.
            this.WeaponsTextBlock.Text = "Bullets: " + this.GameState.Weapons.Count;
            this.ShipsTextBlock.Text = "Ships: " + this.GameState.Ships.Count;
            this.KillsTextBlock.Text = "Kills: " +GameState.Kills;
        }

        private void EnemyCreationTimer_Tick(object sender, EventArgs e)
        {
            SpriteFactory.CreateRandomEnemy(
                MathUtils.Random.NextDouble() * this.MainCanvas.ActualWidth,
                MathUtils.Random.NextDouble() * this.MainCanvas.ActualHeight,
                this.MainShip);
        }

        private void PlayAgainYesButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.InitializeGame();
        }

        private void PlayAgainNoButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Declining stops spawning and empties the canvas, while the rendering handler keeps
            // running.
            this.EnemyCreationTimer.Stop();
            this.MainCanvas.Children.Clear();
            this.GameOverScreen.Visibility = Visibility.Collapsed;
        }

        private void FullScreenButton_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips between full-screen and embedded display.
            App.Current.Host.Content.IsFullScreen = !App.Current.Host.Content.IsFullScreen;
        }

        #endregion Methods
    }
}
