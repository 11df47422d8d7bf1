/*
 * Relays Unity IAP events to another listener. Initialize registers a new StoreManager with
 * UnityPurchasing, and each callback forwards unchanged to the static storeListener, which must be
 * assigned beforehand. IsInitialized checks two static fields that OnInitialized here does not
 * assign itself.
 */
using UnityEngine.Purchasing;

public class StoreManager : IStoreListener
{
	public static IStoreController storeController;

	public static IExtensionProvider storeExtensionProvider;

	public static IStoreListener storeListener;

	public static void Initialize(ConfigurationBuilder builder)
	{
		UnityPurchasing.Initialize(new StoreManager(), builder);
	}

	public static bool IsInitialized()
	{
		return storeController != null && storeExtensionProvider != null;
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeListener.OnInitialized(controller, extensions);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		storeListener.OnInitializeFailed(error);
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason p)
	{
		storeListener.OnPurchaseFailed(item, p);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		return storeListener.ProcessPurchase(args);
	}
}
