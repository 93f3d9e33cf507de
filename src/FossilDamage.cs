using UnityEngine;
using UnityEngine.UI;

public class FossilDamage : MonoBehaviour {

    const int FOSSIL_STATES = 9; //Numbers of states of the fossil

    public Sprite[] fossilStates;

    private Transform _transform; //Transform reference
    private int _currentState; //holds the current state of the fossil
    private bool _isBroken; //tell us if the fossil was breaked
    private Image _currentSprite; //holds the current image of the fossil
    private Text _damageAttempts; //holds the text that display the current state: e.g. 0/9 (it belongs to 
                                    //the fossil parent (Main in hierarchy).

    void Awake()
    {
        _transform = transform;
        _damageAttempts = _transform.Find("Attempts").GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {
        _damageAttempts.text = "0/9";
        _currentSprite = GetComponent<Image>();
        _currentState = 0;
    }
	
	public void ReceiveDamage()
    {
        _currentState++;
        _damageAttempts.text = _currentState + "/" + FOSSIL_STATES;

        if (_currentState < FOSSIL_STATES)
        {//We have an state (> 0 or < 9)
            _currentSprite.overrideSprite = fossilStates[_currentState];
        }
        else
        {//The fossil was broken
            _isBroken = true;
        }
    }

    //Properties

    public bool IsBroken { get { return _isBroken; } }
}
