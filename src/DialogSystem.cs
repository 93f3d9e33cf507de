/*
 * The game's dialog box (GameDialogManager, in the file of the DialogSystem it grew from). One
 * instance lasts across scenes; Initialize loads the active scene's dialogs from "game_dialogs"
 * (entries whose scene_id is the scene's build index) and binds the box to the scene's
 * "GameDialog" container, or to the one set through dialogContainer. ShowDialog types a keyed
 * dialog letter by letter with the speaker's portrait and name; a tap shows the key's next part
 * ("_1", "_2"...) or closes it, and a dialog asked while another shows waits its turn. A question
 * waits for yes or no, which OnQuestionOver's handlers get once; OnDialogOver's handlers run once
 * when the box closes. A talk action sent through ProgressManager shows the dialog keyed by its
 * description.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


/// <summary>
/// Two lists of scene entries drive the box. Show walks dialogs in order through currentDialog.
/// ShowByKey and ShowById reach altDialogs entries, and a tap moves through their numbered parts.
/// </summary>
public class GameDialogManager : MonoBehaviour
{
    /// <summary>
    /// The constructor upper-cases every text, so all shown text is upper case. actorId is cast
    /// without a check, so a value outside 1 to 3 gives an unnamed Actors value.
    /// </summary>
    public class CharacterDialog
    {
        /// <summary>
        /// Values start at 1 so that actor minus one indexes characterPortraits: Girl uses sprite
        /// 0, Boy 1, Professor 2. The list needs at least three sprites in that order.
        /// </summary>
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
            // Unescape turns escape sequences stored in the JSON text, such as \n, into the
            // characters themselves before upper-casing.
            string s = System.Text.RegularExpressions.Regex.Unescape(text);
            _text = s.ToUpper();
            _key = key;
            _isQuestion = isQuestion;
            actor = (Actors)actorId;
        }
    }

    /// <summary>
    /// This is the single handler for a question's answer. OnQuestionAnswered clears it before
    /// calling it, so a handler set again from inside itself stays for the next question.
    /// </summary>
    protected DialogSystemEvent callbackFunc;

    public delegate void DialogSystemEvent(bool answer);

    public delegate void DialogOverEvent();

    /// <summary>
    /// CloseDialog copies this delegate, sets it to null and then invokes the copy. Every handler
    /// runs once, and handlers added during that call wait for the next close.
    /// </summary>
    public DialogOverEvent OnDialogOver;

    private static GameDialogManager instance;

    public bool ContainerSet;

    /// <summary>
    /// These are built once in Awake so that RemoveListener in Initialize finds the same delegate
    /// instance, and a button never gets a listener twice across rebinds.
    /// </summary>
    UnityAction answerYes;
    UnityAction answerNo;
    UnityAction skipDialogs;
    GameObject skipButton;
    bool skipOption;
    /// <summary>
    /// This holds the last talk action shown, and OnActionSent compares against it by reference.
    /// </summary>
    GameAction lastTalk;
    /// <summary>
    /// This holds keys asked with waitTurn while the box was active. CloseDialog shows the oldest
    /// one first.
    /// </summary>
    Queue<string> pendingDialogs = new Queue<string>();

    public Transform _container;
    public List<Sprite> characterPortraits;

    /// <summary>
    /// dialogs holds the scene entries whose isDialog is true. altDialogs holds the rest, which are
    /// reached by key or id.
    /// </summary>
    List<CharacterDialog>	dialogs;
    List<CharacterDialog>	altDialogs;
    /// <summary>
    /// Each text written gets these lines appended, each on its own line. Initialize empties the
    /// list.
    /// </summary>
    List<string>		additionalLines;

    CharacterDialog currAltDialog;

    /// <summary>
    /// This is the index of the next character that WriteByLetter adds to the text field.
    /// </summary>
    int	currentPosition;
    int dialogsCount;
    /// <summary>
    /// This is the index into dialogs of the entry Show writes next. ResetDialogs sets it back to 0
    /// on each close.
    /// </summary>
    int currentDialog;
    /// <summary>
    /// This is the number of seconds between letters. At 0.05, a 40-character text takes about two
    /// seconds.
    /// </summary>
    float delay = 0.05f;

    string  currentText;


    //JSON
    private static string encodedJSON;
    /// <summary>
    /// encodedJSON is loaded from Resources once per process. jDialogs is parsed again from it on
    /// every Awake.
    /// </summary>
    private static JSONObject jDialogs;
    public bool autoStart;

    bool	isActive;
    /// <summary>
    /// This becomes true once the last letter is written, and Update ignores taps until then.
    /// </summary>
    bool	dialogIsOver;
    /// <summary>
    /// This is true while an altDialogs entry shows through ShowById, and false while Show walks
    /// dialogs.
    /// </summary>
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

    /// <summary>
    /// With autoStart, the box binds its container and starts the dialogs sequence right away. The
    /// listeners are created first so Initialize can attach them.
    /// </summary>
    void Awake()
    {
        ManageJSONFile();
        answerYes = () => { OnQuestionAnswered(true); };
        answerNo = () => { OnQuestionAnswered(false); };
        skipDialogs = CloseDialog;
        if (this.autoStart)
        {
            Initialize();
            Show();
        }
    }

    /// <summary>
    /// The static is assigned only here, so an instance already placed in a scene is not returned.
    /// The first access builds one from the prefab at this Resources path and keeps it across scene
    /// loads.
    /// </summary>
    public static GameDialogManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Managers/GameDialogManager"));
                instance = go.GetComponent<GameDialogManager>();
                instance.name = "GameDialogManager";
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void ManageJSONFile()
    {
        if (GameDialogManager.encodedJSON == null)
        {
            GameDialogManager.encodedJSON = LoadResourceTextfile("game_dialogs");
        }
        JSONObject jsonObject = new JSONObject(GameDialogManager.encodedJSON);
        // Only the first element of the root's list is kept. Its list holds the entries that
        // AddLoadedDialogs reads.
        GameDialogManager.jDialogs = jsonObject.list[0];
    }

    /// <summary>
    /// The lists are rebuilt on every call, so calling it after a scene change loads that scene's
    /// entries. The container setup below runs only when the box is not already bound.
    /// </summary>
    public void Initialize()
    {
        dialogs = new List<CharacterDialog>();
        altDialogs = new List<CharacterDialog>();
        additionalLines = new List<string>();
        AddLoadedDialogs();

        // Removing before adding keeps exactly one subscription, however many times Initialize
        // runs.
        ProgressManager.Instance.ActionSent -= OnActionSent;
        ProgressManager.Instance.ActionSent += OnActionSent;

        // Already bound to a container that is still there: the box keeps what it shows.
        if (ContainerSet && _container != null)
            return;

        if (_container == null)
            _container = GameObject.Find("GameDialog").transform;
        ContainerSet = true;
        // Binding a container drops any queued keys and starts hidden.
        pendingDialogs.Clear();
        isActive = false;

        _container.gameObject.SetActive(isActive);

        // The container's children must carry these exact names. If one is missing, Find returns
        // null and the following GetComponent call throws.
        Transform textImage = _container.Find("DialogTextImage");
        Transform txtDialog = textImage.Find("txtDialog");
        Transform txtAvatarName = _container.Find("txtAvatarName");

        Transform yesButton = _container.Find("yesButton");
        Transform noButton = _container.Find("noButton");

        characterAvatar = _container.Find("DialogAvatar").GetComponent<Image>();

        buttonYes = yesButton.GetComponent<Button>();
        buttonYes.onClick.RemoveListener(answerYes);
        buttonYes.onClick.AddListener(answerYes);

        buttonNo = noButton.GetComponent<Button>();
        buttonNo.onClick.RemoveListener(answerNo);
        buttonNo.onClick.AddListener(answerNo);

        Transform skip = _container.Find("skipButton");
        // The skip button is optional. Without it, ShowSkipOption and HideSkipOption only store
        // the flag.
        skipButton = skip ? skip.gameObject : null;
        if (skipButton)
        {
            skip.GetComponent<Button>().onClick.RemoveListener(skipDialogs);
            skip.GetComponent<Button>().onClick.AddListener(skipDialogs);
            skipButton.SetActive(false);
        }

        yesButtonImg = yesButton.GetComponent<Image>();
        noButtonImg = noButton.GetComponent<Image>();

        yesButtonImg.enabled = false;
        noButtonImg.enabled = false;
        noButton.GetComponent<Image>().enabled = false;

        avatarName = txtAvatarName.gameObject.GetComponent<Text>();
        avatarDialog = txtDialog.gameObject.GetComponent<Text>();
    }

    void AddLoadedDialogs()
    {
        int indexDialog, indexScene, indexChar;
        string key, dialogText;
        bool isQuestion;

        // The build index of the active scene picks which entries load. scene_id is read as a
        // number and cast to int.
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
        // Show stops at this count, so entries added later are not played by Show.
        dialogsCount = dialogs.Count;
    }

    void Update()
    {
        // Taps count once the text is fully written.
        if (!isActive || !dialogIsOver)
            return;

        // A left click or the start of the first touch counts. One tap per frame moves the box on
        // once.
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            if (!isIndividual)
            {
                Show();
            }
            else
            {
                // Show the next part of the individual dialog, or close it, if is not a question
                if (currAltDialog != null && !currAltDialog.question)
                    ShowNextPart();
            }
        }
    }

    /// <summary>
    /// Show the actors dialogs in the control
    /// </summary>
    public void Show()
    {
        // Each call writes dialogs[currentDialog] and advances. With three entries, the fourth
        // call closes the box and the index returns to 0.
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
        // The key is resolved to an id, and ShowById then searches again by id. If entries share
        // an id, the first with that id is shown, even when it has another key.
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
            // The skip button appears only if ShowSkipOption set skipOption.
            if (skipButton)
                skipButton.SetActive(skipOption);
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
            // WriteText stops any typing in progress, so a new dialog replaces the old text at
            // once.
            WriteText(dialog.text);
        }
    }

    /// <summary>
    /// Get the dialogs by Id
    /// </summary>
    /// <param name="id">Id Value</param>
    public CharacterDialog GetDialogById(int id)
    {
        // This is a linear search over altDialogs only. It returns the first match, or null when
        // nothing matches.
        foreach (CharacterDialog dialog in altDialogs)
        {
            if (dialog.id == id)
            {
                return dialog;
            }
        }
        return null;
    }

    /// <summary>
    /// Get the dialogs by key
    /// </summary>
    /// <param name="key">Key Value</param>
    public CharacterDialog GetDialogByKey(string key)
    {
        foreach (CharacterDialog dialog in altDialogs)
        {
            if (dialog.key == key)
            {
                return dialog;
            }
        }
        return null;
    }

    /// <summary>
    /// Closing first means the handler runs with the box hidden, or with a queued dialog already
    /// showing. The handler is copied and cleared, so one answer reaches it at most once.
    /// </summary>
    public void OnQuestionAnswered(bool yesno)
    {
        CloseDialog();

        DialogSystemEvent answered = callbackFunc;
        callbackFunc = null;
        if (answered != null)
        {
            answered(yesno);
        }
    }

    public void CloseDialog()
    {
        // isActive is captured before Hide, so closing a box that is already hidden neither
        // dequeues a key nor fires OnDialogOver.
        bool wasActive = isActive;
        yesButtonImg.enabled = false;
        noButtonImg.enabled = false;
        ResetDialogs();
        Hide();

        if (wasActive && pendingDialogs.Count > 0)
        {
            // Hide has already cleared isActive, so the queued key shows at once. OnDialogOver
            // waits until a close finds the queue empty. A queued key missing from the scene shows
            // nothing.
            ShowDialog(pendingDialogs.Dequeue(), true);
            return;
        }

        if (wasActive && OnDialogOver != null)
        {
            DialogOverEvent over = OnDialogOver;
            OnDialogOver = null;
            over();
        }
    }

    public void Hide()
    {
        isActive = false;
        // Hide only hides the box. It leaves the queue, currentDialog and OnDialogOver as they
        // are.
        _container.gameObject.SetActive(false);
    }

    void WriteText(string currText)
    {
        // StopAllCoroutines halts every coroutine on this component, including typing in progress,
        // before the field is cleared and typing starts over.
        StopAllCoroutines();
        dialogIsOver = false;
        avatarDialog.text = string.Empty;
        currentPosition = 0;
        currentText = currText;
        StartCoroutine(WriteByLetter(this.delay));
    }

    IEnumerator WriteByLetter(float delay)
    {
        // The additional lines are appended when the coroutine starts, so they are typed after the
        // main text.
        foreach (string line in this.additionalLines)
        {
            this.currentText += "\n" + line;
        }

        while (currentPosition < currentText.Length)
        {
            avatarDialog.text += currentText[currentPosition++];
            // WaitForSeconds uses scaled time, so typing pauses while Time.timeScale is 0.
            yield return new WaitForSeconds(delay);
        }

        ProcessAfterDialog();
    }

    private void ProcessAfterDialog()
    {
        dialogIsOver = true;
        // The yes and no buttons appear only for a question shown through ShowById. Update ignores
        // taps on questions, so only an answer closes them.
        if (isIndividual && currAltDialog.question)
        {
            yesButtonImg.enabled = true;
            noButtonImg.enabled = true;
        }
    }

    /// <summary>
    /// This uses the same actor-to-name and portrait mapping as ShowById, but for the dialogs list.
    /// </summary>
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
        // The setter changes only the flag, not the container's visibility.
        get { return isActive; }
        set { isActive = value; }
    }

    /// <summary>
    /// This replaces any earlier handler, exactly like setting OnQuestionOver.
    /// </summary>
    public void OnDialogComplete(DialogSystemEvent myCallback)
    {
        callbackFunc = myCallback;
    }

    public DialogSystemEvent OnQuestionOver
    {
        get { return callbackFunc; }
        set { callbackFunc = value; }
    }

    public Transform dialogContainer
    {
        get { return _container; }
        // Giving a different transform clears ContainerSet, so the next Initialize or ShowDialog
        // rebinds the children and listeners to it.
        set
        {
            if (_container != value)
                ContainerSet = false;
            _container = value;
        }
    }

    /// <summary>
    /// Shows the dialog of that key. While another dialog shows, it waits its turn (once), or with
    /// waitTurn false takes its place.
    /// </summary>
    public void ShowDialog(string key, bool waitTurn)
    {
        // This runs when nothing is bound yet, or when the bound container has been destroyed,
        // which Unity's null check reports as null.
        if (!ContainerSet || _container == null)
            Initialize();

        // With waitTurn false, ShowByKey replaces the current text at once.
        if (isActive && waitTurn)
        {
            // A dialog already showing or waiting is not asked twice.
            if ((currAltDialog == null || currAltDialog.key != key) && !pendingDialogs.Contains(key))
                pendingDialogs.Enqueue(key);
            return;
        }

        ShowByKey(key);
    }

    // ProgressManager broadcasts each action twice; a talk shows its dialog once.
    void OnActionSent(GameAction action)
    {
        if (action.actionType == "talk" && action != lastTalk)
        {
            lastTalk = action;
            ShowDialog(action.description, true);
        }
    }

    // "str_mu_intro_1" goes on with "str_mu_intro_2", if the scene has it.
    void ShowNextPart()
    {
        string key = currAltDialog.key;
        int cut = key.LastIndexOf('_');
        int part;
        CharacterDialog next = null;
        // A key with no underscore, or with no number after its last one, has no next part, so the
        // box closes.
        if (cut >= 0 && int.TryParse(key.Substring(cut + 1), out part))
            next = GetDialogByKey(key.Substring(0, cut + 1) + (part + 1));

        if (next != null)
            ShowById(next.id);
        else
            CloseDialog();
    }

    public void DeactivateContent()
    {
        // Unlike CloseDialog, this only hides the box. The queue, the sequence index and
        // OnDialogOver are left untouched.
        Hide();
    }

    public void ShowSkipOption()
    {
        skipOption = true;
        // When the box is hidden, the button appears on the next ShowById.
        if (skipButton)
            skipButton.SetActive(isActive);
    }

    public void HideSkipOption()
    {
        skipOption = false;
        if (skipButton)
            skipButton.SetActive(false);
    }

    public static string LoadResourceTextfile(string path)
    {
        // The extension is stripped because Resources.Load takes paths without one. A missing
        // asset makes Load return null, and reading text then throws.
        string filePath = path.Replace(".json", string.Empty);

        TextAsset targetFile = Resources.Load<TextAsset>(filePath);

        return targetFile.text;
    }
}
