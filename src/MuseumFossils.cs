/*
 * Runs the museum scene's fossil display. At start it activates each fossil whose album entry is
 * unlocked, sets its marker bobbing, and shows or hides the intro skip option. Each frame, while a
 * quest is current, a tap or click raycasts into the FossilGallery layer. Hitting a Fossil-tagged
 * object opens the matching gallery model in the rotation viewer, pauses the player and types the
 * fossil's name letter by letter, and OnCloseFossilGallery undoes all of that. Certain quest
 * states hide every fossil instead.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.EventSystems;

public class MuseumFossils : MonoBehaviour
{
    [Header("General Settings")]
    public Transform _fossilsContainer;
    public RotationManager fossilViewer;
    public Transform fossilGallery;
    public Button closeGallery;
    public GameObject fossilGalleryBackground;
    public Text dinoName;
    public Coroutine writeNameRoutine;
    public GameObject backButton;
    private bool _alreadyShown = false;
    private bool _alreadyHidden = false;

    // Use this for initialization
    void Start()
    {
        LoadFossils();


        // The skip option is offered only while the intro has not been recorded as skipped.
        _alreadyShown = SaveProgress.WasIntroSkipped();

        if (!_alreadyShown)
        {
            GameDialogManager.Instance.ShowSkipOption();
            _alreadyShown = true;
        }
        else
        {
            GameDialogManager.Instance.HideSkipOption();
        }
    }

    private void LoadFossils()
    {
        foreach (Transform child in _fossilsContainer)
        {
            // Album lookups use the lowercased child name; locked fossils keep whatever active
            // state the scene gave them.
            if (SaveProgress.GetAlbumNode(child.name.ToLower()).Unlocked)
            {
                child.gameObject.SetActive(true);
                // Endless 0.2-unit up-and-down motion on the child named FossilPoint.
                iTween.MoveBy(child.Find("FossilPoint").gameObject, iTween.Hash("y", 0.2f, "easeType", "easeInOutQuad", "loopType", "pingPong", "delay", 0f));
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (ProgressManager.Instance.CurrentQuest != null)
        {

            // Reads as (quest 12 and completed) or quest 13 or quest 14; in those states the
            // fossils are hidden once and taps are ignored for as long as the state lasts.
            if ((ProgressManager.Instance.CurrentQuest.id == 12) && ProgressManager.Instance.CurrentQuest.CheckQuestCompleted() || ProgressManager.Instance.CurrentQuest.id == 13 || ProgressManager.Instance.CurrentQuest.id == 14)
            {
                if (!_alreadyHidden)
                {
                    foreach (Transform child in _fossilsContainer)
                    {
                        child.gameObject.SetActive(false);
                    }
                    _alreadyHidden = true;
                }
                return;
            }

            // Taps over UI elements never select a fossil.
            if (UICheck.IsTouchingUI())
            {
                return;
            }
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) //dedos
            {
                SetSelectedFossil();
            }
            else if (Input.GetMouseButtonDown(0))
            { // mouse / pc
                SetSelectedFossil();
            }
        }
    }

    private void SetSelectedFossil()
    {
        // The ray always starts from the mouse position, for touch input as well.
        Ray raycast = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(raycast.origin, raycast.direction * 10f, Color.yellow);
        RaycastHit raycastHit;
        int layerMask = LayerMask.GetMask("FossilGallery");
        if (Physics.Raycast(raycast, out raycastHit, 100f, layerMask))
        {
            Debug.Log("raycasted");
            if (raycastHit.transform.tag == "Fossil")
            {
                // A fossil already being viewed blocks opening another until the gallery is
                // closed.
                if (fossilViewer.toRotate == null)
                {
                    GetComponent<LevelManager>().Player.GetComponent<PlayerControl>().OnGalleryEvent(true);
                    GetComponent<LevelManager>().Player.GetComponent<PlayerControl>().StopWalking();

                    ShowFossilGallery(raycastHit.transform.name);
                }
                return;
            }
        }
    }

    void ShowFossilGallery(string name)
    {
        // The gallery child is matched by exact name to the hit object; with no match nothing
        // opens.
        for (int i = 0; i < fossilGallery.childCount; i++)
        {
            if (fossilGallery.GetChild(i).name == name)
            {
                fossilViewer.toRotate = fossilGallery.GetChild(i).gameObject;
                fossilGallery.GetChild(i).gameObject.SetActive(true);
                closeGallery.transform.gameObject.SetActive(true);
                fossilGalleryBackground.SetActive(true);
                WriteDinoName(FossilName.FixName(fossilGallery.GetChild(i).name.ToUpper()));
                backButton.SetActive(false);
                break;
            }
        }
    }

    public void OnCloseFossilGallery()
    {
        backButton.SetActive(true);
        fossilViewer.toRotate.SetActive(false);
        fossilViewer.toRotate = null;
        fossilGalleryBackground.SetActive(false);
        closeGallery.transform.gameObject.SetActive(false);
        dinoName.gameObject.SetActive(false);
        dinoName.text = string.Empty;
        GetComponent<LevelManager>().Player.GetComponent<PlayerControl>().OnGalleryEvent(false);
    }

    private void WriteDinoName(string name)
    {
        dinoName.text = string.Empty;
        dinoName.gameObject.SetActive(true);

        // Stopping the previous routine keeps two typewriter loops from appending to the same
        // text.
        if (writeNameRoutine != null)
        {
            StopCoroutine(writeNameRoutine);
            writeNameRoutine = null;
        }

        writeNameRoutine = StartCoroutine(WriteDinoNameRoutine(name));
    }

    IEnumerator WriteDinoNameRoutine(string name)
    {
        string complete = name.ToUpper();

        int i = 0;

        while (i < complete.Length)
        {
            dinoName.text += complete[i];
            i++;
            // One letter every 0.05 s, so a ten-letter name takes about half a second.
            yield return new WaitForSeconds(.05f);
        }
    }
}
