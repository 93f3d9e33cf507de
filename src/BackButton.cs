/*
 * Turns a UI button into a quit-to-world-map prompt. Start finds the scene loader and the button
 * by object name and attaches the click handler. A click detaches the handler, sends a talk action
 * and waits for the dialog manager's question result. A yes answer stops sounds and loads the
 * world map; a no answer closes the dialog and re-arms the button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BackButton : MonoBehaviour
{
    Button backMapButton;
    SceneLoader scnLoader;
    UnityAction goMapAction;

    private void Start()
    {
        scnLoader = GameObject.Find("SceneLoader").GetComponent<SceneLoader>();
        backMapButton = GameObject.Find("backButton").GetComponent<Button>();
        // The lambda is kept in a field because RemoveListener only detaches the same delegate
        // instance that AddListener was given.
        goMapAction = () => GoMap();

        if (backMapButton != null)
        {
            backMapButton.onClick.AddListener(goMapAction);
        }
    }

    void GoMap()
    {
        // Detached until the question is answered, so further taps cannot send a second talk
        // action or subscribe OnQuestionAnswered twice.
        backMapButton.onClick.RemoveListener(goMapAction);
       
        TalkToAlana();
    }

    void TalkToAlana()
    {

        ProgressManager.Instance.SendAction(new GameAction("dra_alana", "talk", "str_quit_to_world_map"));

        GameDialogManager.Instance.OnQuestionOver += OnQuestionAnswered;
    }

    public void OnQuestionAnswered(bool answer)
    {
        if (answer)
        {
            if (scnLoader)
            {
                SoundManager.Instance.StopAllLoopingSounds();
                SoundManager.Instance.StopAllPoolSounds();
                // Unsubscribing before the scene change keeps this handler from running on later
                // questions.
                GameDialogManager.Instance.OnQuestionOver -= OnQuestionAnswered;
                scnLoader.ChangeSceneByName(SceneLoader.Scenes.WorldMapScene);
            }
        }
        else
        {
            GameDialogManager.Instance.OnQuestionOver -= OnQuestionAnswered;
            GameDialogManager.Instance.DeactivateContent();
            backMapButton.onClick.AddListener(goMapAction);
        }
    }
}
