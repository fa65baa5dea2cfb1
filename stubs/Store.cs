// Stand-in for the store's billing service: restore finds nothing owned and a purchase stays unpaid, unless a test owns the product (not any SDK's code).
using System;
using System.Collections.Generic;

namespace Billing;

public static class Store
{
    internal static readonly List<string> _owned = new List<string>();

    // Answers the owned product ids.
    public static void Restore(Action<List<string>> onOwned)
    {
        if (onOwned != null) onOwned(new List<string>(_owned));
    }

    // Answers true only for a product already owned.
    public static void Purchase(string productId, Action<bool> onResult)
    {
        if (onResult != null) onResult(_owned.Contains(productId));
    }

    // Test side: makes a product owned.
    public static void Own(string productId)
    {
        if (!_owned.Contains(productId)) _owned.Add(productId);
    }
}
