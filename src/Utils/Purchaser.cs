/*
 * Registers the one non-consumable no-ads product with Unity IAP and listens for the store's
 * answers. InitializePurchasing must run first: until OnInitialized stores the controller and
 * extensions, BuyNoAds and RestorePurchases only log and return. A processed no-ads purchase sets
 * and saves the flag, then raises OnNoAdsPurchased; failures are only logged.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UltimateFishmaster.Utils
{
    /// <summary>
    /// Unity IAP store client. The one writer of GameData.NoAds: set only when the store reports the
    /// no-ads product as paid.
    /// </summary>
    public class Purchaser : Singleton<Purchaser>, IStoreListener
    {
        public const string NoAdsProductId = "noads";

        private IStoreController _controller;
        private IExtensionProvider _extensions;

        public event Action<Product> OnNoAdsPurchased;

        public void InitializePurchasing()
        {
            // Once the store has answered, further calls do nothing; a call made before that
            // answer starts another initialization.
            if (_controller != null)
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(NoAdsProductId, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyNoAds()
        {
            if (_controller == null)
            {
                Debug.Log("Purchaser: store is not initialized");
                return;
            }

            _controller.InitiatePurchase(NoAdsProductId);
        }

        public void RestorePurchases()
        {
            if (_extensions == null)
            {
                Debug.Log("Purchaser: store is not initialized");
                return;
            }

            // Restored purchases arrive through ProcessPurchase; this callback only logs the
            // result.
            _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
                Debug.Log("Purchaser: restore finished: " + result);
            });
        }

        #region IStoreListener
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _extensions = extensions;
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (e.purchasedProduct.definition.id == NoAdsProductId)
            {
                // Saved before the event is raised, so handlers find the flag already stored.
                Main.Instance.Save.GameData.NoAds = true;
                Main.Instance.Save.SaveAll();
                if (OnNoAdsPurchased != null)
                {
                    OnNoAdsPurchased(e.purchasedProduct);
                }
            }

            // Complete is returned for every product, so ids other than no-ads are acknowledged
            // with no effect.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Purchaser: " + product.definition.id + " failed: " + reason);
        }
        #endregion
    }
}
