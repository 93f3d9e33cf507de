/*
 * Shows a dinosaur's picture: SetImage lowercases the given name, looks it up in the "notebook"
 * JSON resource, derives a sprite name from that entry's first page, and hands it to
 * LibretaBookController to fetch the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class DinoImage : MonoBehaviour {

    public Image image;

    public void SetImage(string name) {
        print(name);
        string imageName = GetDataByDinoName(name.ToLower());
        image.overrideSprite = LibretaBookController.GetFullscreenPageSpriteByName(imageName);
        print("image set" + name);
    }
    private string GetDataByDinoName(string name) {

        string json = JSONLoader.LoadResourceTextfile("notebook");
        JSONObject pagesObject = new JSONObject(json).GetField("pages");

        for (int p = 0; p < pagesObject.list.Count; p++) {

            if (pagesObject.list[p]["name"].str.Equals(name)) {
                // Drops the page name's last two characters and turns underscores into hyphens, so
                // "t_rex_01" becomes "t-rex-".
                return pagesObject.list[p]["pages"][0].str.Substring(0, pagesObject.list[p]["pages"][0].str.Length - 2).Replace("_", "-");
            }
        }

        // When nothing matches, the image is hidden and SetImage still requests a sprite with an
        // empty name.
        image.gameObject.SetActive(false);
        print("none found");
        return string.Empty;
    }


}
