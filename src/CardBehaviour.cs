/*
 * Animates one selectable character card. It sways back and forth around its vertical axis for as
 * long as it exists, slides to a selected slot when its own name is reported, and slides back to
 * its starting spot otherwise. Start records that spot, subscribes to the selection manager and
 * starts the sway.
 */
using UnityEngine;

public class CardBehaviour : MonoBehaviour {

    public enum CARD_STATE
    {
        SELECTED,
        ORIGIN
    }

    public bool lookAtCamera;
    private Vector3 originalPos;
    public Transform cardSelectedPos;

    private CARD_STATE currentState;

    /// <summary>
    /// The selection string is compared with this field; it hides the inherited object name, so the
    /// GameObject's own name plays no part.
    /// </summary>
    public string name;
    public int rotationDirection;

    
    // Use this for initialization
    void Start () {
        originalPos = transform.position;
        GameObject.Find("CharacterSelectionManager").GetComponent<CharacterSelectionManager>().CharacterSelected += OnCharacterSelected;
        if (lookAtCamera)
        {
            Vector3 targetPosition =  GameObject.Find("Main Camera").transform.position;

            // Aims at the camera's position dropped to height zero rather than at the camera
            // itself.
            targetPosition.y = 0;
            this.transform.LookAt(targetPosition);
        }
        // Rotates by 0.04 of a full turn (about 14 degrees), signed by rotationDirection, over
        // three seconds after a half-second delay, then ping-pongs back and forth.
        iTween.RotateBy(this.gameObject, iTween.Hash("y", .04 * rotationDirection, "time", 3, "easeType", "easeInOutQuad", "loopType", "pingPong", "delay", .5));
    }
	
	// Update is called once per frame
	void Update () {
    }

    public void SetState(CARD_STATE newState)
    {
        currentState = newState;
        
        if(currentState == CARD_STATE.ORIGIN)
        {
            iTween.MoveTo(transform.gameObject, iTween.Hash(
                "time", 1f, 
                "x", originalPos.x,
                 "y", originalPos.y,
                 "z", originalPos.z, 
                "easeType", "easeInOutQuad"));
        }else
        {
            iTween.MoveTo(transform.gameObject, iTween.Hash(
                "time", 1f,
                "x", cardSelectedPos.position.x,
                 "y", cardSelectedPos.position.y,
                 "z", cardSelectedPos.position.z,
                "easeType", "easeInOutQuad"));
        }
    }

    public void OnCharacterSelected(string characterSelected)
    {
        if (characterSelected == name)
        {
            SetState(CardBehaviour.CARD_STATE.SELECTED);
        }
        else
        {
            SetState(CardBehaviour.CARD_STATE.ORIGIN);
        }
    }
}
