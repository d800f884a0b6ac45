/*
 * Declares notification handling. INotificationCreator turns a typed parameter into a
 * NotificationPrototype. INotificationService exposes update and registration calls, handles a
 * local notification's string dictionary, and has one event per notification kind.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Generic over its input; id defaults to 0 when omitted.
    /// </summary>
    public interface INotificationCreator<T>
    {
        /// <summary>
        /// Create notification prototype with ammount and debtorCreditor with id;
        /// </summary>
        NotificationPrototype Create(T param, int id = 0);
    }

    public interface INotificationService
    {
        /// <summary>
        /// This event carries a string and the repeating one carries a Transaction; the other
        /// events take no argument.
        /// </summary>
        event Action<String> DebtNotificationReceived;

        event Action SaleNotificationReceived;

        event Action<Transaction> RepeatingNotificationReceived;

        event Action FutureNotificationReceived;

        event Action MissedTransactionsNotificationReceived;

        event Action BillNotificationReceived;

        /// <summary>
        /// The debt transaction uid and the panels-loaded flag are settable state held on the
        /// service.
        /// </summary>
        string DebtTransactionUid { get; set; }

        bool DidPanelsViewControllerLoad { get; set; }

        void UpdateNotifications();

        void RegisterForNotifications();

        /// <summary>
        /// userInfo is a string-to-string dictionary, the only input used to handle the
        /// notification.
        /// </summary>
        void HandleLocalNotification(Dictionary<String, String> userInfo);

        void LogNotificationAnalyticEvents(NotificationTypesEnum notificationType);
    }
}
