using UnityEngine;

/// <summary>
/// An arrow above the hole selected by the active actor
/// </summary>
public class SelectedHoleArrow : Singleton<SelectedHoleArrow> {

    /// <summary>
    /// Is this arrow visible at the moment?
    /// </summary>
    private bool isActive = false;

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
    /// On each frame set its place
    /// </summary>
    void Update() {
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
}
