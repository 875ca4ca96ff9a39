/*
 * Asynchronous in-app purchase backend contract: Init, price lookup, purchase and listing active
 * purchases return through callbacks rather than return values, and fulfillment of a purchase is
 * reported separately.
 */
using System;
using System.Collections.Generic;

public interface IIapImpl
{
    void Init(bool realIaps, Action<bool> finished);
    void GetPrice(string product, Action<string> result);
    void Purchase(string product, Action<PurchaseResult> result);
    void GetActivePurchases(Action<List<PurchaseResult>> result);
    void ReportProductFulfillment(PurchaseResult purchase);
}
