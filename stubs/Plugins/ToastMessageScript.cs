// Stands in for the Android toast plug-in (ToastMessageScript), written from the game's calls. There is no Android
// here: the message is kept in lastMessage and logged.
using UnityEngine;

public class ToastMessageScript : MonoBehaviour
{
    public static string lastMessage;

    public static void MakeToast(string message)
    {
        lastMessage = message;
        Debug.Log("Toast: " + message);
    }
}
