using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Applies a car settings text to a UnityCar car. Each line sets one public field of a component on
/// the car, named by the component's type and the field path, e.g. "Drivetrain.maxPower = 210" or
/// "Axles.frontAxle.maxSteeringAngle = 30". Lines without "=" are skipped. The axle settings are
/// then passed on to the wheels.
/// </summary>
public class UnityCarSettingsProcessor
{
    public void LoadSetting(string text, CarDynamics carDynamics)
    {
        foreach (string line in text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator < 0)
            {
                continue;
            }

            string[] path = line.Substring(0, separator).Trim().Split('.');
            object target = carDynamics.GetComponent(path[0]);
            FieldInfo field = null;
            for (int i = 1; i < path.Length && target != null; i++)
            {
                field = target.GetType().GetField(path[i]);
                if (field == null)
                {
                    target = null;
                }
                else if (i < path.Length - 1)
                {
                    target = field.GetValue(target);
                }
            }

            if (target == null || field == null)
            {
                Debug.LogWarning("Unknown car setting: " + line.Trim());
                continue;
            }

            string value = line.Substring(separator + 1).Trim();
            field.SetValue(target, field.FieldType.IsEnum
                ? Enum.Parse(field.FieldType, value)
                : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
        }

        carDynamics.SetWheelsParams();
        carDynamics.SetBrakes();
    }
}
