/*
 * Holding a button nudges the car camera's target along ButtonAxis by 0.05 local units per frame
 * until the button is released or cancelled. The none axis instead snaps the target to the
 * vehicle's world position. HandleButtonDown starts MoveCoroutine by name, and HandleButtonUp
 * stops it by the same name; the running flag also ends the loop. Visibility follows the remote
 * CAN_DISABLE_GUI flag when initialized and online; offline the object hides.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ParkingGame.Gameplay;
using ParkingGame.Cameras;

public class MoveCameraTargetCommand : MonoBehaviour
{

    public Button button;
    public Direction direction;
    public CameraDirectionAxis ButtonAxis;
    public float moveSpeed;
    public bool running;

    private float lastTime;
    private Vector3 tmpPosition;

    void Awake()
    {
        // Unlike the disconnect button, the button handlers below are wired even when the app
        // isn't initialized or is offline.
        if(ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                HandlePluginManagerIsReady();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        if (button == null)
            button = GetComponent<Button>();

        button.ButtonUp += HandleButtonUp;
        button.ButtonDown += HandleButtonDown;
        // A cancelled press stops movement the same way a release does.
        button.ButtonCancel += HandleButtonUp;
    }

    private void handleGameRestarted()
    {
        StopCoroutine("MoveCoroutine");
    }

    private void HandlePluginManagerIsReady()
    {
        // Shown only when the remote CAN_DISABLE_GUI flag is true; false is the fallback value
        // passed in.
        gameObject.SetActive(PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    private void HandleButtonUp(Button obj)
    {
        running = false;
        // A string-based StopCoroutine stops only coroutines started with the same string, which
        // is why StartCoroutine below also uses the name.
        StopCoroutine("MoveCoroutine");
    }

    private void HandleButtonDown(Button obj)
    {
        // running is set before the coroutine starts so the loop condition holds on its first
        // pass.
        running = true;
        StartCoroutine("MoveCoroutine");
    }

    IEnumerator MoveCoroutine()
    {
        // The loop moves the target once per rendered frame, so speed depends on frame rate: at 60
        // fps a held button moves the target about 3 units per second (60 × 0.05).
        while(running)
        {
            PosOffset(ButtonAxis);

            yield return null;
        }
    }


    /// <summary>
    /// Each axis case reads localPosition, changes one component by 0.05 and writes the result
    /// back; Vector3 is a struct, so the write-back is what actually moves the target.
    /// </summary>
    public void PosOffset(CameraDirectionAxis axis)
    {
        switch (axis)
        {
            case CameraDirectionAxis.Plus_X_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x + 0.05f, tmpPosition.y, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Plus_Y_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y + 0.05f, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Plus_Z_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y, tmpPosition.z + 0.05f);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Minus_X_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x - 0.05f, tmpPosition.y, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Minus_Y_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y - 0.05f, tmpPosition.z);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            case CameraDirectionAxis.Minus_Z_Axis:
                tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y, tmpPosition.z - 0.05f);
                CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                break;
            // This case sets the world position, not the local one, which puts the target at the
            // vehicle's origin.
            case CameraDirectionAxis.none:
                CameraSettingsManager.Instance.CarCamera.target.position = GameManager.Instance.Vehicle.transform.position;
                break;

        }
    }
}
