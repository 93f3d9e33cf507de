using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


public class DialogSystem : MonoBehaviour
{
    public class CharacterDialog
    {
        public enum Actors
        {
            Girl = 1,
            Boy	 = 2,
            Professor = 3
        }

        int		_id;
        string		_text;
        Actors		_actor;
        bool		_isQuestion;
        string 		_key;

        public int id
        {
            get {return _id;}
            set { _id = value; }
        }

        public string text
        {
            get {return _text;}
            set { _text = value; }
        }

        public bool question
        {
            get {return _isQuestion;}
            set { _isQuestion = value; }
        }

        public string key
        {
            get {return _key;}
            set { _key = value; }
        }

        public Actors actor
        {
            get {return _actor;}
            set { _actor = value; }
        }

        public CharacterDialog(int id, string key, string text, int actorId, bool isQuestion)
        {
            _id = id;
            string s = System.Text.RegularExpressions.Regex.Unescape(text);
            _text = s.ToUpper();
            _key = key;
            _isQuestion = isQuestion;
            actor = (Actors)actorId;
        }
    }

    protected DialogSystemEvent callbackFunc;

    public delegate void DialogSystemEvent(bool answer);

    public Transform _container;
    public List<Sprite> characterPortraits;

    List<CharacterDialog>	dialogs;
    List<CharacterDialog>	altDialogs;
    List<string>		additionalLines;

    CharacterDialog currAltDialog;

    int	currentPosition;
    int dialogsCount;
    int currentDialog;
    float delay = 0.05f;

    string  currentText;


    //JSON
    private static string encodedJSON;
    private static JSONObject jDialogs;
    public bool autoStart;

    bool	isActive;
    bool	dialogIsOver;
    bool        isIndividual;

    Image yesButtonImg;
    Image noButtonImg;

    Image characterAvatar;
    Text  avatarDialog;
    Text avatarName;

    Button buttonYes;
    Button buttonNo;

    public SceneLoader sceneLoader;
    public SceneLoader.Scenes goToScene;

    void Awake()
    {
        ManageJSONFile();
        Initialize();
        AddLoadedDialogs();
        if (this.autoStart)
        {
            Show();
        }
    }

    void ManageJSONFile()
    {
        if (DialogSystem.encodedJSON == null)
        {
            DialogSystem.encodedJSON = LoadResourceTextfile("game_dialogs");
        }
        JSONObject jsonObject = new JSONObject(DialogSystem.encodedJSON);
        DialogSystem.jDialogs = jsonObject.list[0];
    }

    void Initialize()
    {
        dialogs = new List<CharacterDialog>();
        altDialogs = new List<CharacterDialog>();
        additionalLines = new List<string>();
        isActive = false;

        _container.gameObject.SetActive(isActive);

        Transform textImage = _container.Find("DialogTextImage");
        Transform text = textImage.Find("txtDialog");
        Transform txtAvatarName = _container.Find("txtAvatarName");

        Transform yesButton = _container.Find("yesButton");
        Transform noButton = _container.Find("noButton");

        characterAvatar = _container.Find("DialogAvatar").GetComponent<Image>();

        buttonYes = yesButton.GetComponent<Button>();
        buttonYes.onClick.AddListener(() => { OnQuestionAnswered(true); });

        buttonNo = noButton.GetComponent<Button>();
        buttonNo.onClick.AddListener(() => { OnQuestionAnswered(false); });

        yesButtonImg = yesButton.GetComponent<Image>();
        noButtonImg = noButton.GetComponent<Image>();

        yesButtonImg.enabled = false;
        noButtonImg.enabled = false;
        noButton.GetComponent<Image>().enabled = false;

        avatarName = txtAvatarName.gameObject.GetComponent<Text>();
        avatarDialog = text.gameObject.GetComponent<Text>();
    }

    void AddLoadedDialogs()
    {
        int indexDialog, indexScene, indexChar;
        string key, dialogText;
        bool isQuestion;

        int sceneIndex = SceneManager.GetActiveScene().buildIndex;

        foreach (JSONObject jsonItem in jDialogs.list)
        {
            indexScene = (int)jsonItem.GetField("scene_id").n;
            if (indexScene == sceneIndex)
            {
                indexDialog = (int)jsonItem.GetField("id").n;
                key = jsonItem.GetField("key").str;
                dialogText = jsonItem.GetField("text").str;
                isQuestion = jsonItem.GetField("isQuestion").b;
                indexChar = (int)jsonItem.GetField("char").n;
                if (jsonItem.GetField("isDialog").b)
                {
                    dialogs.Add(new CharacterDialog(indexDialog, key, dialogText, indexChar, isQuestion));
                }
                else
                {
                    altDialogs.Add(new CharacterDialog(indexDialog, key, dialogText, indexChar, isQuestion));
                }
            }
        }
        dialogsCount = dialogs.Count;
    }

    void Update()
    {
        if (!isActive)
            return;

        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            if (!isIndividual)
            {
                Show();
            }
            else
            {
                // Close the individual dialog if is not a question
                if (currAltDialog != null && !currAltDialog.question)
                    CloseDialog();
            }
        }
    }

    /// <summary>
    /// Show the actors dialogs in the control
    /// </summary>
    public void Show()
    {
        isIndividual = false;
        isActive = true;
        _container.gameObject.SetActive(isActive);

        if (currentDialog < dialogsCount)
        {
            ChangeAvatarAndName(currentDialog);

            WriteText(dialogs[currentDialog].text);
            currentDialog++;
        }
        else
            CloseDialog();
    }

    /// <summary>
    /// Show the actors dialogs by key in the control
    /// </summary>
    /// <param name="key">Key</param>
    public void ShowByKey(string key)
    {
        CharacterDialog dialog = GetDialogByKey(key);
        if (dialog == null)
            return;

        ShowById(dialog.id);
    }

    /// <summary>
    /// Show the actors dialogs by id in the control
    /// </summary>
    /// <param name="id">Id</param>
    public void ShowById(int id)
    {
        Debug.Log(altDialogs);
        CharacterDialog dialog = GetDialogById(id);

        if (dialog != null)
        {
            isIndividual = true;
            isActive = true;
            _container.gameObject.SetActive(true);
            currAltDialog = dialog;

            string actorName = string.Empty;
            switch (dialog.actor)
            {
                case CharacterDialog.Actors.Girl:
                    actorName = "PATO";
                    break;
                case CharacterDialog.Actors.Boy:
                    actorName = "AGUS";
                    break;
                case CharacterDialog.Actors.Professor:
                    actorName = "PROFE";
                    break;
            }

            int actorIndex = (int)dialog.actor - 1;
            characterAvatar.sprite = characterPortraits[actorIndex];
            avatarName.text = actorName;
            WriteText(dialog.text);
        }
    }

    /// <summary>
    /// Get the dialogs by Id
    /// </summary>
    /// <param name="index">Id Value</param>
    public CharacterDialog GetDialogById(int index)
    {
        foreach (CharacterDialog dialog in altDialogs)
        {
            if (dialog.id == index)
            {
                return dialog;
            }
        }
        return null;
    }

    /// <summary>
    /// Get the dialogs by key
    /// </summary>
    /// <param name="index">Key Value</param>
    public CharacterDialog GetDialogByKey(string index)
    {
        foreach (CharacterDialog dialog in altDialogs)
        {
            if (dialog.key == index)
            {
                return dialog;
            }
        }
        return null;
    }

    public void OnQuestionAnswered(bool yesno)
    {
        CloseDialog();

        if (callbackFunc != null)
        {
            callbackFunc(yesno);
        }
    }

    public void CloseDialog()
    {
        yesButtonImg.enabled = false;
        noButtonImg.enabled = false;
        ResetDialogs();
        Hide();

        if (callbackFunc != null)
        {
            callbackFunc(false);
        }
    }

    public void Hide()
    {
        isActive = false;
        _container.gameObject.SetActive(false);
    }

    void WriteText(string currText)
    {
        avatarDialog.text = string.Empty;
        currentPosition = 0;
        currentText = currText;
        StartCoroutine(WriteByLetter(this.delay));
    }

    IEnumerator WriteByLetter(float delay)
    {
        foreach (string line in this.additionalLines)
        {
            this.currentText += "\n" + line;
        }

        while (currentPosition < currentText.Length)
        {
            avatarDialog.text += currentText[currentPosition++];
            yield return new WaitForSeconds(delay);
        }

        ProccessAfterDialog();
    }

    private void ProccessAfterDialog()
    {
        if (isIndividual && currAltDialog.question)
        {
            yesButtonImg.enabled = true;
            noButtonImg.enabled = true;
        }
    }

    void ChangeAvatarAndName(int currentDialog)
    {
        string actorName = string.Empty;

        switch (dialogs[currentDialog].actor)
        {
            case CharacterDialog.Actors.Girl:
                actorName = "PATO";
                break;
            case CharacterDialog.Actors.Boy:
                actorName = "AGUS";
                break;
            case CharacterDialog.Actors.Professor:
                actorName = "PROFE";
                break;
        }

        int actorIndex = (int)dialogs[currentDialog].actor - 1;

        characterAvatar.sprite = characterPortraits[actorIndex];
        avatarName.text = actorName;
    }

    void ResetDialogs()
    {
        this.currentDialog = 0;
    }

    public bool active
    {
        get { return isActive; }
        set { isActive = value; }
    }

    public void OnDialogComplete(DialogSystemEvent myCallback)
    {
        callbackFunc = myCallback;
    }

    public static string LoadResourceTextfile(string path)
    {
        string filePath = path.Replace(".json", string.Empty);

        TextAsset targetFile = Resources.Load<TextAsset>(filePath);

        return targetFile.text;
    }
}
