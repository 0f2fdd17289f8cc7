using UnityEngine;

// Controls the camera
public class CameraBehaviour : MonoBehaviour
{
    public float rotationSpeed = 1;
    public float movementSpeed = 1;

    private Transform _camTransform;

    // Keep initial offset between the camera and its pivot
    private Vector3 _forwardDir;
    private Vector3 _rightDir;
    // Use this for initialization
    void Start()
    {
        _camTransform = transform.GetChild(0); // The camera should be the child of this object

        // Vector from the camera to the pivot. It is flattened below so that forward movement
        // never changes height.
        _forwardDir = transform.position - _camTransform.position;

        _rightDir = Vector3.Cross(_forwardDir, new Vector3(0, _camTransform.position.y, 0));

        _forwardDir.y = 0; // Forward direction should only be parallel with the xz plane

    }
    // Update is called once per frame
    void Update()
    {
        _forwardDir = transform.position - _camTransform.position;

        // The sign is flipped relative to Start. Both vectors are recomputed here every frame, so
        // the values set in Start are always overwritten before they are used.
        _rightDir = -Vector3.Cross(_forwardDir, new Vector3(0, _camTransform.position.y, 0));

        _forwardDir.y = 0; // Forward direction should only be parallel with the xz plane

        var rightAxis = Input.GetAxis("Horizontal") * _rightDir.normalized;
        var forwardAxis = Input.GetAxis("Vertical") * _forwardDir.normalized;

        transform.position += (rightAxis + forwardAxis) * (movementSpeed * Time.deltaTime);

        // The pivot is pinned to y = 0 and clamped to the 30..160 square on x and z.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, 30f,160f), 0, Mathf.Clamp(transform.position.z, 30f, 160f));

        var aux = Input.GetAxis("CamRotation");
        // Yaws the pivot by rotationSpeed degrees a second while CamRotation is held.
        transform.Rotate(new Vector3(0, aux * rotationSpeed * Time.deltaTime, 0));

    }
}
