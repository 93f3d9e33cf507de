/*
 * Moves the camera toward a per-character pose when the selection manager reports a choice. Start
 * records the starting position and subscribes to the event. OnCharacterSelected maps the reported
 * string to a state, and SetState tweens the camera over one second to the matching transform.
 */
using UnityEngine;

public class CameraCharacterSelection : MonoBehaviour {

	public enum CAMERA_STATE
    {
        CENTER,
        PATO,
        NACHO
    }

    public Transform patoSelectedPos;
    public Transform nachoSelectedPos;
    private Vector3 originalPos;

    private CAMERA_STATE currentState;

    private bool standing = true;

	// Use this for initialization
	void Start () {
        originalPos = transform.position;
        GameObject.Find("CharacterSelectionManager").GetComponent<CharacterSelectionManager>().CharacterSelected += OnCharacterSelected;
    }
	
	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// Stores the new state and starts a one-second ease-in-out tween to the matching target
    /// transform. The CENTER case starts no tween, so the camera stays wherever it is.
    /// </summary>
    public void SetState(CAMERA_STATE newState)
    {
        currentState = newState;

        if (currentState == CAMERA_STATE.PATO)
        {
            standing = false;
            iTween.MoveTo(transform.gameObject, iTween.Hash(
                "time", 1f,
                "x", patoSelectedPos.position.x,
                 "y", patoSelectedPos.position.y,
                 "z", patoSelectedPos.position.z,
                "easeType", "easeInOutQuad"));
            
        }
        else if (currentState == CAMERA_STATE.NACHO)
        {
            iTween.MoveTo(transform.gameObject, iTween.Hash(
                "time", 1f,
                "x", nachoSelectedPos.position.x,
                 "y", nachoSelectedPos.position.y,
                 "z", nachoSelectedPos.position.z, 
                "easeType", "easeInOutQuad"));
        }
        else
        {

        }
    }

    public void OnStoppedCamera()
    {
        standing = true;
    }

    public void OnCharacterSelected(string characterSelected)
    {
        // Matching is against the enum member names as strings, so the reported value must equal
        // them exactly. Any other string falls to CENTER, including the empty string the manager
        // sends when nothing has been picked.
        if (characterSelected == SaveProgress.Player.Pato.ToString())
        {
            SetState(CameraCharacterSelection.CAMERA_STATE.PATO);
        }
        else if (characterSelected == SaveProgress.Player.Nacho.ToString())
        {
            SetState(CameraCharacterSelection.CAMERA_STATE.NACHO);
        }
        else
        {
            SetState(CameraCharacterSelection.CAMERA_STATE.CENTER);
        }
    }
}
