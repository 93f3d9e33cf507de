/*
 * Turns off GUIAnimSystem's automatic animation on Awake, then loads the named demo scene as soon
 * as Start runs.
 */
using UnityEngine;

using UnityEngine.SceneManagement;


public class Demo00 : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        if (enabled)
        {
            GUIAnimSystem.Instance.m_AutoAnimation = false;
        }
    }

    void Start()
    {
        SceneManager.LoadScene("GA UUI - Demo01 (960x600px)");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
