/*
 * Turns raw mouse motion into a smoothed look rotation and zooms the camera from two input
 * buttons. Update sums smoothed mouse deltas in _mouseAbsolute, clamps the sum, and rebuilds
 * rotations from the orientations Start recorded instead of adding to the current rotation. Yaw
 * goes to characterBody when it is set, and to this transform otherwise.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Simple Smooth Mouse Look")]
public class SimpleSmoothMouseLook: MonoBehaviour
{

    Vector2 _mouseAbsolute;
    Vector2 _smoothMouse;

    public Vector2 clampInDegrees = new Vector2(360, 180);

    public Vector2 sensitivity = new Vector2(2, 2);
    public Vector2 smoothing = new Vector2(3, 3);

    public bool lockCursor;

    public Vector2 targetDirection;
    public Vector2 targetCharacterDirection;

    public GameObject characterBody;

    public int LargestFOV = 100, SmallesFOV = 30;

    // Assign this if there's a parent object controlling motion, such as a Character Controller.
    // Yaw rotation will affect this object instead of the camera if set.

    void Start() {
        targetDirection = transform.localRotation.eulerAngles;
        
        if (characterBody)
            targetCharacterDirection = characterBody.transform.localRotation.eulerAngles;
    }

    void Update() {
        if (lockCursor) {
            Cursor.lockState = CursorLockMode.Locked;
        }
        Quaternion targetOrientation = Quaternion.Euler(targetDirection);
        Quaternion targetCharacterOrientation = Quaternion.Euler(targetCharacterDirection);


        var mouseDelta = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
        // Example with the defaults: a raw delta of 1 becomes 1*2*3 = 6, and the Lerp below with t
        // = 1/3 then gives 2, 3.33, 4.22 on steady frames, nearing 6.
        mouseDelta = Vector2.Scale(mouseDelta, new Vector2(sensitivity.x * smoothing.x, sensitivity.y * smoothing.y));
        _smoothMouse.x = Mathf.Lerp(_smoothMouse.x, mouseDelta.x, 1f / smoothing.x);
        _smoothMouse.y = Mathf.Lerp(_smoothMouse.y, mouseDelta.y, 1f / smoothing.y);
        _mouseAbsolute += _smoothMouse;

        // A limit of 360 or more leaves the axis free; the default y limit of 180 keeps pitch
        // within -90..90.
        if (clampInDegrees.x < 360)
            _mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x * 0.5f, clampInDegrees.x * 0.5f);

        if (clampInDegrees.y < 360)
            _mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y * 0.5f, clampInDegrees.y * 0.5f);

        // Pitch turns about the starting orientation's right axis and is negated so that a
        // positive mouse-Y total tilts upward.
        Quaternion xRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, targetOrientation * Vector3.right);
        transform.localRotation = xRotation * targetOrientation;

        Camera camera = GetComponent<Camera>();
        
        if (RW.Input.GetButton("cameraZoomIn"))
        {
            // Each frame the button is held moves the field of view by one degree, kept within
            // SmallesFOV..LargestFOV.
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - 1, SmallesFOV, LargestFOV);
        }
        if (RW.Input.GetButton("cameraZoomOut"))
        {
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView + 1, SmallesFOV, LargestFOV);
        }

        if (characterBody) {
            Quaternion yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, Vector3.up);
            characterBody.transform.localRotation = yRotation * targetCharacterOrientation;
        } else {
            // World up is expressed in local terms and applied on the right, so yaw turns around
            // the vertical even while the camera is pitched.
            Quaternion yRotation = Quaternion.AngleAxis(_mouseAbsolute.x, transform.InverseTransformDirection(Vector3.up));
            transform.localRotation *= yRotation;
        }
	}
}
