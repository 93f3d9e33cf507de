/*
 * Swaps this button's image to the selected sprite the first time the selection manager reports a
 * character, then unsubscribes so later selections leave the image unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeginButton : MonoBehaviour {

    public Sprite characterSelected;

    void Start () {
        GameObject.Find("CharacterSelectionManager").GetComponent<CharacterSelectionManager>().CharacterSelected += OnCharacterSelected;
	}

    public void OnCharacterSelected(string name)
    {
        this.GetComponent<Image>().sprite = characterSelected;
        GameObject.Find("CharacterSelectionManager").GetComponent<CharacterSelectionManager>().CharacterSelected -= OnCharacterSelected;
    }
	
}
