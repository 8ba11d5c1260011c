// Stand-in for the GoogleIAB plug-in (Google Play in-app billing). There is no store here: the inventory owns
// nothing and a purchase buys nothing (unpaid); the calls are logged.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
    public static readonly List<string> OwnedProducts = new List<string>();
    public static string PublicKey { get; private set; }
    public static bool Logging { get; private set; }
    public static bool AutoVerifySignatures { get; private set; }

    public static void init(string publicKey) { PublicKey = publicKey; }
    public static void enableLogging(bool shouldEnable) { Logging = shouldEnable; }
    public static void setAutoVerifySignatures(bool shouldVerify) { AutoVerifySignatures = shouldVerify; }
    public static void queryInventory(string[] skus)
    {
        Debug.Log("GoogleIAB: inventory of " + string.Join(",", skus) + ": owns " + OwnedProducts.Count);
    }
    public static void purchaseProduct(string sku)
    {
        Debug.Log("GoogleIAB: purchase of " + sku + " failed: no store");
    }
}
