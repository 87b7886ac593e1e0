// Stand-in for the in-app billing plug-in: there is no store here, so every purchase ends unpaid.
// Purchase raises Fail on the next frame (callers hook dialog handlers around the call, so the
// answer must not come back inside it). Only a test may make a purchase succeed, through
// CompleteForTest.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InAppService : MonoBehaviour
{
	private const string NotAvailableMessage = "Billing is not available";

	public static InAppService Instance { get; private set; }

	/// <summary>productId, message</summary>
	public event Action<string, string> Cancel;
	/// <summary>productId, error message</summary>
	public event Action<string, string> Fail;
	/// <summary>productId, receipt, purchase data</summary>
	public event Action<string, string, object> Success;

	private readonly List<string> _pending = new List<string>();

	private void Awake()
	{
		Instance = this;
	}

	public void Purchase(string productId, int quantity)
	{
		Debug.Log(string.Format("InAppService: purchase {0} x{1}", productId, quantity));
		_pending.Add(productId);
		StartCoroutine(FailNextFrame(productId));
	}

	private IEnumerator FailNextFrame(string productId)
	{
		yield return null;
		// A test's CompleteForTest may have settled it meanwhile.
		if (!_pending.Remove(productId))
			yield break;
		Debug.Log(string.Format("InAppService: {0} failed: {1}", productId, NotAvailableMessage));
		var handler = Fail;
		if (handler != null)
			handler(productId, NotAvailableMessage);
	}

	/// <summary>
	/// For tests only (nothing in the game or host calls it): raises Success for productId now and
	/// drops a pending failure of the same product.
	/// </summary>
	public void CompleteForTest(string productId, string receipt = "test-receipt", object data = null)
	{
		_pending.Remove(productId);
		var handler = Success;
		if (handler != null)
			handler(productId, receipt, data);
	}
}
