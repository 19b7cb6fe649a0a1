/*
 * Switches its own GameObject on or off according to whether the store is initialized. It is
 * active when that matches stateWithStoreInitialized and inactive otherwise. The state is
 * re-evaluated on Awake before application initialization, when initialization finishes, when the
 * store initializes, and on each OnEnable.
 */
using UnityEngine;

public class ShowElementWithStoreInitialized : MonoBehaviour
{
    public bool stateWithStoreInitialized;

    protected void Awake()
    {
        // Subscribed in Awake and removed only in OnDestroy, so the handler can switch the object
        // back on while it is inactive.
        IAP.StoreManager.Instance.StoreInitialized += HandleStoreInitialized;
        if (ApplicationInitialization.IsInitialized)
        {
            Init();
        }
        else
        {
            SetState();
            ApplicationInitialization.InitializedEvent += Init;
        }
    }

    protected void OnEnable()
    {
        SetState();
    }

    void HandleStoreInitialized()
    {
        SetState();
    }

    protected void OnDestroy()
    {
        if (IAP.StoreManager.Instance != null)
        {
            IAP.StoreManager.Instance.StoreInitialized -= HandleStoreInitialized;
        }
        ApplicationInitialization.InitializedEvent -= Init;
    }

    void Init()
    {
        // Unsubscribes first, so this runs only once.
        ApplicationInitialization.InitializedEvent -= Init;
        SetState();
    }


    void SetState()
    {
        if (IAP.StoreManager.Instance.IsInitialized)
        {
            gameObject.SetActive(stateWithStoreInitialized);
        }
        else
        {
            gameObject.SetActive(!stateWithStoreInitialized);
        }
    }
}
