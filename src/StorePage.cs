/*
 * A store page that lists in-app products and handles buying them through Unity IAP. Show
 * registers the page as StoreManager's listener; if the store is ready it builds the item list at
 * once, otherwise InitializePurchasing configures the products and hands them to StoreManager, and
 * OnInitialized stores the controller and then builds the list. Product data lives in parallel
 * arrays matched by index, together with iconSprites and the localized product descriptions.
 * Clicking an item starts a purchase, and ProcessPurchase grants the matching reward by generic
 * product id.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StorePage : Page, IStoreListener
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text loadingText;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private UiStoreItem storeItemPrefab;
    [SerializeField]
    private Sprite[] iconSprites;
    [SerializeField]
    private Button restoreButton;

    /// <summary>
    /// Created once, on the first successful CreateShopPage, and reused on later visits.
    /// </summary>
    private UiStoreItem[] storeItems;
    /// <summary>
    /// Display strings passed to each item; entry i belongs to PRODUCT_IDS[i], so all these arrays
    /// must keep the same order and length.
    /// </summary>
    private string[] productPrices = new string[]
    {
        "0.99",
        "0.99",
        "1.99",
        "3.99",
        "0.99",
        "0.99",
        "0.99",
        "1.99",
        "1.99",
        "1.99",
        "4.99",
        "5.99"
    };
    /// <summary>
    /// Generic ids: used as product definition ids, passed back by item clicks, and matched in
    /// ProcessPurchase's switch.
    /// </summary>
    private string[] PRODUCT_IDS = new string[]
    {
        "disable_ads",
        "energy_5",
        "energy_20",
        "energy_50",
        "boost_step_10",
        "boost_time_10",
        "boost_color_10",
        "boost_step_25",
        "boost_time_25",
        "boost_color_25",
        "boost_all_25",
        "boost_all_25_energy_50",
    };
    /// <summary>
    /// Store-specific ids in the same order as PRODUCT_IDS; InitializePurchasing maps each one to
    /// Google Play.
    /// </summary>
    private string[] PRODUCT_ANDROID_IDS = new string[]
    {
        "com.galdeno.flipstone.disable_ads",
        "com.galdeno.flipstone.energy_5",
        "com.galdeno.flipstone.energy_20",
        "com.galdeno.flipstone.energy_50",
        "com.galdeno.flipstone.boost_step_10",
        "com.galdeno.flipstone.boost_time_10",
        "com.galdeno.flipstone.boost_color_10",
        "com.galdeno.flipstone.boost_step_25",
        "com.galdeno.flipstone.boost_time_25",
        "com.galdeno.flipstone.boost_color_25",
        "com.galdeno.flipstone.boost_all_25",
        "com.galdeno.flipstone.boost_all_25_energy_50",
    };
    /// <summary>
    /// Same order again; each one is mapped to the Apple App Store.
    /// </summary>
    private string[] PRODUCT_IOS_IDS = new string[]
    {
        "com.galdeno.flipstone.disable_ads",
        "com.galdeno.flipstone.energy_5",
        "com.galdeno.flipstone.energy_20",
        "com.galdeno.flipstone.energy_50",
        "com.galdeno.flipstone.boost_step_10",
        "com.galdeno.flipstone.boost_time_10",
        "com.galdeno.flipstone.boost_color_10",
        "com.galdeno.flipstone.boost_step_25",
        "com.galdeno.flipstone.boost_time_25",
        "com.galdeno.flipstone.boost_color_25",
        "com.galdeno.flipstone.boost_all_25",
        "com.galdeno.flipstone.boost_all_25_energy_50",
    };
    //----------------------------------------------
    public override void Show()
    {
        base.Show();

        // Title
        titleText.text = LocalizationManager.Instance.store;
        // Default state
        scrollRect.gameObject.SetActive(false);
        // The loading text stays up until the product list is built, either here or after a later
        // OnInitialized.
        loadingText.gameObject.SetActive(true);
        loadingText.text = LocalizationManager.Instance.loading;

        // Set before any initialization, so the listener callbacks reach this page.
        StoreManager.storeListener = this;
        if (StoreManager.IsInitialized())
        {
            CreateShopPage();
        }
        else
        {
            InitializePurchasing();
        }
    }
    //-----------------------
    private void CreateShopPage()
    {
        scrollRect.gameObject.SetActive(true);
        loadingText.gameObject.SetActive(false);

        // Guards against creating a second set of item objects each time the page is shown.
        if (storeItems == null)
        {
            CreateShopItems();
        }
        UpdatePage();
    }
    //----------------------
    private void CreateShopItems()
    {
        // The restore button is hidden whenever items are created, so OnClickRestoreButton cannot
        // be reached from this page.
        restoreButton.gameObject.SetActive(false);

        float contentOffset = 13f;
        storeItems = new UiStoreItem[PRODUCT_IDS.Length];
        for (int i = 0; i < storeItems.Length; ++i)
        {
            Vector3 position = Vector3.zero;
            position.x = 11f;
            // Each row sits 80 units below the last; for example, i=0 gives y=-13 and i=2 gives
            // y=-(160+13)=-173.
            position.y = position.y - (80f * i + contentOffset);

            UiStoreItem storeItem = Instantiate(storeItemPrefab);
            storeItem.transform.SetParent(scrollRect.content);
            // Local position is set after parenting, so the row's place is measured inside the
            // scroll content.
            storeItem.transform.localPosition = position;
            storeItem.Set(
                PRODUCT_IDS[i],
                iconSprites[i],
                LocalizationManager.Instance.productDescriptions[i],
                productPrices[i],
                OnClickProductButton);
            storeItems[i] = storeItem;
        }

        Vector2 sizeDelta = scrollRect.content.sizeDelta;
        // The content height covers every row; with 12 products it is 12*80+13=973, which lets the
        // list scroll to its end.
        sizeDelta.y = storeItems.Length * 80f + contentOffset;
        scrollRect.content.sizeDelta = sizeDelta;
    }
    //------------------------
    private void UpdatePage()
    {
        // A value of 1 scrolls the list back to the top.
        scrollRect.verticalNormalizedPosition = 1f;

        // Item 0 is the disable_ads product; once ads are off, its button is disabled so it cannot
        // be bought twice.
        if (!Player.IsShowAds)
        {
            storeItems[0].DisableButton();
        }
    }
    //------------------------
    private void InitializePurchasing()
    {
        Debug.Log("InitializePurchasing");

        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);

        // Only disable_ads is NonConsumable; every other product is Consumable and can be bought
        // again.
        builder.AddProduct(PRODUCT_IDS[0], ProductType.NonConsumable, new IDs
        {
            { PRODUCT_IOS_IDS[0], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[0], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[1], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[1], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[1], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[2], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[2], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[2], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[3], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[3], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[3], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[4], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[4], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[4], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[5], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[5], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[5], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[6], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[6], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[6], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[7], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[7], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[7], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[8], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[8], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[8], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[9], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[9], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[9], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[10], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[10], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[10], GooglePlay.Name },
        });

        builder.AddProduct(PRODUCT_IDS[11], ProductType.Consumable, new IDs
        {
            { PRODUCT_IOS_IDS[11], AppleAppStore.Name },
            { PRODUCT_ANDROID_IDS[11], GooglePlay.Name },
        });

        // StoreManager.Initialize is where the products are handed over for setup.
        StoreManager.Initialize(builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // The controller and extensions are stored in StoreManager, which OnClickProductButton and
        // OnClickRestoreButton use later.
        StoreManager.storeController = controller;
        StoreManager.storeExtensionProvider = extensions;
        CreateShopPage();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }

        // The message offers two actions: one hides it, and the other runs InitializePurchasing
        // again, which can end up here once more if it fails again.
        MessageWindow.Instance.Show(
            LocalizationManager.Instance.errorInternetConnection, true,
            () => { MessageWindow.Instance.Hide(); },
            () => { InitializePurchasing(); });
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason p)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(p);
        // Item 0 keeps whatever buttons it had; a failed purchase only shows a message.
        MessageWindow.Instance.Show(LocalizationManager.Instance.purchaseFailed, true);
    }
    //-------------------------
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("Purchase OK: " + args.purchasedProduct.definition.id);
        switch (args.purchasedProduct.definition.id)
        {
            case "disable_ads":
                Player.IsShowAds = false;
                break;
            case "energy_5":
                Player.AddEnergy(5);
                break;
            case "energy_20":
                Player.AddEnergy(20);
                break;
            case "energy_50":
                Player.AddEnergy(50);
                break;
            case "boost_step_10":
                Player.BoostStepCount = Player.BoostStepCount + 10;
                break;
            case "boost_time_10":
                Player.BoostTimeCount = Player.BoostTimeCount + 10;
                break;
            case "boost_color_10":
                Player.BoostColorCount = Player.BoostColorCount + 10;
                break;
            case "boost_step_25":
                Player.BoostStepCount = Player.BoostStepCount + 25;
                break;
            case "boost_time_25":
                Player.BoostTimeCount = Player.BoostTimeCount + 25;
                break;
            case "boost_color_25":
                Player.BoostColorCount = Player.BoostColorCount + 25;
                break;
            case "boost_all_25":
                Player.BoostStepCount = Player.BoostStepCount + 25;
                Player.BoostTimeCount = Player.BoostTimeCount + 25;
                Player.BoostColorCount = Player.BoostColorCount + 25;
                break;
            case "boost_all_25_energy_50":
                Player.AddEnergy(50);
                Player.BoostStepCount = Player.BoostStepCount + 25;
                Player.BoostTimeCount = Player.BoostTimeCount + 25;
                Player.BoostColorCount = Player.BoostColorCount + 25;
                break;
        }
        // Refreshing here disables the disable_ads item right after it is bought.
        UpdatePage();

        MessageWindow.Instance.Show(LocalizationManager.Instance.purchaseSuccessful, true);

        // Complete tells Unity IAP that the purchase is finished and the reward has been granted.
        return PurchaseProcessingResult.Complete;
    }
    //---------------------
    public void OnClickRestoreButton()
    {
        Debug.Log("OnClickRestoreButton");

        // When the store is not ready, this only starts initialization and returns; nothing is
        // restored on this click.
        if (!StoreManager.IsInitialized())
        {
            InitializePurchasing();
            return;
        }

        // Restoring runs only on iPhone and macOS players; on other platforms this click does
        // nothing after the checks.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions appleExtensions = StoreManager.storeExtensionProvider.GetExtension<IAppleExtensions>();
            MessageWindow.Instance.Show(LocalizationManager.Instance.loading, false);
            // The result arrives asynchronously, and the loading message is replaced with success
            // or failure text.
            appleExtensions.RestoreTransactions((result) =>
            {
                Debug.Log("RestoreTransactions: " + result);
                if(result)
                {
                    MessageWindow.Instance.Show(LocalizationManager.Instance.purchasesRestoreSuccessful, true);
                }
                else
                {
                    MessageWindow.Instance.Show(LocalizationManager.Instance.purchasesRestoreFailed, true);
                }
            });
        }
    }
    //---------------------
    public void OnClickProductButton(string productId)
    {
        Debug.Log("OnClickProductButton: " + productId);
        AudioManager.Instance.PlaySound(AudioCollection.Instance.clickAudioClip);

        // As with restore, a click made before initialization only starts setup and does not buy
        // anything.
        if (!StoreManager.IsInitialized())
        {
            InitializePurchasing();
            return;
        }

        try
        {
            MessageWindow.Instance.Show(LocalizationManager.Instance.loading, false);
            // The outcome comes back through ProcessPurchase or OnPurchaseFailed; only exceptions
            // thrown here, such as a failed lookup, reach the catch, and their text is shown to
            // the player.
            StoreManager.storeController.InitiatePurchase(StoreManager.storeController.products.WithID(productId));
        }
        catch (Exception e)
        {
            Debug.Log("FAIL " + e);
            MessageWindow.Instance.Show(e.ToString(), true);
        }
    }
}
