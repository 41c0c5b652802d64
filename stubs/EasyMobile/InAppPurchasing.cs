// Stand-in of EasyMobile's in-app purchasing service for running the game headless: there is no store,
// so every purchase fails and nothing is owned, unless a test marks a product as paid.
using System;
using System.Collections.Generic;

namespace EasyMobile
{
    public sealed class IAPProduct
    {
        internal IAPProduct(string name) { Name = name; }

        public string Name { get; }
    }

    public static class InAppPurchasing
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;
        public static event Action RestoreCompleted;
        public static event Action RestoreFailed;

        public static void InitializePurchasing() { }

        public static void Purchase(string productName)
        {
            IAPProduct product = new IAPProduct(productName);
            if (productName != null && paid.Contains(productName))
                PurchaseCompleted?.Invoke(product);
            else
                PurchaseFailed?.Invoke(product);
        }

        public static bool IsProductOwned(string productName)
        {
            return productName != null && paid.Contains(productName);
        }

        public static void RestorePurchases()
        {
            if (paid.Count > 0)
                RestoreCompleted?.Invoke();
            else
                RestoreFailed?.Invoke();
        }

        /// <summary>For tests only: a paid product is bought successfully and counts as owned.</summary>
        public static void SetPaidForTest(string productName, bool isPaid)
        {
            if (productName == null) throw new ArgumentNullException(nameof(productName));
            if (isPaid) paid.Add(productName); else paid.Remove(productName);
        }
    }
}
