/*
 * Static entry point for warning, info and error dialogs. Each method asks one shared factory for
 * a dialog of the matching type and returns the result that dialog reports.
 */
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Dialog;
using HeroesVLobby.IoC;

namespace HeroesVLobby.Dialog
{
	public static class DialogManager
	{
		private static readonly INativeDialogFactory factory;

		/// <summary>
		/// Runs once, on first use of DialogManager, so the kernel must already be able to resolve
		/// INativeDialogFactory by then.
		/// </summary>
		static DialogManager()
		{
			factory = KernelHelper.Get<INativeDialogFactory>();
		}

		public static NativeDialogResult Warn(string title, string description, NativeDialogButtons buttons = NativeDialogButtons.Accept)
		{
			var dialog = factory.CreateDialog(NativeDialogType.Warn, title, description, buttons);
			return dialog.DialogResult();
		}

		public static NativeDialogResult Info(string title, string description, NativeDialogButtons buttons = NativeDialogButtons.Accept)
		{
			var dialog = factory.CreateDialog(NativeDialogType.Info, title, description, buttons);
			return dialog.DialogResult();
		}

		public static NativeDialogResult Error(string title, string description, NativeDialogButtons buttons = NativeDialogButtons.Accept)
		{
			var dialog = factory.CreateDialog(NativeDialogType.Error, title, description, buttons);
			return dialog.DialogResult();
		}

		public static NativeDialogResult Error(string description, NativeDialogButtons buttons = NativeDialogButtons.Accept)
		{
			// Works like the titled Error overload but uses a fixed title.
			var dialog = factory.CreateDialog(NativeDialogType.Error, "Произошла ошибка", description, buttons);
			return dialog.DialogResult();
		}
	}
}
