/*
 * Base for formation scenes. Start may show or hide seba during quest 14. It counts how many of
 * the subclass's fossilsToDig are unlocked in the album and writes either the completed text or a
 * count into formationCompleted, which slides in after one second. Update calls the subclass's
 * ModifySceneByQuest once, on the first frame a current quest exists.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class SceneModifyer : MonoBehaviour {

    public static string COMPLETED = "FORMACIÓN \nCOMPLETA";
    public static string REMAINING = "FÓSILES: ";

    protected bool loaded = false;
    public GameObject seba;
    /// <summary>
    /// Subclasses assign this before calling base.Start; if it is null, the fossil count and banner
    /// are skipped entirely.
    /// </summary>
    protected string[] fossilsToDig = null;
    public GAui formationCompleted;

    protected virtual void Start()
    {
        CheckIfSebaMustBe();

        if (fossilsToDig != null)
        {
            int fossilsDigged = CheckIfAllDigged();
            
            // With fossilsToDig set, CheckIfAllDigged returns between 0 and Length. For example, 2
            // of 2 unlocked shows COMPLETED, and 1 of 2 shows "FÓSILES: 1/2".
            if(fossilsDigged >= fossilsToDig.Length)
            {
                Debug.Log("All Digged " + gameObject.name);
                formationCompleted.GetComponent<Text>().text = COMPLETED;

            }else if(formationCompleted != null)
            {
                formationCompleted.GetComponent<Text>().text = REMAINING + fossilsDigged + "/" + fossilsToDig.Length;
            }

            StartCoroutine(EnterCompleted());
        }
    }

    /// <summary>
    /// The loaded flag makes ModifySceneByQuest run only once per scene instance.
    /// </summary>
    protected virtual void Update() {
        if (!loaded)
        {
            if (ProgressManager.Instance.CurrentQuest != null)
            {
                // hay que empezar a vigilar la currentQuest
                ModifySceneByQuest();
                loaded = true;
            }
        }
    }

    private void CheckIfSebaMustBe()
    {
        // Only during quest 14 does seba get a coin flip, in every formation scene except the one
        // tied to the saved culprit. Any other culprit value leaves him as placed in the scene.
        if(ProgressManager.Instance.CurrentQuest != null && ProgressManager.Instance.CurrentQuest.id  == 14)
        {
            switch (SaveProgress.TheftGuilty)
            {
                case "lila":
                    {
                        if(SceneManager.GetActiveScene().name.ToLower() != "formationcordobes")
                            this.seba.SetActive(ChanceOfSebaBeingHere());
                    }break;
                case "aurelio":
                    {
                        if (SceneManager.GetActiveScene().name.ToLower() != "formationsaucecanelones")
                            this.seba.SetActive(ChanceOfSebaBeingHere());
                    }break;
                case "sol":
                    {
                        if (SceneManager.GetActiveScene().name.ToLower() != "formationcolonia")
                            this.seba.SetActive(ChanceOfSebaBeingHere());
                    }break;
            }
        }
    }

    private bool ChanceOfSebaBeingHere()
    {
        // The integer Random.Range excludes its upper bound, so this yields 0 or 1 and seba
        // appears half the time.
        int chance = Random.Range(0, 2);
        return (chance == 0);
    }

    protected virtual int CheckIfAllDigged()
    {
        int fossilsCounter = 0;

        if(fossilsToDig != null)
        {
            for (int i = 0; i < fossilsToDig.Length; i++)
            {
                // Album keys are the lowercased fossil names.
                if (SaveProgress.GetAlbumNode(fossilsToDig[i].ToLower()).Unlocked)
                    fossilsCounter++;
            }

            return fossilsCounter;
        }

        return -1;
    }

    private IEnumerator EnterCompleted()
    {
        yield return new WaitForSeconds(1);
        formationCompleted.MoveIn();
    }

    public abstract void ModifySceneByQuest();
}
