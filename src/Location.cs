/*
 * A map point holding a formation, a terrain type, an id, and a random weather with a matching
 * temperature. Awake hides points that start locked and finds this point's entry in the "to_dig"
 * JSON resource by matching each entry's "name" to `_asignedLocation`. Unlock turns the point back
 * on and calls SetCompletionState, which chooses one of three textures from saved progress and the
 * fossils in that entry. Name and Weather return the Spanish strings that LocationBox displays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Location : MonoBehaviour
{

	#region enum
	public enum WeatherTypes
	{
		Sunny,
		PartlyCloudy,
		Cloudy,
		Rain
	};
	#endregion

	#region enum
	// Index order of the saved unlocked-locations array.
	public enum LocationPoints { Colonia, Guichon, ValleEden, SanGregorio, Mangrullo, Cordobes, Raigon, Sauce, Montevideo }
	#endregion

	#region enum
	/// <summary>
	/// The explicit values are saved as ints and cast back in MapManager. 3 and 8 are unused, so
	/// changing these numbers would misread saved formations.
	/// </summary>
	public enum Formations
	{
		Colonia = 1,
		Guichon = 2,
		ValleEden = 4,
		Mangrullo = 5,
		SanGregorio = 6,
		Cordobes = 7,
		Raigon = 9,
		Sauce = 10,
		Montevideo = 11
	};
	#endregion

	#region Properties
	[SerializeField]
	private WeatherTypes _weatherType;
	
	[SerializeField]
	private Formations _currentFormation;

	[SerializeField]
	private TerrainGenerator.TerrainType _terrainType;

	public int _id;
	
	[SerializeField]
	private bool _initialyLocked;
	private int _temperature;

	public Texture[] _locationStates;
	public string _asignedLocation;

	private string _encodedJSON;
	private JSONObject data;
	private Color original;
	#endregion


	void Awake()
	{
		if (_initialyLocked)
		{
			gameObject.GetComponent<SphereCollider>().enabled = false;
			gameObject.GetComponent<MeshRenderer>().enabled = false;
		}

		// The int Range excludes its maximum, so 0..3 covers all four weather values.
		_weatherType = (WeatherTypes) Random.Range(0, 4);
		_encodedJSON = LoadResourceTextfile("to_dig");

		JSONObject jsonData = new JSONObject(_encodedJSON, -2, false, false);

		// Stops at the first entry whose name matches. If none match, `data` stays unset.
		for(int i = 0; i < jsonData.list.Count; i++)
        {
			if (jsonData.list[i]["name"].str == _asignedLocation)
			{
				data = jsonData.list[i];
				break;
			}
		}
	}

	void Start()
	{
		switch (_weatherType)
		{
			case WeatherTypes.Sunny:
				// The max is exclusive: Sunny gives 25–34, PartlyCloudy 25–29, and Cloudy and Rain
				// 20–34.
				_temperature = UnityEngine.Random.Range(25, 35);
				break;
			case WeatherTypes.PartlyCloudy:
				_temperature = UnityEngine.Random.Range(25, 30);
				break;
			case WeatherTypes.Cloudy:
				_temperature = UnityEngine.Random.Range(20, 35);
				break;
			case WeatherTypes.Rain:
				_temperature = UnityEngine.Random.Range(20, 35);
				break;
		}
		// Keeps the starting color so FadeMaterialAnim can pulse back to it.
		original = GetComponent<Renderer>().material.color;
	}
	public static string LoadResourceTextfile(string path) 
	{

		// Resources.Load takes paths without an extension, so "to_dig.json" becomes "to_dig".
		string filePath = path.Replace(".json", string.Empty);
		TextAsset targetFile = Resources.Load<TextAsset>(filePath);

		return targetFile.text;
	}

	#region Method
	public void SetCompletionState()
	{
		// The Montevideo point never changes texture. Other points change only when SaveProgress
		// reports their id.
		if (_asignedLocation != "montevideo")
		{
			if (SaveProgress.IsLocationUnlockedLocked(_id))
			{
				// Order of priority: all fossils dug gives state 2, otherwise visited gives 1,
				// otherwise 0. `_locationStates` needs at least three textures.
				if(CheckIfAllDigged(data["fossils"].list))
                    GetComponent<Renderer>().material.SetTexture("_MainTex", _locationStates[2]);
				else if(SaveProgress.GetVisitedLocation(_id)) 
					GetComponent<Renderer>().material.SetTexture("_MainTex", _locationStates[1]);
				else
					GetComponent<Renderer>().material.SetTexture("_MainTex", _locationStates[0]);

			}
		}
	}
	#endregion

	#region Routines
	/// <summary>
	/// Each frame, moves the material color toward yellow by `deltaTime*2`. When it is close
	/// enough, the target switches between yellow and the original color, giving an endless pulse.
	/// </summary>
	IEnumerator FadeMaterialAnim()
	{
		var target = new Color(1.0f, 0.92f, 0.016f, 1.0f);

		while (true) 
		{
			Color currentColor = this.gameObject.GetComponent<Renderer>().material.color;
			Color toColor = Color.Lerp(currentColor, target, (Time.deltaTime * 2));
			
			GetComponent<Renderer>().material.color = toColor;

			if ( IsSameColor(target, GetComponent<Renderer>().material.color) ) {
				if ( IsSameColor(new Color(1.0f, 0.92f, 0.016f, 1.0f), target) ) {
					//inverted
					target = original;
				} else {
					target = new Color(1.0f, 0.92f, 0.016f, 1.0f);
				}
			}

			yield return new WaitForEndOfFrame();
		}
	}
	#endregion
	
	private bool IsSameColor(Color target, Color current) 
	{
		// Checks only RGB, each within 0.1, and ignores alpha. Lerp only approaches its target, so
		// without this tolerance the target would never switch.
		return ((Mathf.Abs(current.r - target.r) <= 0.1f) && (Mathf.Abs(current.b - target.b) <= 0.1f)  && (Mathf.Abs(current.g - target.g) <= 0.1f)); //tolerancia
	}

	/// <summary>
	/// True only if every listed fossil name, lowercased, maps to an unlocked album node. A null
	/// list gives false; an empty list gives true.
	/// </summary>
	private bool CheckIfAllDigged(List<JSONObject> fossils)
    {
      if(fossils != null)
        {
		  for (int i = 0; i < fossils.Count; i++)
          {
              var fosilito = SaveProgress.GetAlbumNode(fossils[i].str.ToLower());
              if(!fosilito.Unlocked)
              {
                 return false;
              }
          }
          return true;
      }
      return false;
    }

	#region Getters & Setters
	public void Unlock()
	{
		gameObject.GetComponent<SphereCollider>().enabled = true;
		gameObject.GetComponent<MeshRenderer>().enabled = true;
		_initialyLocked = false;
		SetCompletionState();
	}

	public void SetAsVisited()
	{
	}

	public int id
	{
		get { return _id; }
		set {_id = value; }
	}

	public Formations currentFormation 
	{
		get { return _currentFormation; }
	}

	public bool IsLocked 
	{
		get { return _initialyLocked; }
	}

	public WeatherTypes GetWeatherType { get { return _weatherType; } }

	public string Weather
	{
		get
		{
			string _weather = null;

			switch (_weatherType)
			{
				case WeatherTypes.Sunny:
					_weather = "SOLEADO";
					break;
				case WeatherTypes.PartlyCloudy:
					_weather = "SEMI NUBLADO";
					break;
				case WeatherTypes.Cloudy:
					_weather = "NUBLADO";
					break;
				case WeatherTypes.Rain:
					_weather = "LLUVIA";
					break;
			}

			return _weather;
		}
	}

	public string Name
	{
		get
		{
			// Only Guichón, Mangrullo, Cordobés and Raigón get the "FORMACIÓN " prefix. Montevideo
			// shows "MUSEO", which LocationBox checks to reword its question.
			string _name = null;
			string str = "FORMACIÓN ";

			switch (_currentFormation)
			{
				case Formations.Colonia:
					_name = "COLONIA";
					break;
				case Formations.Guichon:
					_name = str + "GUICHÓN";
					break;
				case Formations.ValleEden:
					_name = "VALLE EDÉN";
					break;
				case Formations.Mangrullo:
					_name = str + "MANGRULLO";
					break;
				case Formations.SanGregorio:
					_name = "SAN GREGORIO";
					break;
				case Formations.Cordobes:
					_name = str + "CORDOBÉS";
					break;
				case Formations.Raigon:
					_name = str + "RAIGÓN";
					break;
				case Formations.Sauce:
					_name = "SAUCE";
					break;
				case Formations.Montevideo:
					_name = "MUSEO";
					break;
			}
			return _name;
		}
	}

	public int Temperature { get { return _temperature; } }
	#endregion
}
