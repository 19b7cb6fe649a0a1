/*
 * On button release, opens the common currency menu for the configured vehicle type.
 */
using UnityEngine;

public class OpenCurrencyCommonMenu : ButtonCommand
{
    public VehicleType vehicleType;

    protected override void HandleButtonUp(Button button)
    {
        base.HandleButtonUp(button);

        CurrencyMenus.OpenCommon(vehicleType);
    }
}
