/*
 * Wraps a single content view so it can be zoomed with a pinch and moved with a pan.
 * UpdateGestures needs Content set: it removes all non-tap recognizers from the container and its
 * content, then, when enabled, attaches pinch to the container and pan to the content. Both
 * handlers share the stored offsets, which each gesture's Completed step refreshes from the
 * content's translation. Resize clears that stored state without touching the content, while
 * CenterAfterChange resets the content's transform without touching the stored state.
 */
using System;
using System.Linq;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using Xamarin.Forms;

namespace ValvoLor.Helpers
{
    public class ZoomGestureContainer : ContentView
    {
        string DbPath;
        const LogContext _context = LogContext.ZoomGestureContainer;

        double xOffset = 0;
        double yOffset = 0;
        double startX = 0, startY = 0;
        public PinchGestureRecognizer PinchGesture;
        public PanGestureRecognizer PanGesture;
        /// <summary>
        /// Zoom factor kept across pinches; startScale is the content's scale when the current
        /// pinch began.
        /// </summary>
        double currentScale = 1;
        double startScale = 1;

        public ZoomGestureContainer()
        {
            DbPath = new Services.DBPathService().GetDBPath();

            PinchGesture = new PinchGestureRecognizer();
            PinchGesture.PinchUpdated += OnPinchUpdated;

            PanGesture = new PanGestureRecognizer();
            PanGesture.PanUpdated += OnPanUpdated;

            ChildAdded += ChildAddedd;
        }

        private void ChildAddedd(object sender, ElementEventArgs e)
        {
            startX = this.Content.X;
            startY = this.Content.Y;
        }

        public void UpdateGestures(bool enabled)
        {
            try
            {
                var content = this.Content;

                // ToList snapshots the matches first, because removing from the live collection
                // while enumerating it would throw. Tap recognizers are kept so taps still work
                // when zoom is toggled.
                foreach (var gesture in this.GestureRecognizers.Where(x => x.GetType() != typeof(TapGestureRecognizer)).ToList())
                {
                    this.GestureRecognizers.Remove(gesture);
                }

                foreach (var gesture in content.GestureRecognizers.Where(x => x.GetType() != typeof(TapGestureRecognizer)).ToList())
                {
                    content.GestureRecognizers.Remove(gesture);
                }

                if (enabled)
                {
                    this.GestureRecognizers.Add(PinchGesture);
                    content.GestureRecognizers.Add(PanGesture);
                }
            }
            catch (Exception exc)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in UpdateGestures", exc);
            }
        }

        public void Resize()
        {
            currentScale = 1;
            startScale = 1;
            xOffset = 0;
            yOffset = 0;
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                // Anchoring at the top-left makes scaling grow right and down, which the
                // translation below offsets.
                startScale = Content.Scale;
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }

            if (e.Status == GestureStatus.Running)
            {
                // e.Scale is the change since the previous update, applied incrementally: with
                // startScale 2 and e.Scale 1.1 the scale rises by 0.2. It never drops below 1.
                currentScale += (e.Scale - 1) * startScale;
                currentScale = Math.Max(1, currentScale);

                // ScaleOrigin is relative to the container, from 0 to 1; these lines turn it into
                // a fraction of the scaled content, allowing for the content's position and stored
                // offset.
                var renderedX = Content.X + xOffset;
                var deltaX = renderedX / Width;
                var deltaWidth = Width / (Content.Width * startScale);
                var originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                var renderedY = Content.Y + yOffset;
                var deltaY = renderedY / Height;
                var deltaHeight = Height / (Content.Height * startScale);
                var originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                var targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                var targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);

                // With width 300 and scale 2, TranslationX stays between -300 and 0, so the scaled
                // content spans at least the unscaled area; at scale 1 it is pinned to 0.
                Content.TranslationX = targetX.Clamp(-Content.Width * (currentScale - 1), 0);
                Content.TranslationY = targetY.Clamp(-Content.Height * (currentScale - 1), 0);

                Content.Scale = currentScale;
            }

            if (e.Status == GestureStatus.Completed)
            {
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                // sender is the view the pan recognizer is on, the content after UpdateGestures;
                // TotalX and TotalY are added to its translation on each Running update, with no
                // clamping.
                case GestureStatus.Running:
                    (sender as View).TranslationX = (sender as View).TranslationX + e.TotalX;
                    (sender as View).TranslationY = (sender as View).TranslationY + e.TotalY;
                    break;
                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        public void CenterAfterChange()
        {
            Content.Scale = 1;
            Content.TranslationX = 0;
            Content.TranslationY = 0;
        }
    }

    public static class DoubleExtensions
    {
        /// <summary>
        /// Bounds self to min..max: 5 with 0..3 gives 3, and -1 gives 0; if min exceeds max, max is
        /// returned.
        /// </summary>
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
