/*
 * Builds the banner text from the Location components under navigationPoints. It lists only
 * locations marked unlocked in saved progress and stops at the one named MUSEO. Awake finds the
 * _bg/_text child, and Start builds the text, starts it scrolling and animates the widget in.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeatherWidget : MonoBehaviour
{
    [Header("Settings")]
    public Transform navigationPoints;
    Transform _transform;
    Text _text;

    // Use this for initialization
    void Awake()
    {
        _transform = this.transform;
        Transform background = _transform.Find("_bg");
        _text = background.Find("_text").GetComponent<Text>();
    }

    void Start()
    {
       GetLocationWeathers();
        GUIAnimSystem.Instance.MoveIn(_transform,true);  //Animate the background in
    }

    void GetLocationWeathers()
    {
        // The saved flags are read by child order.
        bool[] locationsList = SaveProgress.GetLocationsList();
        Location l;
        int index = 0;
        string text = null;
        string temp = null;
        foreach (Transform t in navigationPoints)
        {
            l = t.gameObject.GetComponent<Location>();
            if (l.Name == "MUSEO")
                break;
            // index counts every child before MUSEO, locked or not, so saved flags must follow
            // child order.
            if (locationsList[index])
            {

                temp = l.Name + " - " + l.Temperature + " C / " + l.Weather;

                // text starts as null, and C# treats null as empty in concatenation. If no
                // location is unlocked, text stays null.
                text = text + temp + " ... ";
            }
            index++;
        }
        UpdateText(text);
    }

    void UpdateText(string newText)
    {
        _text.text = newText;
        StartScrolling();
    }

    //Called to start this text scrolling (this is needed so we can delay the scrolling until the background is in position
    public void StartScrolling()
    {
        // ScrollWeather must be on the same object as _text.
        _text.transform.GetComponent<ScrollWeather>().StartScrolling();
    }
}
