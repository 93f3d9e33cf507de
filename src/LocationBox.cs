/*
 * A confirmation box that shows a chosen Location's name and weather and faces the camera.
 * SetLocation copies the display strings, maps the weather to one child of `_climates`, hides all
 * the icons, shows only that one, and starts a slow spin on it. It also records the weather in
 * ProgressManager. Start fills in placeholder text until a location is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocationBox : MonoBehaviour 
{
	[Header("Location Settings")]
	public TextMesh locationName;
	public TextMesh locationWeather;
	public TextMesh boxQuestion;


	[Header("Confirmation Buttons")]
	public SpriteRenderer yesButton;	
	public SpriteRenderer noButton;

	[Header("Weather icons")]
	public Transform _climates;

	private string _locationName;
	private string _locationWeather;

	void Start () 
	{
		_locationName = "FORMACIÓN";
		_locationWeather = "SOLEADO";

		UpdateTexts();
	}

	public void SetLocation(Location location)
	{
		_locationName = location.Name;
		_locationWeather = location.Weather;

		int climateIcon = 0;

		// The icon order in `_climates` is not the enum order: Sunny 0, Cloudy 1, PartlyCloudy 2,
		// Rain 3. The children must follow this order.
		switch (location.GetWeatherType)
		{
			case Location.WeatherTypes.Sunny:
				climateIcon = 0;
				break;

			case Location.WeatherTypes.PartlyCloudy:
				climateIcon = 2;
				break;

			case Location.WeatherTypes.Cloudy:
				climateIcon = 1;
				break;

			case Location.WeatherTypes.Rain:
				climateIcon = 3;
				break;
		}

		HideWeatherIcons();
		var weatherIcon = _climates.GetChild(climateIcon).gameObject;
		weatherIcon.SetActive(true);
		// Stops any rotation left from a previous selection. The new loop starts after the end of
		// the frame, in StartRotationRoutine.
		iTween.Stop(weatherIcon);
		StartCoroutine(StartRotationRoutine(weatherIcon));
		UpdateTexts();
		ProgressManager.Instance.LastWeather = location.GetWeatherType;
	}

	private IEnumerator StartRotationRoutine(GameObject target) {
		yield return new WaitForEndOfFrame();
		// iTween RotateBy counts in full turns, so this spins two turns every 20 seconds,
		// repeating.
		iTween.RotateBy(target, iTween.Hash ("y", 2.0f, "time", 20.0f, "looptype", "loop", "easeType", "linear"));
	}

	private void HideWeatherIcons()
	{
		int childCount = _climates.childCount;

		for (int i = 0; i < childCount; i++) 
		{
			_climates.GetChild(i).gameObject.SetActive(false);
        }
	}
	private void UpdateTexts()
	{

		transform.LookAt(Camera.main.transform.position);

		locationName.text = _locationName;
		locationWeather.text = _locationWeather;

		// Compares against the string Location.Name returns for Montevideo.
		if (_locationName == "MUSEO")
		{
			boxQuestion.text = "¿DESEAS VIAJAR\nHASTA AQUÍ?";
		}
		else 
		{
			boxQuestion.text = "¿DESEAS VIAJAR A\nESTA LOCACIÓN?";
		}
	}
}
