/*
 * Menu entries that either navigate to a view model or run a command. The generic subclass also
 * passes a typed argument when it navigates.
 */
using System.Windows.Input;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Models
{
	public class MenuItem
	{
		public string Text { get; set; }
		public System.Type ViewModelType { get; set; }
		public ICommand Command { get; set; }

		/// <summary>
		/// ViewModelType takes precedence when set. Otherwise Command runs synchronously with the
		/// bundle as its parameter and a completed task is returned, so Command must then be set.
		/// </summary>
		public virtual System.Threading.Tasks.Task Action(IMvxNavigationService navigationService, IMvxBundle bundle = null)
		{
			if (ViewModelType != null)
			{
				return navigationService.Navigate(ViewModelType, bundle);
			}
			else
			{
				this.Command.Execute(bundle);
				return System.Threading.Tasks.Task.CompletedTask;
			}
		}
	}

	// MenuItem that navigates to a view model and the MenuItem contains an argument
	public class MenuItem<T> : MenuItem
	{
		public T CommandArguments { get; set; }

		public MenuItem() { }

		/// <summary>
		/// Passes CommandArguments as the typed navigation parameter. Without a ViewModelType it
		/// falls back to the base command path, which passes only the bundle.
		/// </summary>
		public override System.Threading.Tasks.Task Action(IMvxNavigationService navigationService, IMvxBundle bundle = null)
		{
			if(ViewModelType != null)
			{
				return navigationService.Navigate<T>(ViewModelType, CommandArguments, bundle);
			}
			else
			{
				return base.Action(navigationService, bundle);
			}
		}
	}
}
