using UnityEngine;

/// <summary>
/// On the main camera: drags move the camera while NeedCameraMove, and size is applied as the
/// orthographic size. isMove stays true after a drag until the next mouse-down, so the drag's
/// mouse-up is not taken for a tap.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public bool isMove = false;

    public bool NeedCameraMove = true;

    public float size = 5f;

    public float minSize = 3f;

    public float maxSize = 5f;

    private Vector3 lastMousePosition;

    void Update()
    {
        Camera camera = GetComponent<Camera>();
        camera.orthographicSize = size;

        if (Input.GetMouseButtonDown(0))
        {
            isMove = false;
            lastMousePosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && NeedCameraMove && Input.mousePosition != lastMousePosition)
        {
            Vector3 from = camera.ScreenPointToRay(lastMousePosition).origin;
            Vector3 to = camera.ScreenPointToRay(Input.mousePosition).origin;
            transform.position += new Vector3(from.x - to.x, from.y - to.y, 0);
            lastMousePosition = Input.mousePosition;
            isMove = true;
        }
    }
}
