// Stand-in for the billing plugin (star packs, paid score sending, nickname input). It offers the
// four star packs, but every purchase answers UNPAID, a frame later, through the buyer's
// OnSmsArrived. Only a test may set AnswerPaid to make it answer paid. Calls are recorded.
using System.Collections.Generic;
using UnityEngine;

public class WrapperPurchaseControllerBehaviour : MonoBehaviour
{
	public struct PurchasableItem
	{
		public bool isValid;
		public int quanitity;
		public string price;
	}

	public static bool AnswerPaid;
	public static List<string> Calls = new List<string>();

	System.Action pendingAnswer;

	public PurchasableItem[] getPurchasableItemsStruct()
	{
		int[] counts = { Prices.StarPack1Count, Prices.StarPack2Count, Prices.StarPack3Count, Prices.StarPack4Count };
		string[] prices = { "0.99$", "2.99$", "9.99$", "19.99$" };
		PurchasableItem[] items = new PurchasableItem[4];
		for (int i = 0; i < 4; i++)
		{
			items[i].isValid = true;
			items[i].quanitity = counts[i];
			items[i].price = prices[i];
		}
		return items;
	}

	public void buyItem(int index)
	{
		Calls.Add("buyItem " + index);
		bool paid = AnswerPaid;
		pendingAnswer = delegate
		{
			ShopStarsMenuEventCallback shop = (ShopStarsMenuEventCallback)FindObjectOfType(typeof(ShopStarsMenuEventCallback));
			if (shop != null)
				shop.OnSmsArrived(paid);
		};
	}

	public void sendScore()
	{
		Calls.Add("sendScore");
		bool paid = AnswerPaid;
		pendingAnswer = delegate
		{
			SummaryBehaviour summary = (SummaryBehaviour)FindObjectOfType(typeof(SummaryBehaviour));
			if (summary != null)
				summary.OnSmsArrived(paid);
		};
	}

	public string GetHighscorePrice()
	{
		return "0.99$";
	}

	public void showNickInput()
	{
		Calls.Add("showNickInput");
	}

	public void hideNickInput()
	{
		Calls.Add("hideNickInput");
	}

	public void hideNickInputSaveNick()
	{
		Calls.Add("hideNickInputSaveNick");
	}

	void Update()
	{
		if (pendingAnswer != null)
		{
			System.Action answer = pendingAnswer;
			pendingAnswer = null;
			answer();
		}
	}
}
