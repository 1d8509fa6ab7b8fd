using UnityEngine;

/// <summary>
/// An arrow that spins above the ball selected by the active actor
/// </summary>
public class SelectedBallArrow : Singleton<SelectedBallArrow> {

    /// <summary>
    /// Is this arrow visible at the moment?
    /// </summary>
    private bool isActive = false;

    /// <summary>
    /// Current rotation about the y axis in degrees
    /// </summary>
    private float angle = 0f;

    /// <summary>
    /// Position of the unit
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// Hide the arrow at the begining of its livetime
    /// </summary>
    void Start() {
        gameObject.SetActive(false);
        isActive = false;
    }

    /// <summary>
    /// On each frame set its place and turn it a bit
    /// </summary>
    void Update() {
        angle = Utility.ClampAngleDeg(angle + Constants.General.selectedBallArrowRotationSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Euler(0f, angle, 0f);
        transform.position = position;
    }

    /// <summary>
    /// Activity controller
    /// </summary>
    public void SetActive(bool value) {
        if (value != isActive) {
            gameObject.SetActive(value);
            isActive = value;
        }
    }

    /// <summary>
    /// Check if the arrow is visible right now
    /// </summary>
    public bool IsActive() {
        return isActive;
    }
}
