/*
 * Wraps a given LayoutInflater for MvvmCross binding code that asks for an
 * IMvxLayoutInflaterHolder; the getter returns the constructor's instance unchanged.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Renvevik.App.Droid
{
    public class CustomMvxLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        LayoutInflater _LayoutInflater;

        public LayoutInflater LayoutInflater
        {
            get { return _LayoutInflater; }
        }

        public CustomMvxLayoutInflaterHolder(LayoutInflater layoutInflater)
        {
            _LayoutInflater = layoutInflater;
        }
    }

}
