using UnityEngine;
using ParkingGame;
using System.Linq;

[RequireComponent(typeof(BoundsObject))]
[RequireComponent(typeof(Grid))]
public class PlaceChildrenReorderedOnGrid : MonoBehaviour
{
	#region Inspector properties

	public BoundsObject boundsObject;
	public RemoteParamName remoteOrderKey = RemoteParamName.GAME_MODE_BUTTONS_ORDER;

	#endregion

    #region Private components

    private Grid grid;

	#endregion

	#region Setup methods

	void Start()
	{
		//grid settings
		grid = GetComponent<Grid>();
        boundsObject = GetComponent<BoundsObject>();

        // The remote order is only read after initialization, so setup waits for the event when it
        // has not fired yet.
        if (ApplicationInitialization.IsInitialized) {
            SetupGrid();
        } else {
            ApplicationInitialization.InitializedEvent += HandleInitializedEvent;
        }
	}

    void OnDestroy() {
        ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;
    }

    void HandleInitializedEvent() {
        // Unsubscribes first so the grid is filled only once.
        ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;

        SetupGrid();
    }

    void SetupGrid() {
        //get children and set them up on the grid
        BoundsObject [] boundsObjects = GetComponentsInChildren<BoundsObject>().Where(x => x != boundsObject).OrderBy(x => x.name).ToArray();

        //get the current order from the remote
        int [] remoteNewOrder = PluginManagerUtil.GetRemoteParamIntArray(remoteOrderKey);

        // Remote values are 1-based positions into the name-sorted list; out-of-range and repeated
        // entries are dropped.
        if (remoteNewOrder != null)
        {
            //filter to make sure duplicated values don't exist and there's no value over the button count
            remoteNewOrder = remoteNewOrder
			.Where(x => x > 0 && x <= boundsObjects.Length)
			.Distinct().ToArray();
        }

        //if the number of remote indexes is equals to the number of buttons then it's safe to reorder
        if (remoteNewOrder != null && remoteNewOrder.Length == boundsObjects.Length)
        {
            // Reorders only when every button is named exactly once; any gap keeps the name order.
            BoundsObject [] newObjectArray = new BoundsObject[boundsObjects.Length];

            for (int i = 0; i < boundsObjects.Length; i++)
            {
                newObjectArray [i] = boundsObjects [remoteNewOrder [i] - 1];
            }

            boundsObjects = newObjectArray;
        }

        if (boundsObjects.Length > 0)
        {
            grid.GridCellSize = boundsObjects [0].Bounds;
        }

        // The grid fills this object's own bounds, which is why it is left out of the children
        // list.
        grid.GridBounds = boundsObject.Bounds;

        foreach (var boundObject in boundsObjects)
        {
            if (boundObject.gameObject.activeInHierarchy)
                grid.AddElement(boundObject.gameObject);
        }
    }
	#endregion
}
