/*
 * Sets up a level on Start and registers it with the player. Outside the museum, it collects the
 * DigSite objects, picks how many fossils to bury from the last weather and marks that many random
 * dig places as holding one. It then initializes dialogs and either shows the museum intro when no
 * quest is active or reports a visit action. Finally it chooses the music and reports a completed
 * album.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    //ESTA VARIABLE SIMPLEMENTE PARA DISTINGUIR EL MUSEO DEL AREA DEL
    //JUEGO
    public bool isMuseum;

    //ejemplares fosiles
    private int amountFossils=3;

    //lugar preasignado para el fosil
    public GameObject[] digPlaces;

    private PlayerControl player;
    private SceneLoader scnLoader;

    public AudioClip backgroundMusic;
    public AudioClip walkSound;
    public AudioClip walkInWaterSound;

    private int difficultyQuantity;

    void Awake()
    {
        scnLoader = GameObject.Find("SceneLoader").GetComponent<SceneLoader>();
    }

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();
        player.LevelManager = this;

        if (!isMuseum)
        {
            FXManager.Instance.Play(FXManager.SFX.AMBIENTE_FORMACION, true, 1f);

            // Keeps the inspector-assigned digPlaces when no object is tagged DigSite.
            if (GameObject.FindGameObjectsWithTag("DigSite").Length > 0)
            {
                digPlaces = GameObject.FindGameObjectsWithTag("DigSite");
            }

            SetDificulty();

            HideFossil();
        }
        else
        {
            player.WalkSoundScene = FXManager.SFX.PASOS_MUSEO;
        }

        GameDialogManager.Instance.Initialize();

        // The intro only plays in the scene named "museo" before any quest, and IntroFinished then
        // saves the intro-skipped state as true.
        if (SceneManager.GetActiveScene().name.ToLower() == "museo" && ProgressManager.Instance.CurrentQuest == null)
        {
            GameDialogManager.Instance.ShowDialog("str_mu_intro_1", true);
            GameDialogManager.Instance.OnDialogOver += IntroFinished;
        }
        else
        {
            // The lower-cased scene name is the action's target.
            ProgressManager.Instance.SendAction(new GameAction(SceneManager.GetActiveScene().name.ToLower(), "visit", string.Empty));
        }
                       
        if (backgroundMusic != null)
        {
            SoundManager.Instance.playMusic(backgroundMusic);
        }
        else
        {
            SoundManager.Instance.StopPlayingMusic();
        }

        if( ProgressManager.Instance.IsAlbumCompleted())
        {
            ProgressManager.Instance.SendAction(new GameAction(string.Empty, "albumcompleted", string.Empty));
        }

    }

    void IntroFinished ()
    {
		GameDialogManager.Instance.OnDialogOver -= IntroFinished;
        
		SaveProgress.IntroSkippedState(true);                
        GameDialogManager.Instance.HideSkipOption();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Stops pooled and looping sounds before loading the PoCo scene.
    /// </summary>
    public void GetOutOfHere()
    {

        SoundManager.Instance.StopAllPoolSounds();
        SoundManager.Instance.StopAllLoopingSounds();
        scnLoader.ChangeSceneByName(SceneLoader.Scenes.PoCo);

    }

    public PlayerControl Player
    {
        get { return player; }
    }

    public GameObject[] DigPlaces
    {
        get { return digPlaces; }
    }

    static int EASY_QUANTITY = 3;
    static int MEDIUM_QUANTITY = 4;

    /// <summary>
    /// Draws random indexes until difficultyQuantity distinct places are marked; a draw that lands
    /// on an already marked place is repeated without counting. Every dig place needs a
    /// cuboExcavar. With the quantities from SetDificulty, at most a third of the places are
    /// marked.
    /// </summary>
    private void HideFossil()
    {
        int quantity = 0;
        int safeShot = 0;

        while (quantity < difficultyQuantity)
        {
            int spot = UnityEngine.Random.Range(0, digPlaces.Length);
            cuboExcavar place = digPlaces[spot].GetComponent<cuboExcavar>();

            if (!place.HasFossil)
            {
                place.HasFossil = true;
                quantity++;
            }

            safeShot++;
        }

        print(quantity + " fossils buried");
    }

    /// <summary>
    /// Uses integer division of the dig place count: 12 places give 12 / 3 = 4 fossils in rain and
    /// 12 / 4 = 3 otherwise, and fewer than 3 places give 0. A negative LastWeather leaves
    /// difficultyQuantity at 0, so nothing is buried.
    /// </summary>
    private void SetDificulty()
    {
        if((int)ProgressManager.Instance.LastWeather >= 0)
        {
            if (ProgressManager.Instance.LastWeather == Location.WeatherTypes.Rain)
            {
                difficultyQuantity = DigPlaces.Length / EASY_QUANTITY;
                print("GO EASY");
            }
            else
            {
                difficultyQuantity = DigPlaces.Length / MEDIUM_QUANTITY;
                print("GO MEDIUM");
            }
        }
    }
}
