using Apollo.User_Controls;
using System;
using System.Windows;
using System.Windows.Media;

namespace Apollo.Windows.Main
{
	/// <summary>
	/// Уведомления быстрого доступа
	/// </summary>
	public static class ToastNotifyManager
	{
		/// <summary>
		/// Read on every access, so each toast goes to whatever main window the app holds at that
		/// moment rather than one captured earlier.
		/// </summary>
		private static MainWindow MainWindow => App.GetMainWindow();

		#region DingNotify

		/// <summary>
		/// Сообщение о зявлении
		/// </summary>
		/// <param name="details">Описание</param>
		/// <param name="onClickAction">Действие при нажатии</param>
		/// <param name="onCloseAction">Дей-е при закрытии</param>
		/// <param name="closeAll">Закрытие всех аналогичных окон</param>
		public static ToastNotifyControl ShowToastDingNotify(object details, ToastNotifyAction onClickAction = null, ToastNotifyAction onCloseAction = null, bool closeAll = false) =>
				ShowToastNotify(Colors.Black, details, onClickAction, onCloseAction, closeAll, "\uF17A");
		#endregion

		#region Info Notifys

		/// <summary>
		/// Информационное сообщение
		/// </summary>
		/// <param name="details">Описание</param>
		/// <param name="onClickAction">Действие при нажатии</param>
		/// <param name="onCloseAction">Дей-е при закрытии</param>
		/// <param name="closeAll">Закрытие всех аналогичных окон</param>
		public static ToastNotifyControl ShowToastInformationNotify(object details, ToastNotifyAction onClickAction = null, ToastNotifyAction onCloseAction = null, bool closeAll = false) =>
				ShowToastNotify(Colors.DodgerBlue, details, onClickAction, onCloseAction, closeAll, "\uF120");

		/// <summary>
		/// Успешное действие
		/// </summary>
		/// <param name="details">Описание</param>
		/// <param name="onClickAction">Действие при нажатии</param>
		/// <param name="onCloseAction">Дей-е при закрытии</param>
		/// <param name="closeAll">Закрытие всех аналогичных окон</param>
		public static ToastNotifyControl ShowToastSuccessfullyNotify(object details, ToastNotifyAction onClickAction = null, ToastNotifyAction onCloseAction = null, bool closeAll = false) =>
				ShowToastNotify(Colors.LimeGreen, details, onClickAction, onCloseAction, closeAll, "\uF1EF");

		/// <summary>
		/// Предупреждющее сообщение
		/// </summary>
		/// <param name="details">Описание</param>
		/// <param name="onClickAction">Действие при нажатии</param>
		/// <param name="onCloseAction">Дей-е при закрытии</param>
		/// <param name="closeAll">Закрытие всех аналогичных окон</param>
		public static ToastNotifyControl ShowToastWarningNotify(object details, ToastNotifyAction onClickAction = null, ToastNotifyAction onCloseAction = null, bool closeAll = false) =>
				ShowToastNotify(Colors.DarkOrange, details, onClickAction, onCloseAction, closeAll, "\uF11E");

		/// <summary>
		/// Сообщение об ошибке
		/// </summary>
		/// <param name="details">Описание</param>
		/// <param name="onClickAction">Действие при нажатии</param>
		/// <param name="onCloseAction">Дей-е при закрытии</param>
		/// <param name="closeAll">Закрытие всех аналогичных окон</param>
		public static ToastNotifyControl ShowToastErrorNotify(object details, ToastNotifyAction onClickAction = null, ToastNotifyAction onCloseAction = null, bool closeAll = false) =>
				ShowToastNotify(Colors.Red, details, onClickAction, onCloseAction, closeAll, "\uF121");

		#endregion

		/// <summary>
		/// Индивидуальное сообщение
		/// </summary>
		/// <param name="color">Цвет</param>
		/// <param name="icon">Иконка</param>
		/// <param name="details">Описание</param>
		/// <param name="onClickAction">Действие при нажатии</param>
		/// <param name="onCloseAction">Дей-е при закрытии</param>
		/// <param name="closeAll">Закрытие всех аналогичных окон</param>
		public static ToastNotifyControl ShowToastCustomNotify(Color color, string icon, object details, ToastNotifyAction onClickAction = null, ToastNotifyAction onCloseAction = null, bool closeAll = false, TimeSpan? closeTimeSpan = null) =>
				ShowToastNotify(color, details, onClickAction, onCloseAction, closeAll, icon, closeTimeSpan);

		/// <summary>
		/// Показать быстрое сообщение
		/// </summary>
		/// <param name="color">Цвет</param>
		/// <param name="icon">Иконка</param>
		/// <param name="details">Описание</param>
		/// <param name="onClickAction">Действие при нажатии</param>
		/// <param name="onCloseAction">Дей-е при закрытии</param>
		/// <param name="closeAll">Закрытие всех аналогичных окон</param>
		public static ToastNotifyControl ShowToastNotify(Color color, object details, ToastNotifyAction onClickAction = null, ToastNotifyAction onCloseAction = null, bool closeAll = false,
				string icon = null, TimeSpan? closeTimeSpan = null)
		{
			// With no closeTimeSpan the toast gets a one-day lifetime, so in practice it stays
			// until clicked, closed, or closed by code such as the "delete all" flow.
			var notify = new ToastNotifyControl(closeTimeSpan ?? TimeSpan.FromDays(1), onClickAction, onCloseAction, closeAll)
			{
				Value = details,
				IconType = icon,
				Color = new SolidColorBrush(color),
				Opacity = 1,
			};
			// If the main window or its toast area is missing, nothing is shown, but the control
			// is still returned so callers can call Close on it without a null check.
			MainWindow?.ToastNotifyAreaGrid?.Children?.Add(notify);
			// Callers that show a progress toast keep this reference and close it themselves once
			// their work ends.
			return notify;
		}
	}
}
