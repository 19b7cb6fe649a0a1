/*
 * Downloads car settings text, and trailer settings text when there is a trailer, and caches it in
 * static fields. It then feeds that text to a UnityCarSettingsProcessor for the scene's Car and
 * the GameManager's trailer. LoadCarWWW runs a coroutine on the instance registered in Awake; on
 * success it caches the text and calls the callback with null, otherwise with an error message.
 * One LoadCar overload applies the cache and the other applies strings passed in, so every static
 * entry point needs an awakened instance.
 */
using System;
using System.Collections;
using UnityEngine;

using ParkingGame.Gameplay;

public class SettingsLoader : MonoBehaviour
{
    static Car car;

    /// <summary>
    /// Looks up the first Car in the scene on first use and reuses it afterwards.
    /// </summary>
    private static Car Car
    {
        get
        {
            if (car == null)
            {
                car = (Car)FindObjectOfType(typeof(Car));
            }
            return car;
        }
    }

    public static readonly string trailerAppendix = "_trailer";
    private static string settingsData;
    private static string settingsDataTrailer;

    private static SettingsLoader instance;

    private static readonly string levelURL = "http://www.carsettings.example/AdManager/CarSettings/";

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// For "truck" this returns "truck_trailer", which is then fetched as "truck_trailer.txt".
    /// </summary>
    public string GetTrailerFileName(string name)
    {
        return name + trailerAppendix;
    }

    #region XML
    public static void LoadCar(string name, bool forceSettingsReload)
    {
        // Cached text is applied only when a download has stored it and no reload is requested;
        // otherwise nothing happens.
        if (settingsData != null && !forceSettingsReload)
        {
            instance.LoadFromData();
        }
    }
    #endregion

    public static void LoadCar(string carData, string trailerData)
    {
        if (!string.IsNullOrEmpty(carData))
        {
            instance.LoadFromData(carData, trailerData);
        }
    }


    private void LoadFromData()
    {
        LoadFromData(settingsData, settingsDataTrailer);
    }

    private void LoadFromData(string carData, string trailerData)
    {
        UnityCarSettingsProcessor xmlUtility = new UnityCarSettingsProcessor();

        CarDynamics carDynamics = Car.GetComponent<CarDynamics>();
        if (carDynamics != null)
        {
            xmlUtility.LoadSetting(carData, carDynamics);
        }

        // Trailer settings are applied only when the game has a trailer and trailer text was
        // given.
        if (GameManager.Instance.Trailer != null && trailerData != null)
        {
            CarDynamics trailerCarDinamics = GameManager.Instance.Trailer.GetComponent<CarDynamics>();
            xmlUtility.LoadSetting(trailerData, trailerCarDinamics);
        }
    }

    #region WWW
    public static void LoadCarWWW(string name, Action<string> downloadCallback)
    {
        instance.StartCoroutine(LoadCarSettingsWWW(name, downloadCallback));
    }

    static IEnumerator LoadCarSettingsWWW(string carName, Action<string> downloadCallback)
    {
        Debug.Log("START REQUEST:" + levelURL + carName + ".txt");
        WWW www = new WWW(levelURL + carName + ".txt");

        yield return www;

        // The trailer request starts only after the car request has finished, so the two downloads
        // run one after another.
        WWW wwwTrailer = null;
        if (GameManager.Instance.Trailer != null)
        {
            wwwTrailer = new WWW(levelURL + instance.GetTrailerFileName(carName) + ".txt");

            yield return wwwTrailer;
        }

        // Only a car download error counts as failure. A failed trailer download leaves
        // settingsDataTrailer at its previous value, and the callback still gets null.
        if (string.IsNullOrEmpty(www.error))
        {
            settingsData = www.text;
            if (GameManager.Instance.Trailer != null && string.IsNullOrEmpty(wwwTrailer.error))
            {
                settingsDataTrailer = wwwTrailer.text;
            }
            downloadCallback(null);
        }
        else
        {
            downloadCallback("CAR SETTING\nNOT FOUND");
        }
    }
    #endregion
}
