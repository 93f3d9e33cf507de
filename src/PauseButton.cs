/*
 * A pause toggle and menu. The button and Continue both call PauseGame, which flips `gamePaused`,
 * sets `Time.timeScale` to 0 or 1, shows the lightbox and slides the menu in or out. Other scripts
 * read GamePaused to stop input. Map and Exit clear the pause state, remove every listener, stop
 * sounds and load a scene. With `currentlyOnMap` set, the Map button is hidden and Exit moves up
 * into its slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour
{
    public Image _lightbox;
    public Image _pauseMenu;
    Button _button;
    public SceneLoader sceneLoader;

    public Button _continueButton;
    public Button _mapButton;
    public Button _exitButton;

    public bool currentlyOnMap;
    private Vector3 _mapButtonPosition;
    private Vector3 _exitButtonPosition;
    /// <summary>
    /// Local y positions of the three slots, in list order: continue, map, exit.
    /// </summary>
    readonly List<int> _buttonPositions = new List<int> { 47, -25, -97 };
    readonly List<Button> _buttons = new List<Button>();

	private bool gamePaused;

    void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(PauseGame);

        _continueButton.onClick.AddListener(PauseGame);
        _mapButton.onClick.AddListener(GoMap);
        _exitButton.onClick.AddListener(ExitToMenu);

        _buttons.Add(_continueButton);
        _buttons.Add(_mapButton);
        _buttons.Add(_exitButton);

        _mapButtonPosition = _mapButton.transform.position;
        _exitButtonPosition = _exitButton.transform.position;

        // The button list must be filled before PositionateButtons reads indices 0–2.
        // ToggleMapButton then overrides Exit's y.
        PositionateButtons();
        ToggleMapButton();
        EnableControls();
    }

    void ToggleMapButton()
    {
        if (currentlyOnMap)
        {
            _exitButton.transform.localPosition = new Vector2(0, _buttonPositions[1]);
            // GoMap was already added in Awake. Removing it first, and adding it back once off the
            // map, leaves at most one listener.
            _mapButton.onClick.RemoveListener(GoMap);
            _mapButton.gameObject.SetActive(false);
        }
        else
        {
            _exitButton.transform.localPosition = new Vector2(0, _buttonPositions[2]);
            _mapButton.onClick.RemoveListener(GoMap);
            _mapButton.onClick.AddListener(GoMap);
            _mapButton.gameObject.SetActive(true);
        }
    }

    public void PauseGame()
    {
        gamePaused = !gamePaused;
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        if (gamePaused)
        {
            // Images are enabled only when pausing. On resume they stay on until EnableControls
            // runs again, for example from AfterExitAnimation, with `gamePaused` false.
            EnableControls();
            GUIAnimSystem.Instance.MoveIn(_pauseMenu.gameObject.transform, true);
        }
        else
        {
            GUIAnimSystem.Instance.MoveOut(_pauseMenu.gameObject.transform, true);
        }

        // A timeScale of 0 makes `Time.deltaTime` zero, which freezes movement scaled by it, such
        // as MapManager.MoveCar.
        if (gamePaused) Time.timeScale = 0;
        else Time.timeScale = 1;
        _lightbox.enabled = gamePaused;
    }

    public void GoMap()
    {
        ResetPauseState();
        SoundManager.Instance.StopAllLoopingSounds();
        SoundManager.Instance.StopAllPoolSounds();
        sceneLoader.ChangeSceneByName(SceneLoader.Scenes.Map_World);
    }

    public void ExitToMenu()
    {
        ResetPauseState();
        SoundManager.Instance.StopAllLoopingSounds();
        SoundManager.Instance.StopAllPoolSounds();
        sceneLoader.ChangeSceneByName(SceneLoader.Scenes.Menu);
    }

    void EnableControls()
    {
        _pauseMenu.enabled = gamePaused;
        _continueButton.GetComponent<Image>().enabled = gamePaused;
        _exitButton.GetComponent<Image>().enabled = gamePaused;
        _mapButton.GetComponent<Image>().enabled = gamePaused;
    }

    void ResetPauseState()
    {
        gamePaused = false;
        FXManager.Instance.Play(FXManager.SFX.TAP, false, 0.5f);
        EnableControls();
        // With every handler removed, clicks during the scene load do nothing.
        CleanListeners();

        Time.timeScale = 1;
        // Deactivates the lightbox's whole GameObject rather than only its Image.
        _lightbox.gameObject.SetActive(false);
    }

    public void AfterExitAnimation()
    {
        EnableControls();
    }

    void CleanListeners()
    {
        _button.onClick.RemoveListener(PauseGame);
        _continueButton.onClick.RemoveListener(PauseGame);
        _mapButton.onClick.RemoveListener(GoMap);
        _exitButton.onClick.RemoveListener(ExitToMenu);
    }

    void PositionateButtons()
    {
        // Fixed at 3 to match both `_buttons` and `_buttonPositions`.
        for (int i = 0; i < 3; i++)
        {
            var button = _buttons[i];
            button.transform.localPosition = new Vector2(0, _buttonPositions[i]);
        }
    }

    public bool GamePaused { get { return gamePaused; } }
}
