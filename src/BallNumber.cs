/*
 * Shows a ball's number as a GUIText label that follows its parent ball on screen; a static helper
 * shows or hides every label at once.
 */
using UnityEngine;

public class BallNumber : MonoBehaviour {

    public int ballNumberText;
    private Vector3 offset = new Vector3(0.0f, 0.15f, 0.0f);

    void Start()
    {
        gameObject.GetComponent<GUIText>().text = ballNumberText.ToString();
    }

    void LateUpdate()
    {
        if (Camera.main != null)
            gameObject.transform.position = Camera.main.WorldToViewportPoint(gameObject.transform.parent.position + offset);
    }

    public static void SetBallNumbersEnabled(bool value)
    {
        GameObject[] balls = Singleton<Game>.Instance.ballObjects;

        // Index 0 is skipped. Every other ball must have a child with the ballNumber name, or
        // FindChild returns null.
        for (int i = 1; i < Constants.Ball.maxBalls; i++)
        {
            balls[i].transform.FindChild(Constants.Tags.ballNumber).gameObject.SetActive(value);
        }
    }
}
