using UnityEngine;

public class Ball : MonoBehaviour {

    public int id;
    public Vector3 position;
    public Vector3 velocity;
    public Vector3 curve;
    public float slideDistance;
    public bool isActive;
    public bool isVisible;
    public DedicatedForActor dedicatedForActor;

    /// <summary>
    /// A ball counts as moving while its planar velocity or its leftover spin is above tiny
    /// thresholds; the vertical parts are ignored.
    /// </summary>
    public bool IsMoving()
    {
        return Mathf.Abs(velocity.x) + Mathf.Abs(velocity.z) > Constants.General.deltaError || Mathf.Abs(curve.x) + Mathf.Abs(curve.z) > 0.00001f;
    }

    /// <summary>
    /// Only the cue ball (id 0) carries spin. After a collision, spin is scaled by 120 into
    /// velocity and then cleared, so it applies only once.
    /// </summary>
    public void ApplyCurve()
    {
        if (id != 0)
            return;

        velocity = new Vector3(velocity.x + Constants.Physic.curvePostCollisionMultiplier * curve.x, velocity.y + Constants.Physic.curvePostCollisionMultiplier * curve.y, velocity.z + Constants.Physic.curvePostCollisionMultiplier * curve.z);
        curve = Vector3.zero;
        slideDistance = 0.0f;
    }

    /// <summary>
    /// Marks this ball as the one chosen for the next shot: the selected ball arrow is shown at
    /// it, moved by x along the table and y up.
    /// </summary>
    public void SelectNewPosition(int x, float y)
    {
        Singleton<SelectedBallArrow>.Instance.position = position + new Vector3(x, y, 0.0f);
        Singleton<SelectedBallArrow>.Instance.SetActive(true);
    }
}
