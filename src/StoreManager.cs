using UnityEngine;

/// <summary>
/// Persistent store access: buys real-money products through the billing service and reports the
/// answer to the CanvasSceneless overlay. Only the first instance survives scene loads; later
/// copies destroy themselves in Awake.
/// </summary>
public class StoreManager : MonoBehaviour
{
    void Awake()
    {
        if (!CommonValues.bCreateStoreManagerOnce)
        {
            CommonValues.bCreateStoreManagerOnce = true;
            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// A purchase that went through calls SuccessfulPurchase, one that did not calls
    /// FailedPurchase.
    /// </summary>
    public void BuyProductID(string productId)
    {
        // Looked up on each purchase, so the overlay that survived the scene loads is the one
        // found.
        CanvasScenelessController canvasScenelessController = GameObject.Find("CanvasSceneless").GetComponent<CanvasScenelessController>();

        if (Billing.Store.Purchase(productId))
        {
            canvasScenelessController.SuccessfulPurchase();
        }
        else
        {
            canvasScenelessController.FailedPurchase();
        }
    }
}
