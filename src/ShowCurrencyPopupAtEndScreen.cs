using IAP;

/// <summary>
/// The garage order of the vehicles, which the end screen follows to offer the next vehicle.
/// </summary>
public static class ShowCurrencyPopupAtEndScreen
{
    /// <summary>
    /// Position i holds the vehicle LoadNewCarLevelCommand.enumToActualOrder places at i.
    /// </summary>
    public static readonly VehicleType[] VehicleTypesOrder = new VehicleType[]
    {
        VehicleType.Vehicle7,
        VehicleType.Vehicle6,
        VehicleType.Vehicle5,
        VehicleType.Vehicle0,
        VehicleType.Vehicle3,
        VehicleType.Vehicle2,
        VehicleType.Vehicle4,
        VehicleType.Vehicle1,
        VehicleType.Vehicle8,
        VehicleType.Vehicle9
    };

    /// <summary>
    /// False when the vehicle is the last in the order or not in it.
    /// </summary>
    public static bool TryGetNextVehicle(VehicleType vehicleType, out VehicleType nextVehicleType)
    {
        int index = System.Array.IndexOf(VehicleTypesOrder, vehicleType);

        if (index >= 0 && index + 1 < VehicleTypesOrder.Length)
        {
            nextVehicleType = VehicleTypesOrder[index + 1];
            return true;
        }

        nextVehicleType = (VehicleType)(-1);
        return false;
    }

    /// <summary>
    /// The position of the last vehicle in the order that is free or bought.
    /// </summary>
    public static int LatestUnlockedVehicleIndex()
    {
        int latest = -1;

        for (int i = 0; i < VehicleTypesOrder.Length; i++)
        {
            IAPItemID iapID;

            if (!IAPStoreData.vehiclesToIAPsMap.TryGetValue(VehicleTypesOrder[i], out iapID) ||
                StoreManager.Instance.ItemOrDependenciesPurchaseCheck(iapID))
            {
                latest = i;
            }
        }

        return latest;
    }
}
