/*
 * On button release, opens the end-screen currency menu for the vehicle that follows the garage's
 * current vehicle.
 */
using UnityEngine;

public class OpenCurrencyEndScreenMenu : ButtonCommand
{
    private VehicleType currentVehicle;
    private VehicleType nextVehicle;
    private IAP.IAPItemID iapID;

    protected override void HandleButtonUp(Button button)
    {
        base.HandleButtonUp(button);

        currentVehicle = Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType;
        // If no next vehicle is found, the release does nothing.
        if(ShowCurrencyPopupAtEndScreen.TryGetNextVehicle(currentVehicle, out nextVehicle))
        {
            CurrencyMenus.OpenEndScreen(nextVehicle);
        }
    }
}
