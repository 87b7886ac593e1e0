// Stand-in for the in-app billing plug-in: there is no store here, so every purchase ends unpaid.
// Purchase raises Fail on the next frame (callers hook dialog handlers around the call, so the
// answer must not come back inside it).
using System;
using System.Collections;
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

	private void Awake()
	{
		Instance = this;
	}

	public void Purchase(string productId, int quantity)
	{
		Debug.Log(string.Format("InAppService: purchase {0} x{1}", productId, quantity));
		StartCoroutine(FailNextFrame(productId));
	}

	private IEnumerator FailNextFrame(string productId)
	{
		yield return null;
		Debug.Log(string.Format("InAppService: {0} failed: {1}", productId, NotAvailableMessage));
		var handler = Fail;
		if (handler != null)
			handler(productId, NotAvailableMessage);
	}
}
