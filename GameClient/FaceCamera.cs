using UnityEngine;

/*
 * Interesting Script that adjusts attached model rotation to camera rotation.
 */
public class FaceCamera : MonoBehaviour
{
    void Update()
    {
        // Copies the camera's orientation, keeping the object parallel to the view plane.
        transform.rotation = Camera.main.transform.rotation;
    }
}
