using UnityEngine;

/// <summary>
/// The plane's landing gear: ShowHideLandingGear lowers or raises it by showing or hiding the gear
/// objects.
/// </summary>
public class LandingGearAnimation : MonoBehaviour
{
    private static LandingGearAnimation instance;

    public GameObject[] landingGears;

    private static LandingGearAnimation Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LandingGearAnimation)) as LandingGearAnimation;
            }
            return instance;
        }
    }

    public static void ShowHideLandingGear(LandingGearState state)
    {
        foreach (GameObject landingGear in Instance.landingGears)
        {
            landingGear.SetActive(state == LandingGearState.isShow);
        }
    }
}
