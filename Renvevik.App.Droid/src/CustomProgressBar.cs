/*
 * ProgressBar subclass that exposes its progress drawable as a CustomDrawable property. The setter
 * ignores null, so an existing drawable is never cleared through it.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Renvevik.App.Droid 
{
	public class CustomProgressBar : ProgressBar
	{
		public CustomProgressBar(Context context) : base(context) { }
		public CustomProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Drawable CustomDrawable
		{
			get { return this.ProgressDrawable; }
			set
			{
				if (value != null)
				{
					this.ProgressDrawable = value;
				}
			}
		}
	}
}
