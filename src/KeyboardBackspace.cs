/*
 * On-screen backspace key; the apply button starts out disabled. Each click removes the last
 * character of the input text, and disables apply when only one character was left.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyboardBackspace : MonoBehaviour
{
    public Button apply;
    public Text input;

    void Start ()
    {
        apply.interactable = false;

        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!string.IsNullOrEmpty(input.text))
            {
                if (input.text.Length < 2)
                {
                    apply.interactable = false;
                }

                input.text = input.text.Remove(input.text.Length - 1);
            }
        });
    }
}
