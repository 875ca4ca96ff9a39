/*
 * Static in-app purchase front end that runs each call against an IIapImpl one at a time. A call
 * starts only when no other is running and, unless exempt, after init has succeeded; otherwise it
 * is queued. Every callback must call requestFinished, which clears the running flag and passes
 * the next queued request back through the same gate. Successful or already-owned purchases, and
 * restored ones, go to the virtual products for fulfillment, and only confirmed fulfillments are
 * reported back to the implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PurchaseResult
{
	public string productId;

	public PurchaseResultType Type;

	public Guid wsaTransactionId;

	public string error;

	public PurchaseResult() {	}

	public PurchaseResult(PurchaseResultType type)
	{
		Type = type;
	}

	public PurchaseResult(string productId, PurchaseResultType type)
	{
		this.productId = productId;
		Type = type;
	}

	public static PurchaseResult Error(string product, string err)
	{
		return new PurchaseResult(product, PurchaseResultType.Error) {error = err};
	}

	public override string ToString()
	{
		return "productId: " + productId + "; Type: " + Type + "; wsaTransactionId: " + wsaTransactionId;
	}
}

class IapRequest
{
	public readonly Action request;

	public readonly string description;

	public IapRequest(Action _request, string _description)
	{
		request = _request;
		description = _description;
	}
}

public static class IAP
{
	/// <summary>
	/// Holds requests that arrived while another ran or before init; requestFinished takes them
	/// from the front.
	/// </summary>
	static readonly Queue<IapRequest> requests = new Queue<IapRequest>();

	/// <summary>
	/// Stays true from a request's start until its callback calls requestFinished, so a callback
	/// that skips that call stalls every later request.
	/// </summary>
	static bool requestRunning = false;

	static IVirtualProducts products;

	static IIapImpl iap;

	static float delay;

	public static bool inited { get; private set; }

	public static bool realIaps { get; private set; }

	static readonly PurchaseResultType[] successOrAlreadyPurchased =
	{
		PurchaseResultType.Success,
		PurchaseResultType.AlreadyPurchased,
	};

	public static void Init(IVirtualProducts virtualProducts, bool _realIaps, float _delay = 1)
	{
		// Init does nothing while requests are queued or after a successful init, so repeated
		// calls do not replace the implementation or add another pause handler.
		if (requests.Count > 0)
		{
			return;
		}

		if (inited)
		{
			return;
		}

		delay = _delay;

		iap = new IapMockup();

		products = virtualProducts;
		realIaps = _realIaps;

		init_internal();

		// On resume, pause is false, so owned purchases are restored again.
		ApplicationQuitTracker.OnPause += pause =>
		{
			if (!pause)
			{
				// user will either see active purchase alert or will not see anything
				RestorePurchases();
			}
		};
	}

	static void init_internal(Action<bool> result = null)
	{
		// Passing checkInited false lets init start before inited is true; if init fails, inited
		// stays false and requests needing it are re-queued.
		iapRequest(() => iap.Init(realIaps, delegate(bool success)
		{
			log("INIT FINISHED: " + success);

			if (success)
			{
				inited = true;
			}

			if (result != null)
			{
				result(success);
			}

			// Freeing the queue first lets the following restore start rather than wait behind the
			// init request that is still marked running.
			requestFinished();
			if (success && Utils.TargetPlatform != RuntimePlatform.BlackBerryPlayer)
			{
				RestorePurchases();
			}
		}), "init_internal", false);
	}

	public static void RestorePurchases(Action finished = null)
	{
		if (finished == null)
		{
			finished = () => {};
		}

		// Before init nothing is fetched and finished runs at once.
		if (inited)
		{
			iapRequest(() => iap.GetActivePurchases(delegate(List<PurchaseResult> purchases)
			{
				if (purchases != null)
				{
					foreach (var purchase in purchases)
					{
						fulfill(purchase, newPurchase: false);
					}
				}

				finished();
				requestFinished();
			}), "RestorePurchases");
		}
		else
		{
			finished();
		}
	}

	public static void GetPrice(string product, Action<string> result)
	{
		iapRequest(() => iap.GetPrice(product, delegate(string price)
		{
			result(price);
			requestFinished();
		}), "GetPrice of " + product);
	}

	public static void Purchase(string product, Action<PurchaseResult> result)
	{
		if (inited)
		{
			iapRequest(() => iap.Purchase(product, delegate(PurchaseResult purchaseResult)
			{
				// ios&android may have delayed callbacks so that multiple purchases are in a queue
				// purchases work using handles, so that we need to set necessary product in a result
				purchaseResult.productId = product;

				if (successOrAlreadyPurchased.Contains(purchaseResult.Type))
				{
					fulfill(purchaseResult, newPurchase: true);
				}
				result(purchaseResult);
				requestFinished();
			}), "Purchase " + product);
		}
		else
		{
			// Without init the error is returned immediately instead of queuing.
			result(PurchaseResult.Error(product, "iap not inited"));
		}
	}

	static void iapRequest(Action request, string requestDescription_debug, bool checkInited = true)
	{
		// Example: while Purchase A runs, GetPrice B is queued; when A's callback calls
		// requestFinished, B is dequeued and started.
		if ((inited || !checkInited) && !requestRunning)
		{
			log("starting iap request: " + requestDescription_debug);
			requestRunning = true;
			Task.DoDelayed(delay, request, true);
		}
		else
		{
			var reason = !inited
				? "iap not inited yet"
				: (requestRunning ? requests.Aggregate("already running: ", (current, req) => current + req.description + "\n") : "LOLWHAT");
			log("ENQUEUE: " + requestDescription_debug + ": " + reason);
			requests.Enqueue(new IapRequest(request, requestDescription_debug));
		}
	}

	static void log(string msg)
	{
	}

	static void requestFinished()
	{
		requestRunning = false;
		// The dequeued request goes back through iapRequest with the init check, so if init has
		// not succeeded it returns to the end of the queue.
		if (requests.Count > 0)
		{
			var req = requests.Dequeue();
			iapRequest(req.request, req.description);
		}
	}

	static void fulfill(PurchaseResult purchase, bool newPurchase)
	{
		products.Fulfill(purchase, newPurchase, success =>
		{
			if (success)
			{
				iap.ReportProductFulfillment(purchase);
			}
		});
	}
}

/// <summary>
/// Test implementation: init always succeeds, price comes from project settings, the purchase
/// outcome is picked in a modal window, and there are never active purchases.
/// </summary>
public class IapMockup : IIapImpl
{
	void IIapImpl.Init(bool localTesting, Action<bool> finished)
	{
		finished(true);
	}

	void IIapImpl.GetPrice(string product, Action<string> result)
	{
		var settings = ScriptableObjectSingleton<ProjectSettings>.Instance;
		// A Lite build gets an empty price; otherwise "$ " is prefixed to the default price.
		var price = settings.Lite ? string.Empty : "$ " + ScriptableObjectSingleton<ProjectSettings>.Instance.defaultFullVersionPrice;
		result(price);
	}

	void IIapImpl.Purchase(string product, Action<PurchaseResult> result)
	{
		ModalWindowController.Show("select result", new ButtonData("success", () =>
		{
			// With AllowPurchaseMockup off, even the success button yields Error; productId is
			// left unset here because Purchase fills it in.
			var purchaseResult = new PurchaseResult(ScriptableObjectSingleton<ProjectSettings>.Instance.AllowPurchaseMockup ? PurchaseResultType.Success : PurchaseResultType.Error);
			result(purchaseResult);
		}), new ButtonData("fail", () => result(new PurchaseResult(product, PurchaseResultType.Error))));
	}

	void IIapImpl.GetActivePurchases(Action<List<PurchaseResult>> action)
	{
		// Null means nothing to restore; RestorePurchases skips its loop.
		action(null);
	}

	void IIapImpl.ReportProductFulfillment(PurchaseResult purchase)
	{
	}
}
