/*
 * Declares an empty helper subclass that uses the base defaults. Also declares a receiver
 * component that relays each command, payment and receipt-verification message string to the
 * matching assignable callback.
 */
using UnityEngine;
using System;

public class PlatformOneStore : IPlatformHelper
{
}


public class OneStoreMessageReceiver : MonoBehaviour
{
	public Action<string> commandResponeCallback;
	public Action<string> commandErrorCallback;
	public Action<string> paymentResponseCallback;
	public Action<string> paymentErrorCallback;
	public Action<string> receiptVerificationResponseCallback;
	public Action<string> receiptVerificationErrorCallback;
	
	public void CommandResponse(string response)
	{
		// Callbacks are invoked without a null check, so each one must be assigned before its
		// message can arrive.
		commandResponeCallback(response);
	}

	public void CommandError(string message)
	{
		commandErrorCallback(message);
	}

	public void PaymentResponse(string response)
	{
		paymentResponseCallback(response);
	}

	public void PaymentError(string message)
	{
		paymentErrorCallback(message);
	}

	public void ReceiptVerificationResponse(string result)
	{
		receiptVerificationResponseCallback(result);
	}

	public void ReceiptVerificationError(string message)
	{
		receiptVerificationErrorCallback(message);		
	}
}
