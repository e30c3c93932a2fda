using UnityEngine;

// The camera events of RtsControls.
public delegate void OnCameraPanEventHandler(Vector3 pan);
public delegate void OnCameraRotateEventHandler(float rotation);
public delegate void OnCameraZoomEventHandler(float zoom);
