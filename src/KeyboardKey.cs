/*
 * On-screen key whose label and typed text are both the GameObject's name; a click appends that
 * name to the input and enables apply.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyboardKey : MonoBehaviour
{
    public Button apply;
    public Text input;

    void Start ()
    {
        transform.GetChild(0).GetComponent<Text>().text = name;
        GetComponent<Button>().onClick.AddListener(() =>
        {
            apply.interactable = true;
            input.text += name;
        });
    }
}
