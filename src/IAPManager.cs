using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class IAPManager : MonoBehaviour
{
    public string[] productID;
    ProductCatalog catalog;
    static IAPManager instance;

    // Start is called before the first frame update
    void Start()
    {
        catalog = ProductCatalog.LoadDefaultCatalog();
        instance = this;
    }

    /// <summary>
    /// The catalog price of productID[productId], or null while no catalog is loaded.
    /// </summary>
    public static string GetPrice(int productId)
    {
        if (instance == null || instance.catalog == null) return null;
        foreach (var item in instance.catalog.allProducts)
        {
            if (item.id == instance.productID[productId]) return item.price;
        }
        return null;
    }

    // Called when the user's purchase is successfully validated
    public void PurchaseProduct(Product p)
    {
        // The product position in productID sets the coin pack; an unknown ID gives -1 and grants
        // nothing.
        int i = Array.IndexOf(productID, p.definition.id);
        Debug.Log("Purchased " + Array.IndexOf(productID, p.definition.id));
        switch (i)
        {
            // Coin packs by index are 6000, 15000, 38000 and 82000; index 4 grants nothing here.
            case 0: UIMenuManager.Instance.GetCoin(6000);
                break;
            case 1: UIMenuManager.Instance.GetCoin(15000);
                break;
            case 2: UIMenuManager.Instance.GetCoin(38000);
                break;
            case 3: UIMenuManager.Instance.GetCoin(82000);
                break;
            case 4: break;
            default: break;
        }
    }

    // Called when the user's test purchase is successfully validated
    public void PurchaseProduct(int i)
    {
        switch (i)
        {
            case 0: UIMenuManager.Instance.GetCoin(6000);
                break;
            case 1: UIMenuManager.Instance.GetCoin(15000);
                break;
            case 2: UIMenuManager.Instance.GetCoin(38000);
                break;
            case 3: UIMenuManager.Instance.GetCoin(82000);
                break;
            case 4: break;
            default: break;
        }
    }
}
