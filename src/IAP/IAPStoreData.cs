using System.Collections.Generic;

namespace IAP
{
	/// <summary>
	/// The store's tables: coin prices, what each purchase contains and what unlocks what.
	/// </summary>
	public static class IAPStoreData
	{
		/// <summary>
		/// Coin price of one piece of a game item.
		/// </summary>
		public static readonly Dictionary<GameItemID, int> gameItemCurrencyCost = new Dictionary<GameItemID, int>
		{
			{ GameItemID.continue_level, 1000 }
		};

		/// <summary>
		/// Coin price of the items that can be bought with coins: the vehicles, dearer along the
		/// garage order.
		/// </summary>
		public static readonly Dictionary<IAPItemID, int> iapCurrencyCost = new Dictionary<IAPItemID, int>
		{
			{ IAPItemID.iap_vehicle_1, 5000 },
			{ IAPItemID.iap_vehicle_2, 10000 },
			{ IAPItemID.iap_vehicle_3, 15000 },
			{ IAPItemID.iap_vehicle_4, 20000 },
			{ IAPItemID.iap_vehicle_5, 25000 },
			{ IAPItemID.iap_vehicle_6, 30000 },
			{ IAPItemID.iap_vehicle_7, 35000 },
			{ IAPItemID.iap_vehicle_8, 40000 },
			{ IAPItemID.iap_vehicle_9, 45000 }
		};

		/// <summary>
		/// Purchases that also grant the item.
		/// </summary>
		public static readonly Dictionary<IAPItemID, IAPItemID[]> iapUnlockDependencies = new Dictionary<IAPItemID, IAPItemID[]>
		{
			{ IAPItemID.iap_unlimited_chances, new IAPItemID[] { IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_more_time, new IAPItemID[] { IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_level_Baby, new IAPItemID[] { IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_level_Kids, new IAPItemID[] { IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_level_Fun, new IAPItemID[] { IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_level_all, new IAPItemID[] { IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_unlock_all_cars, new IAPItemID[] { IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_1, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_2, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_3, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_4, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_5, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_6, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_7, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_8, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } },
			{ IAPItemID.iap_vehicle_9, new IAPItemID[] { IAPItemID.iap_unlock_all_cars, IAPItemID.iap_deluxe } }
		};

		/// <summary>
		/// The purchases that can be bought again and again, with their pack size.
		/// </summary>
		public static readonly Dictionary<IAPItemID, int> consumablePackSize = new Dictionary<IAPItemID, int>
		{
			{ IAPItemID.iap_currency_pack_3k, 1 },
			{ IAPItemID.iap_currency_pack_10k, 1 },
			{ IAPItemID.iap_currency_pack_25k, 1 },
			{ IAPItemID.iap_currency_pack_55k, 1 },
			{ IAPItemID.iap_currency_pack_100k, 1 }
		};

		/// <summary>
		/// Coins a pack adds.
		/// </summary>
		public static readonly Dictionary<IAPItemID, int> iapCurrencyPacks = new Dictionary<IAPItemID, int>
		{
			{ IAPItemID.iap_currency_pack_3k, 3000 },
			{ IAPItemID.iap_currency_pack_10k, 10000 },
			{ IAPItemID.iap_currency_pack_25k, 25000 },
			{ IAPItemID.iap_currency_pack_55k, 55000 },
			{ IAPItemID.iap_currency_pack_100k, 100000 }
		};

		/// <summary>
		/// Game items a pack adds.
		/// </summary>
		public static readonly Dictionary<IAPItemID, IAPGameItemPackData[]> iapGameItemPacks = new Dictionary<IAPItemID, IAPGameItemPackData[]>();

		/// <summary>
		/// The purchase that unlocks each vehicle; the first vehicle of the garage order is free.
		/// </summary>
		public static readonly Dictionary<VehicleType, IAPItemID> vehiclesToIAPsMap = new Dictionary<VehicleType, IAPItemID>
		{
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[1], IAPItemID.iap_vehicle_1 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[2], IAPItemID.iap_vehicle_2 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[3], IAPItemID.iap_vehicle_3 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[4], IAPItemID.iap_vehicle_4 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[5], IAPItemID.iap_vehicle_5 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[6], IAPItemID.iap_vehicle_6 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[7], IAPItemID.iap_vehicle_7 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[8], IAPItemID.iap_vehicle_8 },
			{ ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[9], IAPItemID.iap_vehicle_9 }
		};

		/// <summary>
		/// Items that the player's stars unlock, with the stars needed: the difficulty packs, which
		/// the game-mode menu offers, for a third, two thirds and all of the stars of a vehicle's
		/// five missions.
		/// </summary>
		public static readonly Dictionary<IAPItemID, int> starRequirements = new Dictionary<IAPItemID, int>
		{
			{ IAPItemID.iap_level_Kids, 5 },
			{ IAPItemID.iap_level_Fun, 10 },
			{ IAPItemID.iap_level_Baby, 15 }
		};

		/// <summary>
		/// Question popups asked before a purchase, by item id; items without one are bought
		/// straight away.
		/// </summary>
		public static readonly Dictionary<string, PopupContent> popupQuestions = new Dictionary<string, PopupContent>();
	}
}
