/*
 * Reports in-app purchases to a payments web endpoint. SendPaymentData checks that the product has
 * a price and a currency and picks up the Facebook user id when an access token exists. It then
 * starts SendPaymentDataCoroutine on the HiveFoundation instance, because a static class cannot
 * run coroutines itself. The coroutine posts a form to the FbUserPayments endpoint and reports the
 * outcome through LogRequest; a failure is only logged and never retried.
 */
using Facebook.Unity;

using Hive;
using Hive.Application;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.Networking;

using FB = Facebook.Unity.FB;

public static class UserPayments
{
	private const string TAG = "UserPayments";
	private const string ENDPOINT = "https://payments.example/api/";

	/// <summary>
	/// Uses the HiveFoundation instance to host the coroutines.
	/// </summary>
	private static Coroutine StartCoroutine(IEnumerator routine)
	{
		return HiveFoundation.Instance.StartCoroutine(routine);
	}

	/// <summary>
	/// Logs the status code, an optional error and an optional body; codes of 400 and above go to
	/// the error log, and lower codes go to the normal log.
	/// </summary>
	private static void LogRequest(UnityWebRequest req, string text = null)
	{
		string erorrString = null;
		if (!String.IsNullOrEmpty(req.error))
		{
			erorrString = "; Error: " + req.error;
		}
		string dataString = null;
		if (req.downloadHandler != null && !String.IsNullOrEmpty(req.downloadHandler.text))
		{
			dataString = "; Data: " + req.downloadHandler.text;
		}

		if (req.responseCode >= 400)
		{
			Debug.LogErrorFormat("{0} [HTTP RC:{1}] {2} {3} {4}", TAG, req.responseCode, text, erorrString, dataString);
		}
		else
		{
			Debug.LogFormat("{0} [HTTP RC:{1}] {2} {3} {4}", TAG, req.responseCode,text, erorrString, dataString);
		}
	}


	public static void SendPaymentData(Hive.InAppPurchases.InAppProduct product, string receipt, string signature)
	{
		// A price of 0 or less, or a missing currency, means the store's product data has not been
		// loaded, so the report is skipped with a warning.
		if (product.Price <= 0 || String.IsNullOrEmpty(product.CurrencyCode))
		{
			Debug.LogWarningFormat("Product with id '{0}' has no data. Request it from application store before calling SendPaymentData()", product.Identifier);
			return;
		}
		// fb stays null when there is no Facebook access token.
		string fb = null;
		AccessToken token = AccessToken.CurrentAccessToken;
		if (token != null)
			fb = token.UserId;
		bool debug = false;

		string store = null;
		string _receipt = null;
		// The store is fixed to googleplay, and the signature argument, not the receipt argument,
		// is sent as the receipt field.
		store = "googleplay";
		_receipt = signature;

		StartCoroutine(SendPaymentDataCoroutine(fb, AppProfile.Instance.ProductName, product.Price, product.CurrencyCode, store, _receipt, debug));
	}

	[Obsolete("DO NOT USE THIS METHOD in your project. For test only.")]
	public static void Test_SendPaymentData()
	{
		string fb = null;

		if (FB.IsLoggedIn)
		{
			AccessToken token = AccessToken.CurrentAccessToken;
			if (token != null)
				fb = token.UserId;
		}

		// Falls back to a placeholder id and a fixed 0.99 usd with debug on; no store or receipt
		// is sent.
		if (string.IsNullOrEmpty(fb)) fb = "id123";
		float priceAmount = 0.99f;
		string priceCurrency = "usd";

		StartCoroutine(SendPaymentDataCoroutine(fb, AppProfile.Instance.ProductName, priceAmount, priceCurrency, null, null, true));
	}

	private static IEnumerator SendPaymentDataCoroutine(string fbId, string appName, float amount, string currency,
														string store, string receipt, bool debug = false)
	{
		// fbid, appname, amount and currency are always sent; amount uses the invariant culture,
		// so 0.99 is written with a dot whatever the device locale.
		var formData = new Dictionary<string, string>();
		formData.Add("fbid", fbId);
		formData.Add("appname", appName);
		formData.Add("amount", amount.ToString(CultureInfo.InvariantCulture));
		formData.Add("currency",currency);

		// store and receipt are sent only as a pair, when both are non-empty.
		if (!String.IsNullOrEmpty(store) && !String.IsNullOrEmpty(receipt))
		{
			formData.Add("store", store);
			formData.Add("receipt", receipt);
		}

		if (debug)
		{
			// bool.ToString() sends "True".
			formData.Add("debug", debug.ToString());
		}

		UnityWebRequest req = UnityWebRequest.Post(ENDPOINT + "FbUserPayments", formData);

		// The coroutine waits here until the request finishes.
		yield return req.Send();

		// Any code other than exactly 200 counts as a failure, including other 2xx codes.
		if (req.isNetworkError || req.responseCode != 200)
		{
			LogRequest(req, "Failed to submit payment data");
		}
		else
		{
			LogRequest(req, "Payment data submitted");
		}
		// Disposes of the request on both the success and the failure path.
		req.Dispose();
	}
}
