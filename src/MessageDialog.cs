/*
 * Dialog that shows a message and hides itself when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDialog : MonoBehaviour {

    void Start()
    {
    }

    void Update()
    {
    }

    //---------------------------------------------

    public Text messageText;

    public void OnCloseBtn(Button button)
    {
        gameObject.SetActive(false);
    }

    public void Show(string message)
    {
        // Activating before setting the text lets a hidden dialog be reused for each new message.
        gameObject.SetActive(true);
        messageText.text = message;
    }
}
