// Stand-in for the PlayPhone SDK: the plugin starts, and the billing answers every purchase unpaid, on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayPhone
{
    public static class Plugin
    {
        public static event Action OnInit;
        public static event Action<string> OnInitError;

        static Plugin() { PlayerLoop.OnReset += () => { OnInit = null; OnInitError = null; }; }

        internal static void Print(string line) => Debug.Output.WriteLine("[playphone] " + line);

        public static void Init()
        {
            Print("init");
            PlayerLoop.After(0, () => OnInit?.Invoke());
        }

        public static void ShowIcon() => Print("icon shown");
        public static void IncrementTracking() => Print("tracking +1");
        public static void DecrementTracking() => Print("tracking -1");
    }

    public static class Billing
    {
        /// <summary>A paid purchase.</summary>
        public class PurchaseDetails
        {
            public string Name;
            public string OrderId;
        }

        public static event Action<PurchaseDetails> OnSuccess;
        public static event Action<string> OnError;
        public static event Action OnCancel;
        public static event Action<string> OnConsumeSuccess;
        public static event Action<string, string> OnConsumeError;

        /// <summary>Setting: the user cancels the payment (OnCancel) instead of it failing (OnError).</summary>
        public static bool UserCancels;

        static readonly HashSet<string> paid = new HashSet<string>();
        static int orders;

        static Billing()
        {
            PlayerLoop.OnReset += () =>
            {
                OnSuccess = null; OnError = null; OnCancel = null; OnConsumeSuccess = null; OnConsumeError = null;
                UserCancels = false; paid.Clear(); orders = 0;
            };
        }

        /// <summary>No money is taken here: answers unpaid next frame.</summary>
        public static void Purchase(string sku)
        {
            Plugin.Print("purchase " + sku + ": not paid");
            bool cancel = UserCancels;
            PlayerLoop.After(0, () =>
            {
                if (cancel) OnCancel?.Invoke();
                else OnError?.Invoke("payment not completed");
            });
        }

        /// <summary>Consumes a paid order next frame; an unknown order fails.</summary>
        public static void Consume(string orderId)
        {
            Plugin.Print("consume " + orderId);
            bool known = paid.Remove(orderId);
            PlayerLoop.After(0, () =>
            {
                if (known) OnConsumeSuccess?.Invoke(orderId);
                else OnConsumeError?.Invoke(orderId, "unknown order");
            });
        }

        /// <summary>Tests only: a paid purchase of that sku, raised at once.</summary>
        public static PurchaseDetails RaiseSuccessForTest(string sku)
        {
            var details = new PurchaseDetails { Name = sku, OrderId = "order-" + ++orders };
            paid.Add(details.OrderId);
            OnSuccess?.Invoke(details);
            return details;
        }
    }
}
