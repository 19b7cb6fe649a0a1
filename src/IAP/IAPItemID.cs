namespace IAP
{
	/// <summary>
	/// The complete list is sent to the store plugin, so the names are the store's product ids.
	/// </summary>
	public enum IAPItemID
	{
		iap_currency_pack_3k,
		iap_currency_pack_10k,
		iap_currency_pack_25k,
		iap_currency_pack_55k,
		iap_currency_pack_100k,
		iap_unlimited_chances,
		iap_more_time,
		iap_level_Baby,
		iap_level_Kids,
		iap_level_Fun,
		iap_level_all,
		iap_unlock_all_cars,
		iap_deluxe,
		iap_vehicle_1,
		iap_vehicle_2,
		iap_vehicle_3,
		iap_vehicle_4,
		iap_vehicle_5,
		iap_vehicle_6,
		iap_vehicle_7,
		iap_vehicle_8,
		iap_vehicle_9
	}
}
