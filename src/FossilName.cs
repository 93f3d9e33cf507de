/*
 * Shows a fossil's name in dinoNameText through FixName, which turns exactly "MEGALODON" into its
 * accented form and returns every other name unchanged.
 */
using UnityEngine.UI;
using UnityEngine;

public class FossilName : MonoBehaviour
{
    public Text dinoNameText;

    public void SetName(string name)
    {
        dinoNameText.text = FixName(name);
    }

    public static string FixName(string name)
    {
        string s_name = name;
        switch (name)
        {
            case "MEGALODON":
                s_name = "MEGALODÓN";
                break;
        }

        return s_name;
    }
}
