/*
 * Drives the museum scene's finale. Once a current quest exists, ModifySceneByQuest disables
 * digging, shows the juan object from quest 11 on, and shows seba from quest 14 on if he was
 * found. Update waits for quest 15 with no dialog active, then runs ShowEndingFade: fade to black,
 * type out the ending line, reveal and make every Dialogable clap, fade back, open the ending
 * dialog and set goMap. Once that dialog closes, GoMap marks the game completed and loads the map.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MuseumModifyer : SceneModifyer {

    public GameObject dra_alana;
    public GameObject juan;
    public GameObject lila;
    public GameObject jose;
    public GameObject aurelio;
    public GameObject sol;
    public GameObject mica;

    public GameObject blackFade;
    public SceneLoader sceneloader;

    private string endingText = "UNAS HORAS DESPUÉS...";
    private Color black;
    private Color blackNoAlpha;
    /// <summary>
    /// endingShown keeps the ending from starting twice. goMap is set only after the ending dialog
    /// opens, and lets Update move to the map once that dialog is no longer active.
    /// </summary>
    private bool endingShown = false;
    private bool goMap = false;

    public override void ModifySceneByQuest()
    {
        Quest quest = ProgressManager.Instance.CurrentQuest;

        PlayerControl player = GameObject.Find("Player").GetComponent<PlayerControl>();
        player.AllowedToDig = false;

        if (quest.id >= 11)
        {
            juan.SetActive(true);
        }

        if(quest.id >= 14 && SaveProgress.FoundSeba)
        {
            seba.SetActive(true);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Skipped once GameCompleted is set, so revisiting the museum after finishing does not
        // replay the ending.
        if (!SaveProgress.GameCompleted && ProgressManager.Instance.CurrentQuest != null)
        {
            if (ProgressManager.Instance.CurrentQuest.id >= 15)
            {
                if (!endingShown)
                {
                    if (!GameDialogManager.Instance.active)
                    {
                        endingShown = true;
                        StartCoroutine(ShowEndingFade());
                    }
                }else
                {
                    if (!GameDialogManager.Instance.active)
                    {
                        if (goMap)
                        {
                            goMap = false;
                            StartCoroutine(GoMap());
                        }
                    }
                }
            }
        }

        // The 2 key starts the ending sequence directly, whatever the quest or endingShown.
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            StartCoroutine(ShowEndingFade());
        }
    }

    private void ShowCharactersClapping()
    {
        // FindObjectsOfTypeAll also returns inactive objects, which is why each one is activated
        // before clapping. The one named aurelio is left out of the loop and claps through its
        // Aurelio component instead.
        Dialogable[] characters = Resources.FindObjectsOfTypeAll(typeof(Dialogable)) as Dialogable[];

        foreach (Dialogable character in characters)
        {
            character.gameObject.SetActive(true);
            if (character.name != "aurelio")
            {
                character.Clap();
            }
        }

        aurelio.GetComponent<Aurelio>().Clap();
    }

    IEnumerator ShowEndingFade()
    {
        dra_alana.GetComponent<Dialogable>().clapping = true;
        seba.GetComponent<Dialogable>().clapping = true;

        black = Color.black;
        blackNoAlpha = new Color(0, 0, 0, 0);
        blackFade.gameObject.SetActive(true);
        yield return Fade(3, blackNoAlpha, black);

        yield return WriteEndMessage();

        ShowCharactersClapping();

        yield return Fade(3, black, blackNoAlpha);
        blackFade.gameObject.SetActive(false);

        GameDialogManager.Instance.ShowDialog("ending", true);

        FXManager.Instance.Play(FXManager.SFX.APLAUSOS,false, 0.5f);
        goMap = true;
    }

    /// <summary>
    /// Lerps the overlay colour by elapsed/time once per frame; with time 3, the alpha is about 0.5
    /// at 1.5 seconds. The step is computed before elapsed grows, so the last frame sets a value
    /// just short of the target.
    /// </summary>
    IEnumerator Fade(float time, Color original, Color target)
    {
        float elapsedTime = 0;

        while (elapsedTime < time)
        {
            Color step = Color.Lerp(original, target, elapsedTime / time);
            elapsedTime += Time.deltaTime;
            blackFade.GetComponent<Image>().color = step;
            yield return new WaitForEndOfFrame();
        }

    }

    IEnumerator WriteEndMessage()
    {
        for(int i = 0; i < endingText.Length; i++)
        {
            // Appends one character every 0.2 seconds, so the 21-character line takes about 4.2
            // seconds. It then stays for 3 seconds before being cleared.
            blackFade.transform.Find("Text").GetComponent<Text>().text += endingText[i];
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(3);

        blackFade.transform.Find("Text").GetComponent<Text>().text = string.Empty;
    }

    IEnumerator GoMap()
    {
        SaveProgress.GameCompleted = true;
        yield return new WaitForSeconds(2);
        sceneloader.ChangeSceneByName(SceneLoader.Scenes.map);
    }
}
