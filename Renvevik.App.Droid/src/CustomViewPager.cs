/*
 * ViewPager whose swiping can be switched off. Swiping starts disabled, and SetPagingEnabled
 * toggles the flag that touch handling and the horizontal scroll check both read. While disabled,
 * the pager handles no touch events itself and asks its parent not to intercept them. While
 * enabled, it lets the parent intercept again and defers to ViewPager.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace Renvevik.App.Droid
{
    public class CustomViewPager : ViewPager
    {
        private bool SwipeEnabled = false;

        public CustomViewPager(Context context)
             : base(context)
        {
            this.SwipeEnabled = false;
        }

        public CustomViewPager(Context context, IAttributeSet attrs)
             : base(context, attrs)
        {
            this.SwipeEnabled = false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (this.SwipeEnabled)
            {
                this.Parent.RequestDisallowInterceptTouchEvent(false);
                return base.OnTouchEvent(e);
            }
            else
            {
                this.Parent.RequestDisallowInterceptTouchEvent(true);
                return false;
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (this.SwipeEnabled)
            {
                this.Parent.RequestDisallowInterceptTouchEvent(false); 
                return base.OnInterceptTouchEvent(ev);
            }
            else
            {
                this.Parent.RequestDisallowInterceptTouchEvent(true);
                return false;
            }
        }

        public override bool CanScrollHorizontally(int direction)
        {
            // Reporting no horizontal scroll while disabled tells enclosing views that ask that
            // the pager cannot move.
            return this.SwipeEnabled && base.CanScrollHorizontally(direction);
        }

        public void SetPagingEnabled(bool enabled)
        {
            this.SwipeEnabled = enabled;
        }
    }
}
