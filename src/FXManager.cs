/*
 * Extends SoundManager with clips assigned in the inspector and grouped by area, and maps each SFX
 * enum value to one of those clips. Instance creates the manager lazily from a Resources prefab
 * and keeps it across scene loads. Play and StopSound both check the saved sound setting, turn the
 * enum value into a clip through identical switches, and pass it to the base class. Adding an SFX
 * value needs a case in both switches; otherwise the clip passed on stays null.
 */
using UnityEngine;

public class FXManager : SoundManager {

	[Header("Ambientes")]
	public AudioClip ambFormacion;
	public AudioClip ambMapa;

	[Header("GUI")]
	public AudioClip sfxAbrirMochila;
	public AudioClip sfxAlbumSoltarHoja;
	public AudioClip sfxAlbumTomarHoja;
	public AudioClip sfxSeleccionarPersonaje;
	public AudioClip sfxTap;
	public AudioClip sfxTapError;
	public AudioClip sfxTareaCompleta;

	[Header("Mini Games")]
	public AudioClip sfxPala;
	public AudioClip sfxErrorGrave;
	public AudioClip sfxErrorMedio;
	public AudioClip sfxErrorLeve;
	public AudioClip sfxNuevaHerramienta;

	[Header("Fosiles")]
	public AudioClip sfxFosilEncontrado;

	[Header("Formación")]
	public AudioClip sfxOrillaRio;
	public AudioClip sfxPasosAgua;
	public AudioClip sfxPasosArena;
	public AudioClip sfxPasosMuseo;

	[Header("Camion")]
	public AudioClip sfxCamionLoop;
	public AudioClip sfxCamionStart;
	public AudioClip sfxCamionEnd;

	[Header("Ending")]
	public AudioClip sfxAplausos; 

	/// <summary>
	/// Backing field for Instance; null until first access, and Unity's null check also treats a
	/// destroyed manager as null, so it is then recreated.
	/// </summary>
	private static FXManager instance = null;

	public static FXManager Instance {
		get {

			if (instance == null) {
				// The prefab at this Resources path must carry an FXManager component.
				// DontDestroyOnLoad keeps it, with its clips, alive across scene changes, so later
				// accesses reuse this object.
				GameObject managerObject = (GameObject)Instantiate(Resources.Load("Prefabs/Managers/FXManager"));
				instance = managerObject.GetComponent<FXManager>();
				instance.name = "FXManager";
				DontDestroyOnLoad(managerObject);
			}

			return instance;
		}
	}
	void Awake(){
	}

	/// <summary>
	/// Values are mapped to clip fields by explicit switch cases, not by their numeric position, so
	/// the order here need not follow the field order above.
	/// </summary>
	public enum SFX {
		AMBIENTE_FORMACION,
		AMBIENTE_MAPA,
		ABRIR_MOCHILA,
		SOLTAR_HOJA,
		TOMAR_HOJA,
		SELECCIONAR_PERSONAJE,
		TAP,
		TAP_ERROR,
		TAREA_COMPLETA,
		PALA,
		FOSIL_ENCONTRADO,
		ORILLA_RIO,
		PASOS_AGUA,
		PASOS_ARENA,
		PASOS_MUSEO,
		CAMION_START,
		CAMION_LOOP,
		CAMION_END,
		ERROR_GRAVE,
		ERROR_MEDIO,
		ERROR_LEVE,
		NUEVA_HERRAMIENTA,
		APLAUSOS
		}
		

	/// <summary>
	/// Does nothing when sound is disabled in saved settings, so stopping a clip is skipped just as
	/// playing one is.
	/// </summary>
	public void StopSound(SFX effect){ 
		if (SaveProgress.IsSoundEnabled ()) {
			AudioClip clip = null;
	
			switch (effect) {
			case SFX.AMBIENTE_FORMACION:
				clip = ambFormacion;
				break;
			case SFX.AMBIENTE_MAPA:
				clip = ambMapa;
				break;
			case SFX.ABRIR_MOCHILA:
				clip = sfxAbrirMochila;
				break;
			case SFX.SOLTAR_HOJA:
				clip = sfxAlbumSoltarHoja;
				break;
			case SFX.TOMAR_HOJA:
				clip = sfxAlbumTomarHoja;
				break;
			case SFX.SELECCIONAR_PERSONAJE:
				clip = sfxSeleccionarPersonaje;
				break;
			case SFX.TAP:
				clip = sfxTap;
				break;
			case SFX.TAP_ERROR:
				clip = sfxTapError;
				break;
			case SFX.TAREA_COMPLETA:
				clip = sfxTareaCompleta;
				break;
			case SFX.PALA:
				clip = sfxPala;
				break;
			case SFX.FOSIL_ENCONTRADO:
				clip = sfxFosilEncontrado;
				break;
			case SFX.ORILLA_RIO:
				clip = sfxOrillaRio;
				break;
			case SFX.PASOS_AGUA:
				clip = sfxPasosAgua;
				break;
			case SFX.PASOS_ARENA:
				clip = sfxPasosArena;
				break;
			case SFX.PASOS_MUSEO:
				clip = sfxPasosMuseo;
				break;
			case SFX.CAMION_START:
				clip = sfxCamionStart;
				break;
			case SFX.CAMION_LOOP:
				clip = sfxCamionLoop;
				break;
			case SFX.CAMION_END:
				clip = sfxCamionEnd;
				break;
			case SFX.ERROR_GRAVE:
				clip = sfxErrorGrave;
				break;
			case SFX.ERROR_MEDIO:
				clip = sfxErrorMedio;
				break;
			case SFX.ERROR_LEVE:
				clip = sfxErrorLeve;
				break;
			case SFX.NUEVA_HERRAMIENTA:
				clip = sfxNuevaHerramienta;
				break;
			case SFX.APLAUSOS:
				clip = sfxAplausos;
				break;
			}


			
			// Hands the resolved clip to the base class's AudioClip overload of StopSound.
			StopSound (clip);

		}


	}
	/// <summary>
	/// looped and volume, default 0.5, are forwarded unchanged to the base playSound.
	/// </summary>
	public void Play(SFX effect, bool looped = false, float volume = 0.5f){ 
			if (SaveProgress.IsSoundEnabled ()) {
				AudioClip clip = null;
		
				switch (effect) {
				case SFX.AMBIENTE_FORMACION:
					clip = ambFormacion;
					break;
				case SFX.AMBIENTE_MAPA:
					clip = ambMapa;
					break;
				case SFX.ABRIR_MOCHILA:
					clip = sfxAbrirMochila;
					break;
				case SFX.SOLTAR_HOJA:
					clip = sfxAlbumSoltarHoja;
					break;
				case SFX.TOMAR_HOJA:
					clip = sfxAlbumTomarHoja;
					break;
				case SFX.SELECCIONAR_PERSONAJE:
					clip = sfxSeleccionarPersonaje;
					break;
				case SFX.TAP:
					clip = sfxTap;
					break;
				case SFX.TAP_ERROR:
					clip = sfxTapError;
					break;
				case SFX.TAREA_COMPLETA:
					clip = sfxTareaCompleta;
					break;
				case SFX.PALA:
					clip = sfxPala;
					break;
				case SFX.FOSIL_ENCONTRADO:
					clip = sfxFosilEncontrado;
					break;
				case SFX.ORILLA_RIO:
					clip = sfxOrillaRio;
					break;
				case SFX.PASOS_AGUA:
					clip = sfxPasosAgua;
					break;
				case SFX.PASOS_ARENA:
					clip = sfxPasosArena;
					break;
				case SFX.PASOS_MUSEO:
					clip = sfxPasosMuseo;
					break;
				case SFX.CAMION_START:
					clip = sfxCamionStart;
					break;
				case SFX.CAMION_LOOP:
					clip = sfxCamionLoop;
					break;
				case SFX.CAMION_END:
					clip = sfxCamionEnd;
					break;
				case SFX.ERROR_GRAVE:
					clip = sfxErrorGrave;
					break;
				case SFX.ERROR_MEDIO:
					clip = sfxErrorMedio;
					break;
				case SFX.ERROR_LEVE:
					clip = sfxErrorLeve;
					break;
				case SFX.NUEVA_HERRAMIENTA:
					clip = sfxNuevaHerramienta;
					break;
				case SFX.APLAUSOS:
					clip = sfxAplausos;
					break;
				}


				
				// Plays at the main camera's position; Camera.main is null when no camera carries
				// the MainCamera tag, so a scene needs one before calling Play.
				playSound (clip, Camera.main.transform.position, looped, false, volume);

			}
    }

	
}
