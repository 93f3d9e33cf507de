/*
 * Shows a touched location's weather. It first turns rain off and fades the cloud overlay out,
 * then turns rain on and fades the overlay in as the location's weather type requires. Start must
 * run before any touch, because it takes both target colours from the overlay's starting colour.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class WeatherManager : MonoBehaviour {
    public ParticleSystem rainParticles;
    public ParticleSystem cloudsParticle;
    public WeatherWidget widget;
    public Image weatherBackground;

    private Color offColor;
    private Color onColor;

	// Use this for initialization
	void Start () {
        // These keep the overlay's RGB and change only alpha: 0.3 when shown, 0 when hidden.
        onColor =  new Color(weatherBackground.color.r,weatherBackground.color.g,weatherBackground.color.b, 0.3f);
        offColor = new Color(weatherBackground.color.r, weatherBackground.color.g, weatherBackground.color.b, 0);
        weatherBackground.color = offColor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void OnLocationTouched(Location location)
    {
        ShowRain(false);
        ShowClouds(false, location);
        // A null location leaves both rain and overlay off.
        if (location != null) { 
            switch (location.GetWeatherType)
            {
                case Location.WeatherTypes.Cloudy:
                    ShowClouds(true, location);
                    break;
                // PartlyCloudy and Sunny show nothing beyond the reset above.
                case Location.WeatherTypes.PartlyCloudy:
                    break;
                case Location.WeatherTypes.Rain:
                    ShowRain(true);
                    ShowClouds(true, location);
                    break;
                case Location.WeatherTypes.Sunny:
                    break;
                default:
                    break;
            }
        }
    }
    void ShowRain(bool show)
    {
        rainParticles.gameObject.SetActive(show);
    }
    void ShowClouds(bool show, Location location)
    {
        // A fade still running would undo this one.
        StopAllCoroutines();
        StartCoroutine(Fade(show));
    }

    IEnumerator Fade(bool show)
    {
        // The coroutine runs on this manager, so it keeps stepping even while the overlay object
        // is inactive.
        weatherBackground.gameObject.SetActive(show);
        if (show)
        {
            // Each Lerp closes a fraction of the remaining gap, so alpha only nears 0.3. For
            // example, at 60 fps t is about 0.025, and the first step from 0 gives about 0.0075.
            // The 0.25 cutoff ends the loop, and the next line snaps to the exact value.
            while (weatherBackground.color.a < 0.25f)
            {
                weatherBackground.color = Color.Lerp(weatherBackground.color, onColor, Time.deltaTime * 1.5f);
                yield return null;
            }
            weatherBackground.color = onColor;
        }
        else
        {
            // This works the same way toward 0, stopping at 0.05 before the snap.
            while (weatherBackground.color.a > 0.05f)
            {
                weatherBackground.color = Color.Lerp(weatherBackground.color, offColor, Time.deltaTime * 1.5f);
                yield return null;
            }
            weatherBackground.color = offColor;
        }
    }
}
