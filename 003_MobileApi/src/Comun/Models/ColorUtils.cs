/*
 * Builds the gradient brushes used as backgrounds, with each factory creating a new brush per call
 * from fixed colors, offsets and relative start and end points. Every factory wraps construction
 * in a try block and returns null if anything throws, so callers must handle a null brush. The two
 * static colors are public mutable fields that no factory reads, because the brushes use their own
 * hex literals, so reassigning the fields changes nothing here.
 */
using Xamarin.Forms;

namespace MobileApi.Comun.Models
{
    public static class ColorUtils
    {
        public static Color NorleliaColor = Color.FromHex("#3F9CD9");
        public static Color NorleliaLightColor = Color.FromHex("#7AC4F5");

        public static LinearGradientBrush EnabledBackground()
        {
            LinearGradientBrush returnValue = null;

            try
            {
                returnValue = new LinearGradientBrush();
                returnValue.StartPoint = new Point(0, 0);
                // Points are relative to the element's bounds, so the gradient runs straight down
                // from the top edge to 90% of the height. With stops at 0.6 and 1, the blend spans
                // 0.6 × 0.9 = 54% to 90% of the height, and the last color pads below that.
                returnValue.EndPoint = new Point(0, 0.9);
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#7AC4F5"), 0.6f));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#3F9CD9"), 1));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static LinearGradientBrush EnabledBackgroundRotated()
        {
            LinearGradientBrush returnValue = null;

            try
            {
                returnValue = new LinearGradientBrush();
                returnValue.StartPoint = new Point(0, 0);
                // The gradient line covers only the top 20% of the height. Stops at 0.3 and 1 put
                // the blend between 0.3 × 0.2 = 6% and 20%, and the second color fills the
                // remaining 80%.
                returnValue.EndPoint = new Point(0, 0.2);
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#3F9CD9"), 0.3f));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#7AC4F5"), 1f));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static LinearGradientBrush DisabledBackground()
        {
            LinearGradientBrush returnValue = null;

            try
            {
                returnValue = new LinearGradientBrush();
                returnValue.StartPoint = new Point(0, 0);
                // Uses the same geometry as EnabledBackground, so the enabled and disabled states
                // differ only in color, not in shape.
                returnValue.EndPoint = new Point(0, 0.9);
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#BAC3C9"), 0.6f));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#859199"), 1));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static LinearGradientBrush StatesBackground()
        {
            LinearGradientBrush returnValue = null;

            try
            {
                returnValue = new LinearGradientBrush();
                returnValue.StartPoint = new Point(0, 0);
                returnValue.EndPoint = new Point(0, 1);
                // Stops are added with the larger offset first, and the gradient line runs the
                // full height from top to bottom.
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#a7a7a7"), (1f)));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#818181"), 0.1f));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static RadialGradientBrush PopUpBackground()
        {
            RadialGradientBrush returnValue = null;

            try
            {
                returnValue = new RadialGradientBrush();
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#516cbd"), (1f)));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#6482de"), 0.1f));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static LinearGradientBrush NoNfaxImiBackground()
        {
            LinearGradientBrush returnValue = null;

            try
            {
                // No points are set, so the brush keeps the Xamarin.Forms default diagonal line
                // from (0,0) to (1,1). Both stops share one color, which gives a flat fill.
                returnValue = new LinearGradientBrush();
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#d7dada"), (1f)));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#d7dada"), 0.1f));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static LinearGradientBrush MasterPageBackground()
        {
            LinearGradientBrush returnValue = null;

            try
            {
                returnValue = new LinearGradientBrush();
                // The line runs upward from the bottom edge. Both stops sit at 0.85, so there is
                // no blend span, and the color switches sharply 85% of the way from the bottom
                // toward the top.
                returnValue.EndPoint = new Point(0, 0);
                returnValue.StartPoint = new Point(0, 1);
                returnValue.GradientStops.Add(new GradientStop(Color.White, 0.85f));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#3F9CD9"), 0.85f));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static LinearGradientBrush MasterPageWhiteBackground()
        {
            LinearGradientBrush returnValue = null;

            try
            {
                returnValue = new LinearGradientBrush();
                returnValue.EndPoint = new Point(0, 0);
                returnValue.StartPoint = new Point(0, 1);
                // A single white stop gives a solid white fill whatever the direction.
                returnValue.GradientStops.Add(new GradientStop(Color.White, 1f));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static RadialGradientBrush EntryConcaveBackground()
        {
            RadialGradientBrush returnValue = null;

            try
            {
                returnValue = new RadialGradientBrush();
                // On Android the first stop sits at 0.3, so the blend starts at 30% of the radius.
                // On any other device type that GetDeviceType reports, it sits at 1.1, past the
                // second stop's offset of 1.
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#B3B6B7"), CommonRepository.GetDeviceType() == Enums.DeviceType.Android ? 0.3f : 1.1f));
                returnValue.GradientStops.Add(new GradientStop(Color.FromHex("#F4F6F7"), (1f)));
            }
            catch (System.Exception)
            {
                returnValue = null;
            }

            return returnValue;
        }
    }
}
