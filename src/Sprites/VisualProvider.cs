using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SpaceGame.Sprites
{
    /// <summary>
    /// Provides images for a sprite based on what frame it its in.
    /// </summary>
    public class VisualProvider
    {
        #region Events

        // There's no FramesEnded because situations requiring this type of notification
        // are probably also situations where FramesPerSecond should be set to zero,
        // in which case Frame will never be != 0.
        public event EventHandler<EventArgs> StateHasEnded;

        #endregion Events

        #region Constructors

        // Self-explanatory...
        public VisualProvider(double framesPerSecond, ImageSource[] images)
        {
            this.Images = new List<ImageSource>(images);
            this.FramesPerSecond = framesPerSecond;
        }

        #endregion Constructors

        #region Fields

        // So when the state ends, we know when it started so we can 
        // calculate the current frame of the image.
        private DateTime InitialImageFetchTime = DateTime.MinValue;

        // Holds the current frame.
        private int CurrentFrame;

        // Holds the images.
        private List<ImageSource> Images;

        // How to calculate the current frame.
        private double FramesPerSecond;

        #endregion Fields

        #region Methods

        public ImageSource GetImageSource()
        {
            // Fixed frame
            if (FramesPerSecond == 0)
            {
                // With zero frames per second, only the first image is ever shown.
                return Images[0];
            }
            else
            {
                // If this is the initial fetch, don't calculate anything.
                if (InitialImageFetchTime == DateTime.MinValue)
                {
                    // The clock starts at the first fetch, not at construction, so the animation
                    // starts when the sprite is first drawn.
                    InitialImageFetchTime = DateTime.Now;
                    CurrentFrame = 0;
                }
                else
                {
                    // Now we calculate the current frame based the frames per second
                    double seconds = (DateTime.Now - InitialImageFetchTime).TotalSeconds;

                    // Example: 0.5 s at 8 frames per second gives frame 4.
                    CurrentFrame = (int)Math.Floor(seconds * FramesPerSecond);

                    // If we're planning to draw beyond the last frame,
                    // fire the StateEnded event an return null,
                    // Letting the OS know to transition to a new state.
                    if (CurrentFrame > (Images.Count - 1))
                    {
                        // Fires on every fetch past the last frame, not just once; listeners must
                        // tolerate repeated calls.
                        this.OnStateHasEnded();
                        // Null tells the caller this state's images are used up.
                        return null;
                    }
                }

                return Images[CurrentFrame];
            }
        }

        // Event firing
        protected virtual void OnStateHasEnded()
        {
            if (StateHasEnded != null)
            {
                StateHasEnded(this, new EventArgs());
            }
        }

        #endregion Methods
    }
}
