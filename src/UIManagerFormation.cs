/*
 * Keeps a formation scene's dig button in step with the player every frame. The tool named in
 * toolNeededInFormation, set through SetToolNeeded, decides the sprite. While the player holds
 * that tool and may dig, the button is opaque and clickable when CanDig has entries, and faded and
 * disabled otherwise. Dig asks the player to dig unless a dig is already under way.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManagerFormation : MonoBehaviour {
    private LevelManager levelManager;
    private PlayerControl player;
    private GameObject shovelBtn;
    private GameObject infoButton;

    public Text toolNeededInFormation;
    public Sprite shovelSprite;
    public Sprite hammerSprite;
    public Sprite notSelected;
    private bool toolSet = false;

    void Start () {
        levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        shovelBtn = GameObject.Find("shovelBtn");
        infoButton = GameObject.Find("infoButton");
        player = GameObject.Find("Player").GetComponent<PlayerControl>();
    }

    private void SetToolSprite()
    {
        // Only "hammer" gets the hammer sprite; "shovel" and any other text fall back to the
        // shovel sprite.
        if (toolNeededInFormation.text == "hammer")
        {
            shovelBtn.GetComponent<Image>().sprite = hammerSprite;
        }
        else if (toolNeededInFormation.text == "shovel")
        {
            shovelBtn.GetComponent<Image>().sprite = shovelSprite;
        }
        else
        {
            shovelBtn.GetComponent<Image>().sprite = shovelSprite;
        }
    }

	void Update () {
        if (player.HasItem(toolNeededInFormation.text) && player.AllowedToDig)
        {
            SetToolSprite();

            if (player.CanDig.Count > 0)
            {
                shovelBtn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                shovelBtn.GetComponent<Button>().interactable = true;
            }
            else
            {
                // Alpha 125 of 255 gives roughly half opacity.
                shovelBtn.GetComponent<Image>().color = new Color32(255, 255, 255, 125);
                shovelBtn.GetComponent<Button>().interactable = false;
            }
            
        }
        else
        {
            // Without the tool or permission, only the sprite and alpha change; interactable keeps
            // whatever value it last had.
            shovelBtn.GetComponent<Image>().sprite = notSelected;
            shovelBtn.GetComponent<Image>().color = new Color32(255, 255, 255, 125);
        }
    }

    public void Dig()
    {
        if (player.CurrentState != PlayerControl.GO_DIG)
            if (player.HasItem(toolNeededInFormation.text) && player.AllowedToDig)
            {
                player.Dig();
            }
    }

    public void SetToolNeeded(string name)
    {
        toolNeededInFormation.text = name;
    }
}
