/*
 * Fulfills a purchase, given whether it is new, and reports success through a callback.
 */
using System;

public interface IVirtualProducts
{
    void Fulfill(PurchaseResult purchase, bool newPurchase, Action<bool> result);
}
