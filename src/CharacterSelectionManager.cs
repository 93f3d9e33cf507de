/*
 * Turns a tap or click on a character into the current selection and broadcasts it through the
 * CharacterSelected event, which the card, camera and begin-button scripts subscribe to. Update
 * watches for a new touch or mouse press. SetCharacterSelected raycasts against the Player layer,
 * moves a marker above the hit character and raises the event. AcceptCharacter later saves a new
 * player record and loads the intro scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionManager : MonoBehaviour
{
    public delegate void OnCharacterSelectedEventHandler(string characterSelected);
    public event OnCharacterSelectedEventHandler CharacterSelected;

    public GameObject marker;

    /// <summary>
    /// Empty means nothing has been chosen yet; AcceptCharacter ignores presses until a raycast has
    /// set this.
    /// </summary>
    private string characterSelected = string.Empty;
    private SceneLoader _sceneLoader;

    // Use this for initialization
    void Start()
    {
        _sceneLoader = GameObject.Find("SceneLoader").GetComponent<SceneLoader>();
    }

    void Update()
    {
        // A new first touch selects; otherwise a left mouse press does, so one frame triggers at
        // most one selection attempt.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            SetCharacterSelected();
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                SetCharacterSelected();
            }
        }
    }

    private void SetCharacterSelected()
    {
        if (!UICheck.IsTouchingUI())
        { 
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int characterLayerMask = LayerMask.GetMask("Player");

            if (Physics.Raycast(ray, out hit, 100, characterLayerMask))
            {
                if (!marker.activeSelf)
                {
                    marker.SetActive(true);
                }
                FXManager.Instance.Play(FXManager.SFX.SELECCIONAR_PERSONAJE, false, 0.5f);
                // Any hit not named Nacho counts as Pato. The marker is placed 0.8 or 1.1 units
                // above the hit character's origin, depending on which character was hit.
                if (hit.transform.name == "Nacho")
                {
                    characterSelected = SaveProgress.Player.Nacho.ToString();
                    marker.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y + 0.8f, hit.transform.position.z);
                }
                else
                {
                    characterSelected = SaveProgress.Player.Pato.ToString();
                    marker.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y + 1.1f, hit.transform.position.z);
                }
            }

            // Both branches raise the event, so it fires on every press that is not over UI. A
            // miss keeps the previous selection, so listeners get the same name again, or the
            // empty string if nothing was ever chosen.
            if (characterSelected != string.Empty)
            {
                OnCharacterSelected();
            }
            else
            {
                characterSelected = string.Empty;
                OnCharacterSelected();
            }
        }
    }

    public void AcceptCharacter()
    {
        if(characterSelected != string.Empty)
        {
            if(characterSelected == SaveProgress.Player.Nacho.ToString())
            {
                // A new PlayerNode with a two-slot string array replaces whatever player was
                // saved.
                SaveProgress.PlayerSaved = new PlayerNode(SaveProgress.Player.Nacho.ToString(), new string[2]);
            }
            else
            {
                SaveProgress.PlayerSaved = new PlayerNode(SaveProgress.Player.Pato.ToString(), new string[2]);
            }

            _sceneLoader.ChangeSceneByName(SceneLoader.Scenes.intro);
        }
    }

    private void OnCharacterSelected()
    {
        if (CharacterSelected != null)
        {
            CharacterSelected(characterSelected);
        }
    }
}
