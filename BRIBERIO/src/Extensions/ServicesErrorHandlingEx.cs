/*
 * Logs a service exception, then shows its message to the user through the notification adapter
 * resolved from the container. The two overloads differ only in how the logging type is given: as
 * a generic argument or as a Type value.
 */
using System;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Ioc;
using BRIBERIO.Utils.Nlog;

namespace BRIBERIO.Extensions
{
    /// <summary>
    /// обработка ошибок сервисов, которая скрывает детали использования журнализатора
    /// </summary>
    public static class ServicesErrorHandlingEx
    {
        public static void AsServiceError<T>(this Exception ex, string message)
        {
            // Logging comes first, so the original error is recorded even if notifying the user
            // fails.
            LogsManager.E<T>(message, ex);
            try
            {
                var notification = IocCore.Instance.Resolve<IUserNotificationAdapter>();
                notification.Show(message);
            }
            catch(Exception notificationException)
            {
                // A failure to resolve or show the notification is logged with the same message
                // instead of propagating to the caller.
                LogsManager.E<T>(message, notificationException);
            }
        }
        public static void AsServiceError(this Exception ex, Type t, string message)
        {
            LogsManager.E(t, ex, message);
            try
            {
                var notification = IocCore.Instance.Resolve<IUserNotificationAdapter>();
                notification.Show(message);
            }
            catch (Exception notificationException)
            {
                LogsManager.E(t, notificationException, message);
            }
        }
    }
}
