// Stand-in for VoxelBusters NativePlugins. Alert dialogs wait until the user answers (the host's
// "alert" command); sharing prints what would be shared; local notifications are recorded and
// printed. Billing answers unpaid: nothing is ever purchased, a purchase ends as failed and a
// restore finds nothing, unless a test itself calls Billing.ReportPurchaseForTest. The product
// list comes from the app's own billing settings (Resources/NPSettings/billing.json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class NPBinding
{
    public static VoxelBusters.NativePlugins.UI UI { get; } = new VoxelBusters.NativePlugins.UI();
    public static VoxelBusters.NativePlugins.Sharing Sharing { get; } = new VoxelBusters.NativePlugins.Sharing();
    public static VoxelBusters.NativePlugins.Billing Billing { get; } = new VoxelBusters.NativePlugins.Billing();
    public static VoxelBusters.NativePlugins.NotificationService NotificationService { get; } = new VoxelBusters.NativePlugins.NotificationService();
}

namespace VoxelBusters.NativePlugins
{
    public class UI
    {
        readonly List<(string title, string[] buttons, Action<string> callback)> open = new List<(string, string[], Action<string>)>();

        public void ShowAlertDialogWithSingleButton(string title, string message, string button, Action<string> onClosed) =>
            ShowAlertDialogWithMultipleButtons(title, message, new[] { button }, onClosed);

        public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, Action<string> onClosed)
        {
            open.Add((title, buttons, onClosed));
            Runtime.Show("Alert: " + title + " | " + message + " | " + string.Join(" ", buttons.Select(b => "[" + b + "]")));
        }

        /// <summary>The user taps a button of the oldest open dialog.</summary>
        public bool Answer(string button)
        {
            if (open.Count == 0 || !open[0].buttons.Contains(button)) return false;
            var a = open[0];
            open.RemoveAt(0);
            a.callback?.Invoke(button);
            return true;
        }

        public void SetPopoverPointAtLastTouchPosition() { }
    }

    public enum eShareResult { CLOSED, FAILED }

    public class ShareSheet
    {
        public string Text { get; set; }
        public string URL { get; set; }
    }

    public class Sharing
    {
        public void ShowView(ShareSheet sheet, Action<eShareResult> onCompletion)
        {
            Runtime.Show("Share: " + sheet.Text + " " + sheet.URL);
            onCompletion?.Invoke(eShareResult.CLOSED);
        }
    }

    public class BillingProduct
    {
        public string ProductIdentifier { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }
    public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; set; }
        public eBillingTransactionState TransactionState { get; set; }
        public eBillingTransactionVerificationState VerificationState { get; set; }
    }

    public class Billing
    {
        static readonly HashSet<string> bought = new HashSet<string>();

        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
        public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
        public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        /// <summary>For tests only: the store reports this product as bought from now on.</summary>
        public static void ReportPurchaseForTest(string productIdentifier) => bought.Add(productIdentifier);

        public void RequestForBillingProducts(BillingProduct[] products) =>
            Runtime.Post(() => DidFinishRequestForBillingProductsEvent?.Invoke(products, null));

        public bool IsProductPurchased(BillingProduct product) => bought.Contains(product.ProductIdentifier);

        public void BuyProduct(BillingProduct product)
        {
            bool paid = bought.Contains(product.ProductIdentifier);
            var t = new BillingTransaction
            {
                ProductIdentifier = product.ProductIdentifier,
                TransactionState = paid ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
                VerificationState = paid ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.FAILED,
            };
            Runtime.Post(() => DidFinishProductPurchaseEvent?.Invoke(t));
        }

        public void RestorePurchases()
        {
            var restored = bought.Select(id => new BillingTransaction { ProductIdentifier = id, TransactionState = eBillingTransactionState.RESTORED, VerificationState = eBillingTransactionVerificationState.SUCCESS }).ToArray();
            Runtime.Post(() => DidFinishRestoringPurchasesEvent?.Invoke(restored, null));
        }
    }

    public static class NPSettings
    {
        public static class Billing
        {
            public static BillingProduct[] Products
            {
                get
                {
                    var asset = Resources.Load<TextAsset>("NPSettings/billing");
                    if (asset == null) return new BillingProduct[0];
                    return JObject.Parse(asset.text)["products"].Select(p => new BillingProduct
                    {
                        ProductIdentifier = (string)p["id"],
                        Name = (string)p["name"],
                        Description = (string)p["description"],
                        LocalizedPrice = (string)p["price"],
                    }).ToArray();
                }
            }
        }
    }

    [Flags]
    public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }
    public enum eNotificationRepeatInterval { NONE }

    public class CrossPlatformNotification
    {
        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
            public string TickerText { get; set; }
            public string LargeIcon { get; set; }
        }

        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public string SoundName { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }
    }

    public class NotificationService
    {
        public static event Action<CrossPlatformNotification> DidLaunchWithLocalNotificationEvent;
        public static event Action<CrossPlatformNotification> DidReceiveLocalNotificationEvent;
        public static readonly List<CrossPlatformNotification> Scheduled = new List<CrossPlatformNotification>();

        public void RegisterNotificationTypes(NotificationType types) => Debug.Log("Notification types registered: " + types);
        public void ClearNotifications() => Scheduled.Clear();

        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            Scheduled.Add(notification);
            Runtime.Show("Notification scheduled: " + notification.AlertBody + " in " + (int)Math.Round((notification.FireDate - DateTime.Now).TotalSeconds) + " s");
            return "notification-" + Scheduled.Count;
        }
    }
}
