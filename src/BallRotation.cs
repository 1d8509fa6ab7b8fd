/*
 * Spins a ball's mesh to match how far it has rolled across the table since the last frame.
 */
using UnityEngine;

public class BallRotation : MonoBehaviour {

    private Vector3 previousPosition;
    private Quaternion previousRotation;

	// Use this for initialization
	void Start () {
        // A random starting orientation keeps the balls from all showing the same face.
        previousRotation = Quaternion.Euler(new Vector3(Random.Range(0.0f, 90.0f), Random.Range(0.0f, 90.0f), Random.Range(0.0f, 90.0f)));
        previousPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        float deltaX = transform.position.x - previousPosition.x;
        float deltaZ = transform.position.z - previousPosition.z;
        // This is distance over circumference times 360 degrees. With meshRadius 0.075, rolling
        // π·0.075 ≈ 0.236 units turns the ball 180 degrees.
        float angle = 180.0f * Mathf.Sqrt(deltaX * deltaX + deltaZ * deltaZ) / (Mathf.PI * Constants.Ball.meshRadius);
        // The axis (dz, 0, -dx) lies flat and at right angles to the motion, so the ball rolls
        // forward. Multiplying on the left applies the step in world space.
        previousRotation = Quaternion.AngleAxis(angle, new Vector3(deltaZ, 0, -deltaX)) * previousRotation;
        transform.rotation = previousRotation;
        previousPosition = transform.position;
	}
}
