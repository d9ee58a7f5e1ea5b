using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Localization;
using Plugin.InAppBilling;

namespace quarovik.Helper
{
    /// <summary>
    /// The store's purchases: which plan is owned, and buying one.
    /// </summary>
    public static class InAppPurchase
    {
        // The product ids the plan pages buy, and the plan codes Settings reads for them.
        static Dictionary<string, string> PlanCodes()
        {
            return new Dictionary<string, string>
            {
                { "opsigner", "five_m" },
                { "com.dalnetro.quarovik.onetosixm", "onet_sixm" },
                { "subscription.6month", "fivet_sixm" },
                { StringTable.GetString(24026), "tent_sixm" }
            };
        }

        public static async Task CheckPurchase()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                if (!await billing.ConnectAsync())
                    return;

                var codes = PlanCodes();
                foreach (var purchase in await billing.GetPurchasesAsync(ItemType.Subscription))
                {
                    if (purchase.State == PurchaseState.Purchased && codes.TryGetValue(purchase.ProductId, out var code))
                    {
                        App.isPurchased = code;
                        App.isPurchasedComplete = code;
                    }
                }
            }
            catch (Exception)
            {
                // The store could not be asked; the plan stays the free one.
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        public static async void PurchaseItem(string productId, string payload)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                if (!await billing.ConnectAsync())
                    return;

                var purchase = await billing.PurchaseAsync(productId, ItemType.Subscription, payload);
                if (purchase != null && purchase.State == PurchaseState.Purchased)
                    await CheckPurchase();
            }
            catch (Exception ex)
            {
                // The store refused the purchase (InAppBillingPurchaseException) or could not be asked.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, ex.Message, AppResources.OK);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }
    }
}
