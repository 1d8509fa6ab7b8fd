using UnityEngine;

/// <summary>
/// A hand that shows the coordinates of the possible stick direction
/// </summary>
public class Hand : Singleton<Hand> {

    /// <summary>
    /// Is this hand visible at the moment?
    /// </summary>
    private bool isActive = false;

    /// <summary>
    /// Position of the unit
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// Hide the hand at the begining of its livetime
    /// </summary>
    void Start() {
        // The object starts hidden so it matches isActive being false.
        gameObject.SetActive(false);
        isActive = false;
    }


    /// <summary>
    /// On each frame set its place and internal rotation
    /// </summary>
    void Update() {
        // The -90 degree pitch lays the marker flat and the yaw follows the camera's latitude, so
        // it faces the viewer whatever the orbit.
        Quaternion rotation = Quaternion.Euler(-90f, Singleton<CameraScript>.Instance.latitude, 0f);
        transform.rotation = rotation;
        transform.position = position;
    }
    /// <summary>
    /// Activity controller
    /// </summary>
    public void SetActive(bool value) {
        // The flag stops repeated SetActive calls on the GameObject when nothing changed.
        if (value != isActive) {
            gameObject.SetActive(value);
            isActive = value;
        }
    }

    /// <summary>
    /// Check if the hand is visible right now
    /// </summary>
    public bool IsActive() {
        return isActive;
    }
}
