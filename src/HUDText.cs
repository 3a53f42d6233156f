/*
 * Camera-facing name label: on Start it falls back to the main camera and shows the parent's name
 * in a child TextMesh, then each frame copies the camera's facing.
 */
using UnityEngine;

public class HUDText : MonoBehaviour {
    public Camera targetCamera;
    public TextMesh textMesh;

    void Start() {
        if (targetCamera == null) {
            targetCamera = Camera.main;
        }
        textMesh = this.transform.GetComponentInChildren<TextMesh>();
        textMesh.text = transform.parent.name;
    }

    void Update() {
        transform.LookAt(transform.position + targetCamera.transform.rotation * Vector3.forward, targetCamera.transform.rotation * Vector3.up);
    }
}
