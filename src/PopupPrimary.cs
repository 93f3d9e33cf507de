/*
 * Primary quest popup: SetMessage reads the child named "Message", shows the text in upper case
 * and keeps the original in message.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPrimary : PopupAbstract {

    public override void SetMessage(string message)
    {
        messageText = transform.Find("Message").GetComponent<Text>();
        messageText.text = message.ToUpper();
        this.message = message;
    }

    public override void OnCloseButton()
    {
        if (ClosedPopUp != null)
        {
            ClosedPopUp(this);
        }
    }

    
}
