// Stand-in for the billing plug-in, which can't be had here: nothing is ever bought, so every item
// answers unpaid, and opening the store only says so.
using System;
using UnityEngine;

public class Store : MonoBehaviour
{
	public virtual bool HasPurchasedItem(string item) { return false; }

	public void OpenStore(string item) { Console.WriteLine("Store: opened for " + item + " (no purchase completes here)"); }
}
