/*
 * Plays a short end camera sequence: camera1 shows for three seconds, then the main camera held by
 * megaRampFinished is enabled and both cutaway cameras are turned off.
 */
using UnityEngine;

public class EndCamera : MonoBehaviour
{
    public Transform target;
    public Camera mainCamera;
    public GameObject camera1, camera2;

    public MegaRampFinishedPoint megaRampFinished;

    // Start is called before the first frame update
    void Start()
    {
        camera1.SetActive(true);
        // Invoke looks the method up by its string name, so renaming MainCameraOn breaks this
        // silently.
        Invoke("MainCameraOn", 3);
    }

    void Camera2On()
    {
        camera2.SetActive(true);
        camera1.SetActive(false);
        Invoke("MainCameraOn", 1);
    }

    void MainCameraOn()
    {
        // Enables the camera referenced by megaRampFinished, not this class's own mainCamera
        // field.
        megaRampFinished.mainCamera.enabled = true;

        camera2.SetActive(false);
        camera1.SetActive(false);
    }
}
