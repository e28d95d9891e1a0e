using UnityEngine;

public class MegaRampFinishedPoint : MonoBehaviour
{
    // The camera that EndCamera hands back to.
    public Camera mainCamera;
}
