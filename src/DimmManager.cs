using System;
using UnityEngine;

/// <summary>
/// Fades screen dimmers in and out. Each DimmLayer has an object with a GameObjectAnimation
/// (layers, in DimmLayer order) that is shown while its layer is on.
/// </summary>
public class DimmManager : MonoBehaviour
{
    public GameObjectAnimation[] layers;

    private static DimmManager instance;
    private bool[] layerEnabled;

    public static DimmManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(DimmManager)) as DimmManager;
            }

            return instance;
        }
    }

    public event Action DimmerEnabled;
    public event Action DimmerDisabled;

    private void Awake()
    {
        layerEnabled = new bool[layers.Length];
        foreach (var layer in layers)
        {
            layer.AnimationFinished += HandleAnimationFinished;
        }
    }

    /// <summary>
    /// DimmerEnabled is raised when the layer is fully shown: at once without animation, else when
    /// its animation ends.
    /// </summary>
    public void EnableDimm(bool animate, DimmLayer dimmLayer)
    {
        var layer = layers[(int)dimmLayer];
        layerEnabled[(int)dimmLayer] = true;
        layer.gameObject.SetActive(true);
        layer.Stop();

        if (animate)
        {
            layer.Play();
        }
        else
        {
            layer.SetLastFrame();
            OnDimmerEnabled();
        }
    }

    /// <summary>
    /// The layer is hidden and DimmerDisabled raised once it has faded out.
    /// </summary>
    public void DisableDimm(bool animate, DimmLayer dimmLayer)
    {
        var layer = layers[(int)dimmLayer];
        layerEnabled[(int)dimmLayer] = false;

        layer.Stop();

        if (animate && layer.gameObject.activeInHierarchy)
        {
            layer.PlayReverse();
        }
        else
        {
            layer.Rewind();
            layer.gameObject.SetActive(false);
            OnDimmerDisabled();
        }
    }

    private void HandleAnimationFinished(GameObjectAnimation layer)
    {
        if (layerEnabled[Array.IndexOf(layers, layer)])
        {
            OnDimmerEnabled();
        }
        else
        {
            layer.gameObject.SetActive(false);
            OnDimmerDisabled();
        }
    }

    private void OnDimmerEnabled()
    {
        if (DimmerEnabled != null)
        {
            DimmerEnabled();
        }
    }

    private void OnDimmerDisabled()
    {
        if (DimmerDisabled != null)
        {
            DimmerDisabled();
        }
    }
}
