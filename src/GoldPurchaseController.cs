/*
 * Spends the player's coins, held in GameController, on shop purchases. Each method compares the
 * balance with a price. On success it deducts the price and saves the new total; otherwise it
 * returns NOT_ENOUGH_FUNDS and changes nothing. Item and skin purchases also play a sound through
 * the instance saved in Start and may trigger a rating prompt.
 */
using UnityEngine;

public class GoldPurchaseController : MonoBehaviour
{
	public AudioClip purchaseConfirmed;

	enum PowerUps
	{
		SNOW_MOBILE, 
		SUBMARINE, 
		BUBBLE,
		CANNON, 
		JETPACK,
		SHIELD,
		WINGS,
		SIZE
	}

	enum RegularItems
	{
		EXTRA_LIFE,
		SIZE
	}

	public enum PurchaseStates
	{
		NOT_ENOUGH_FUNDS,
		SUCCESS
	}

	//ITEM INDEXES
	//0 extra life
	private static int[] regularItems = new int[(int)RegularItems.SIZE];


	/// <summary>
	/// Set in Start so the static purchase methods can reach this instance's confirmation sound,
	/// which means Start must run first.
	/// </summary>
	private static GoldPurchaseController self;

	// Use this for initialization
	void Start ()
	{
		// The extra-life price of 500 coins is only filled in once Start runs.
		regularItems[(int)RegularItems.EXTRA_LIFE] = 500;
		self = this;
		
	}
	
	//LIFE COUNT PRICE
	public static PurchaseStates PurchaseLife()
	{
		// An equal balance is enough: with 500 coins a life succeeds and leaves 0. Unlike the
		// other purchases, this plays no sound and requests no rating.
		if (GameController.TotalCoins >= regularItems[(int)RegularItems.EXTRA_LIFE])
		{
			GameController.TotalCoins -= regularItems[(int)RegularItems.EXTRA_LIFE];

			StoredData.SaveData(StoredData.dataTypes.COINS, GameController.TotalCoins);

			return PurchaseStates.SUCCESS;
		}

		//not enough gold
		return PurchaseStates.NOT_ENOUGH_FUNDS;
	}

	//PURCHASE ITEM
	public static PurchaseStates PurchaseItem(int price)
	{
		if (GameController.TotalCoins >= price)
		{
			EasyMobileInit.RequestRate();
			AudioController.PlayOneShot(self.purchaseConfirmed, 1f);

			GameController.TotalCoins -= price;

			StoredData.SaveData(StoredData.dataTypes.COINS, GameController.TotalCoins);

			return PurchaseStates.SUCCESS;
		}

		//not enough gold
		return PurchaseStates.NOT_ENOUGH_FUNDS;
	}

	//PURCHASE PENGUIN SKIN
	public static PurchaseStates PurchasePenguinSkin(string type, int price)
	{


		if (GameController.TotalCoins >= price)
		{
			EasyMobileInit.RequestRate();
			AudioController.PlayOneShot(self.purchaseConfirmed, 1f);

			GameController.TotalCoins -= price;

			StoredData.SaveData(StoredData.dataTypes.COINS, GameController.TotalCoins);

			// Ownership is saved as true under the caller's type string used as the key.
			StoredData.SaveData(type, true);

			return PurchaseStates.SUCCESS;
		}

		//not enough gold
		return PurchaseStates.NOT_ENOUGH_FUNDS;
	}
}
