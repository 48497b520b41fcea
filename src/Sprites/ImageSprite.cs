/*
 * Draws a sprite as a stretched Image whose source, after each frame's movement, comes from the
 * VisualProvider registered for the current DrawState. VisualState pairs a draw state with its
 * provider for the constructor.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.Collections;

namespace SpaceGame.Sprites
{
    public class ImageSprite : Sprite
    {
        protected Dictionary<SpriteDrawState, VisualProvider> StateVisualProviders;

        private Image Image;

        public ImageSprite(IEnumerable<VisualState> visualStates)
            : base(new Image())
        {
            StateVisualProviders = new Dictionary<SpriteDrawState, VisualProvider>();
            // A repeated draw state makes Dictionary.Add throw ArgumentException.
            foreach (var state in visualStates)
                StateVisualProviders.Add(state.DrawState, state.Provider);

            this.Image = this.Visual as Image;
            this.Image.Stretch = Stretch.Fill;
        }

        protected override void PrepareForNextFrame(double secondsSinceLastFrame)
        {
            base.PrepareForNextFrame(secondsSinceLastFrame);
            // A DrawState with no provider throws KeyNotFoundException here on the next frame.
            Image.Source = StateVisualProviders[DrawState].GetImageSource();
        }
    }

    public class VisualState
    {
        public SpriteDrawState DrawState { get; set; }
        public VisualProvider Provider { get; set; }
    }
}
