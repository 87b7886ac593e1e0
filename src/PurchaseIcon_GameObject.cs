/*
 * Serializable pair linking a purchase icon value to a prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class PurchaseIcon_GameObject
{
	public PurchaseService.PurchaseIcon PurchaseIcon;
	public GameObject Prefab;
}
