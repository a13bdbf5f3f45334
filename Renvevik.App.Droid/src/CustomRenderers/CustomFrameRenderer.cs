/*
 * Registered for every Frame, this renderer draws a rounded outline in the frame's BorderColor
 * over the normal frame rendering, with corners that follow the frame's CornerRadius.
 */
using Android.Content;
using Android.Graphics;
using Renvevik.App.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(Frame), typeof(CustomFrameRenderer))]

namespace Renvevik.App.Droid.CustomRenderers
{
    public class CustomFrameRenderer : FrameRenderer
    {
        public CustomFrameRenderer(Context context) : base(context)
        {
        }

        public override void Draw(global::Android.Graphics.Canvas canvas)
        {
            // The outline is drawn after the base content so it sits on top of the frame's
            // background.
            base.Draw(canvas);

            DrawOutline(canvas, canvas.Width, canvas.Height, Element.CornerRadius);
        }

        private void DrawOutline(Canvas canvas, int width, int height, float cornerRadius)
        {
            var paint = new Paint { AntiAlias = true };

            using (paint)
            using (var path = new Path())
            using (Path.Direction direction = Path.Direction.Cw)
            using (Paint.Style style = Paint.Style.Stroke)
            using (var rect = new RectF(0, 0, width, height))
            {
                // CornerRadius is in device-independent units, and ToPixels scales it by screen
                // density, so a radius of 5 on a density-2 screen gives 10 pixels.
                var radiusX = global::Android.App.Application.Context.ToPixels(cornerRadius);
                var radiusY = global::Android.App.Application.Context.ToPixels(cornerRadius);

                path.AddRoundRect(rect, radiusX, radiusY, direction);

                // The stroke is 2 raw pixels wide and is not scaled by density.
                paint.StrokeWidth = 2;
                paint.SetStyle(style);
                paint.Color = Element.BorderColor.ToAndroid();

                canvas.DrawPath(path, paint);
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
        }
    }
}
