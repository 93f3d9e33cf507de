/*
 * Manages the notebook album, which lives in its own scene, and opens or closes it over the world
 * UI. The first instance becomes Instance in Start and loads the "notebook" scene additively. The
 * album button stays dimmed and disabled until loading ends and the album is found and hidden.
 * ShowAlbum swaps the world canvas for the album and points GameDialogManager at whichever canvas
 * is visible. On opening, it jumps to the newest pending notification's pages.
 */
using RAGE.Analytics;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotebookManager : MonoBehaviour
{
    private AsyncOperation op;

    private GameObject album;
    private GameObject worldCanvas;

    private static NotebookManager instance;

    private LibretaBookController libretaBookController;

    public static NotebookManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {

    }

    private void Start()
    {
        // Instance stays null until this Start runs, and any later NotebookManager leaves it
        // untouched and loads nothing.
        if (instance == null)
        {
            instance = this;

            if (album == null)
            {
                op = SceneManager.LoadSceneAsync("notebook", LoadSceneMode.Additive);
                StartCoroutine(LoadNotebookRoutine());

                GameObject.Find("AlbumButton").GetComponent<Image>().color = new Color32(255, 255, 255, 125);
                GameObject.Find("AlbumButton").GetComponent<Button>().interactable = false;
            }
        }
    }

    private void Update()
    {

    }

    public void GoFormationColonia()
    {
        // Loads the scene in single mode, replacing the scenes already loaded.
        SceneManager.LoadSceneAsync("FormationColonia");
    }

    IEnumerator LoadNotebookRoutine()
    {
        yield return op;

        // Wait a frame so every awake and start method is called in the new scene
        yield return new WaitForFixedUpdate();
        // album is null before this point and ShowAlbum needs it, which is why the button only
        // becomes clickable here.
        album = GameObject.Find("notebook");
        GameObject.Find("AlbumButton").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        GameObject.Find("AlbumButton").GetComponent<Button>().interactable = true;

        if (album.transform.Find("LibretaBookController"))
            libretaBookController = album.transform.Find("LibretaBookController").GetComponent<LibretaBookController>();

        ShowAlbum(false);
    }

    public void SetNotDestroyableObject()
    {
        // Keeps both the manager and the album through later scene loads; album must already have
        // been found.
        DontDestroyOnLoad(this.gameObject);
        DontDestroyOnLoad(album);

        ShowAlbum(false);
    }

    private IEnumerator InitializeAlbumDialogs()
    {
        yield return new WaitForEndOfFrame();
        GameDialogManager.Instance.ContainerSet = false;

        GameDialogManager.Instance.Initialize();

        // GetString returns an empty string for a missing key, so the tutorial shows once and the
        // stored value suppresses it afterwards.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("album_tuto")))
        {
            GameDialogManager.Instance.ShowDialog("str_album_tutorial", true);
            PlayerPrefs.SetString("album_tuto", "shown");
        }
    }

    public void ShowAlbum(bool isShown)
    {
        if (worldCanvas == null)
        {
            worldCanvas = GameObject.Find("GUI (Canvas)");
        }

        if (isShown)
        {
            if (worldCanvas != null)
            {
                worldCanvas.SetActive(false);
            }
        }
        else
        {
            if (worldCanvas != null)
            {
                worldCanvas.SetActive(true);
                GameDialogManager.Instance.dialogContainer = worldCanvas.transform.Find("GameDialog").transform;
            }
        }

        album.SetActive(isShown);

        if (isShown)
        {
            libretaBookController.UpdateSprites();
            // Uses the last entry of PendingNotifications: for ["a", "b"] the album opens at "b"
            // and that notification is removed. With no entries, an empty name is passed. The list
            // must not be null here.
            string nodeName = SaveProgress.PendingNotifications.Count > 0 ? SaveProgress.PendingNotifications[SaveProgress.PendingNotifications.Count - 1] : string.Empty;
            libretaBookController.LocateAndShowPages(nodeName);
            SaveProgress.RemoveNotification(nodeName);
            GameDialogManager.Instance.dialogContainer = album.transform.Find("Canvas").transform.Find("GameDialog").transform;
            StartCoroutine(InitializeAlbumDialogs());
        }
        else
        {
            // Check if there are new Notifications
            GameObject.Find("AlbumButton").GetComponent<AlbumButton>().CheckNotifications();
        }
    }

    public GameObject Album
    {
        get { return this.album; }
        set{ this.album = value; }
    }

    private void TurnOffAlbum()
    {
        // Deactivates this manager's own object, not the album.
        gameObject.SetActive(false);
    }
}
