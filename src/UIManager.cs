/*
 * Runs the main menu. Start loads or initialises the music and sound preferences, starts the
 * background music if enabled, and fades in the logo, play and settings buttons. Pressing play
 * leads to a continue board when a player is saved, or straight to character selection otherwise.
 * The continue board offers continuing into the map or starting over through a confirm board, and
 * the settings button toggles music, sound and credits buttons.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour {
	private GameObject canvas;

    public GAui logo;
    public GAui titleSelection;
    public AudioClip backgroundMusic;
    public GAui acceptCharacterButton;
    public GAui confirmResetBoard;
    public GAui continueBoard;
    public GAui playButton;
    public GAui mainMenuScreen;
    

    [Header("Settings Button")]
    public GAui settingsButton;
    public GAui musicButton;
    public GAui fxButton;
    public GAui creditsButton;

    [Header("Credits")]
    public GAui creditsPopup;

    /// <summary>
    /// _settingsTweening blocks the settings toggle during its animation, and _creditsOpened blocks
    /// it while credits are shown. _buttonPressed lets only one menu button act until
    /// SetButtonsAvailables clears it.
    /// </summary>
    private bool _isSettingsPressed = false;
    private bool _settingsTweening = false;
    private bool _creditsOpened = false;
    private bool _buttonPressed = false;

    /// <summary>
    /// These are static, so they outlive this component, but Start always reloads them from
    /// SaveProgress.
    /// </summary>
    private static bool _isMusicActive = true;
    private static bool _isSoundActive = true;
    private SceneLoader _sceneLoader;

	public GameObject quitButton;

    void Awake()
    {
    }

	// Use this for initialization
	void Start ()
    {
		canvas = GameObject.Find("Canvas");
        _sceneLoader = GameObject.Find("SceneLoader").GetComponent<SceneLoader>();

        // On first launch both preferences are written as enabled, and the setters' return values
        // become the current flags.
        if (SaveProgress.AlreadyPlayed)
        {
            _isMusicActive = SaveProgress.IsMusicEnabled();
            _isSoundActive = SaveProgress.IsSoundEnabled();
        }
        else
        {
            _isMusicActive = SaveProgress.SetMusicEnabled(true);
            _isSoundActive = SaveProgress.SetSoundEnabled(true);
        }

        if (_isMusicActive)
        {
            SoundManager.Instance.playMusic(backgroundMusic);
            SoundManager.Instance.SetBackgroundMusicVolume(0.5f);
        }

        // The first child of each toggle button is active exactly when that option is off.
        musicButton.transform.GetChild(0).gameObject.SetActive(!_isMusicActive);
        fxButton.transform.GetChild(0).gameObject.SetActive(!_isSoundActive);

        StartCoroutine(InGraphic(logo));
        StartCoroutine(InGraphic(playButton));
        StartCoroutine(InGraphic(settingsButton));

        SaveProgress.GetAlbumNodes();
        var notifications = SaveProgress.PendingNotifications;

    }
	
    public void StartGame()
    {
        StartCoroutine(StartGamePressed());
    }

    /// <summary>
    /// Fades out the play button, waits one second, then shows the continue board if a player is
    /// saved, or goes straight to character selection. _buttonPressed stays set afterwards, so the
    /// board's guarded buttons act only after SetButtonsAvailables is called.
    /// </summary>
    public IEnumerator StartGamePressed()
    {
        if (!_buttonPressed)
        {
            StartCoroutine(OutGraphic(playButton));
            _buttonPressed = true;

            yield return new WaitForSeconds(1);

            if (mainMenuScreen)
            {
                FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
                if (SaveProgress.PlayerSaved != null)
                {
                    StartCoroutine(InGraphic(continueBoard));
                }
                else
                {
                    ShowCharacterSelection();
                }
            }
        }
        
    }

    /// <summary>
    /// Ignored while the settings buttons are animating or credits are open. Each accepted press
    /// flips _isSettingsPressed and starts the matching show or hide coroutine by name.
    /// </summary>
    public void OnSettingsPressed()
    {
        if (!_settingsTweening && !_creditsOpened) { 
            FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
            _isSettingsPressed = !_isSettingsPressed;

            _settingsTweening = true;


            if (_isSettingsPressed)
            {
                StartCoroutine("ActiveSettingsButtons");
            }
            else
            {
                StartCoroutine("InactiveSettingsButtons");
            }
        }
    }

    /// <summary>
    /// Re-applies the music overlay, since the flag may have changed, fades the three buttons in,
    /// and releases the lock after 0.8 seconds.
    /// </summary>
    private IEnumerator ActiveSettingsButtons()
    {
        musicButton.gameObject.SetActive(true);
        musicButton.transform.GetChild(0).gameObject.SetActive(!_isMusicActive);
        fxButton.gameObject.SetActive(true);
        creditsButton.gameObject.SetActive(true);

        StartCoroutine(InGraphic(musicButton));
        StartCoroutine(InGraphic(fxButton));
        StartCoroutine(InGraphic(creditsButton));

        yield return new WaitForSeconds(0.8f);
        _settingsTweening = false;
    }

    /// <summary>
    /// Deactivates the buttons 0.5 seconds after their fade-out starts, then releases the lock.
    /// </summary>
    private IEnumerator InactiveSettingsButtons()
    {
        StartCoroutine(OutGraphic(musicButton));
        StartCoroutine(OutGraphic(fxButton));
        StartCoroutine(OutGraphic(creditsButton));

        yield return new WaitForSeconds(0.5f);
        musicButton.gameObject.SetActive(false);
        fxButton.gameObject.SetActive(false);
        creditsButton.gameObject.SetActive(false);
        _settingsTweening = false;
    }

    /// <summary>
    /// Toggles and saves the music preference; turning it on restarts the track only when nothing
    /// is already playing.
    /// </summary>
    public void OnMusicButtonPressed()
    {
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        _isMusicActive = !_isMusicActive;
        musicButton.transform.GetChild(0).gameObject.SetActive(!_isMusicActive);

        SaveProgress.SetMusicEnabled(_isMusicActive);

        if (_isMusicActive)
        {
            if (!SoundManager.Instance.isMusicPlaying())
            {
                SoundManager.Instance.playMusic(backgroundMusic);
                SoundManager.Instance.SetBackgroundMusicVolume(0.5f);
            }
        }
        else
        {
            SoundManager.Instance.StopPlayingMusic();
        }
    }

    public void OnFxButtonPressed()
    {
        _isSoundActive = !_isSoundActive;
        fxButton.transform.GetChild(0).gameObject.SetActive(!_isSoundActive);
        SaveProgress.SetSoundEnabled(_isSoundActive);

        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
    }

    /// <summary>
    /// Hides the settings buttons and resets the toggle, so the next settings press opens them
    /// again. It then opens credits with the quit button hidden; _creditsOpened blocks settings
    /// until CloseCredits clears it one second after closing starts.
    /// </summary>
    public void OnCreditsButtonPressed()
    {
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        StartCoroutine("InactiveSettingsButtons");
        _creditsOpened = true;
        _isSettingsPressed = false;

        creditsPopup.gameObject.SetActive(true);
        StartCoroutine(InGraphic(creditsPopup));
        quitButton.SetActive(false);
    }

    public void OnCreditsCloseButtonPressed()
    {
        FXManager.Instance.Play(FXManager.SFX.TAP_ERROR, false, 0.5f);
        StartCoroutine("CloseCredits");
    }

    private IEnumerator CloseCredits()
    {
        StartCoroutine(OutGraphic(creditsPopup));

        yield return new WaitForSeconds(1);

        _creditsOpened = false;
        creditsPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the saved quest into ProgressManager, when there is one, before loading the map.
    /// </summary>
    public void OnContinuePressed()
    {
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);

        if (SaveProgress.QuestSaved != null)
        {
            SetCurrentQuest();
        }

        _sceneLoader.ChangeSceneByName(SceneLoader.Scenes.map);
    }

    /// <summary>
    /// Swaps the continue board for the reset confirmation, with a one-second gap so the first fade
    /// can finish. The cancel path swaps them back under the same _buttonPressed lock.
    /// </summary>
    public void OnNewGamePressed()
    {
        if (!_buttonPressed)
        {
            FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
            StartCoroutine(NewGamePressed());
            _buttonPressed = true;
        }
    }

    private IEnumerator NewGamePressed()
    {
        StartCoroutine(OutGraphic(continueBoard));
        yield return new WaitForSeconds(1);
        StartCoroutine(InGraphic(confirmResetBoard));
    }

    private IEnumerator CancelResetPressed()
    {
        StartCoroutine(OutGraphic(confirmResetBoard));
        yield return new WaitForSeconds(1);
        StartCoroutine(InGraphic(continueBoard));
    }

    /// <summary>
    /// Unlike the other board buttons, this one is not gated by _buttonPressed.
    /// </summary>
    public void OnConfirmResetPressed()
    {
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        StartCoroutine(OutGraphic(settingsButton));
        StartCoroutine(OutGraphic(confirmResetBoard));
        ShowCharacterSelection();
    }

    public void OnCancelResetPressed()
    {
        if (!_buttonPressed)
        {
            FXManager.Instance.Play(FXManager.SFX.TAP_ERROR, false, 0.5f);
            StartCoroutine(CancelResetPressed());
            _buttonPressed = true;
        }
    }

    public void SetButtonsAvailables()
    {
        _buttonPressed = false;
    }

    /// <summary>
    /// Waiting zero seconds defers the tween to the next frame.
    /// </summary>
    private IEnumerator InGraphic(GAui ob)
    {
        yield return new WaitForSeconds(0);
        ob.MoveIn(GUIAnimSystem.eGUIMove.SelfAlpha);
    }

    private IEnumerator OutGraphic(GAui ob)
    {
        yield return new WaitForSeconds(0);
        ob.MoveOut(GUIAnimSystem.eGUIMove.SelfAlpha);
    }

    void HideGAuis()
    {
        continueBoard.MoveOut(GUIAnimSystem.eGUIMove.SelfAlpha);
        confirmResetBoard.MoveOut(GUIAnimSystem.eGUIMove.SelfAlpha);
    }

    /// <summary>
    /// Wipes saved progress but writes the current music and sound flags back, so preferences
    /// survive a new game. It also sets AlreadyPlayed so the next Start reads those flags instead
    /// of resetting them. The menu screen is deactivated in the same frame its fade-out is
    /// scheduled.
    /// </summary>
    void ShowCharacterSelection()
    {
        SaveProgress.Reset();
        
        SaveProgress.SetMusicEnabled(_isMusicActive);
        SaveProgress.SetSoundEnabled(_isSoundActive);
        SaveProgress.AlreadyPlayed = true;

        StartCoroutine(OutGraphic(mainMenuScreen));
        mainMenuScreen.gameObject.SetActive(false);
        StartCoroutine(InGraphic(titleSelection));
        StartCoroutine(InGraphic(acceptCharacterButton));
    }

    public void SetCurrentQuest()
    {
        ProgressManager.Instance.AddQuest(SaveProgress.QuestSaved);
    }
}
