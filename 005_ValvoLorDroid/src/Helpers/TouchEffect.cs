using System.Linq;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PhotoCropping = ValvoLor.Helpers.Views.PhotoCropping;

[assembly: ResolutionGroupName("ValvoLor")]
[assembly: ExportEffect(typeof(ValvoLor.Droid.Helpers.TouchEffect), "TouchEffect")]
namespace ValvoLor.Droid.Helpers
{
    // Android's half of PhotoCropping.TouchEffect: the native view's touches, in Forms units, raised as TouchAction
    public class TouchEffect : PlatformEffect
    {
        private Android.Views.View view;
        private PhotoCropping.TouchEffect formsEffect;

        protected override void OnAttached()
        {
            view = Control ?? Container;
            formsEffect = Element.Effects.OfType<PhotoCropping.TouchEffect>().FirstOrDefault();
            if (view != null && formsEffect != null)
                view.Touch += OnTouch;
        }

        protected override void OnDetached()
        {
            if (view != null && formsEffect != null)
                view.Touch -= OnTouch;
        }

        private void OnTouch(object sender, Android.Views.View.TouchEventArgs args)
        {
            MotionEvent motionEvent = args.Event;
            PhotoCropping.TouchActionType type;
            switch (motionEvent.ActionMasked)
            {
                case MotionEventActions.Down:
                    type = PhotoCropping.TouchActionType.Pressed;
                    break;
                case MotionEventActions.Move:
                    type = PhotoCropping.TouchActionType.Moved;
                    break;
                case MotionEventActions.Up:
                    type = PhotoCropping.TouchActionType.Released;
                    break;
                case MotionEventActions.Cancel:
                    type = PhotoCropping.TouchActionType.Cancelled;
                    break;
                default:
                    return;
            }

            int pointerIndex = motionEvent.ActionIndex;
            Point location = new Point(view.Context.FromPixels(motionEvent.GetX(pointerIndex)), view.Context.FromPixels(motionEvent.GetY(pointerIndex)));
            formsEffect.OnTouchAction(Element, new PhotoCropping.TouchActionEventArgs(motionEvent.GetPointerId(pointerIndex), type, location,
                type == PhotoCropping.TouchActionType.Pressed || type == PhotoCropping.TouchActionType.Moved));
        }
    }
}
