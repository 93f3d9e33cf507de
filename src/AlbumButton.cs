/*
 * Drives the album button's badge and click. Start wires the click to open the album through
 * NotebookManager, then shows or hides the new-item icon from the count of pending notifications
 * in SaveProgress. NotebookManager calls CheckNotifications again each time the album is closed,
 * so the badge keeps up with the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AlbumButton : MonoBehaviour {

    private Button _button;
    private SceneLoader _sceneLoader;
    public GameObject _newItemIcon;
    private bool _notificationsHiding;
    private float _checkInterval;

    private void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(GoToAlbum);

        CheckNotifications();
    }

    public IEnumerator ShowNotifications()
    {
        yield return new WaitForSeconds(0f);

        _newItemIcon.GetComponent<GAui>().MoveIn();
        _newItemIcon.transform.Find("itemQuantity").GetComponent<Text>().text = SaveProgress.PendingNotifications.Count.ToString();
    }

    public IEnumerator HideNotifications()
    {
        yield return new WaitForSeconds(0f);

        _newItemIcon.GetComponent<GAui>().MoveOut();
        _newItemIcon.transform.Find("itemQuantity").GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// A null list leaves the icon as it is. An empty list hides it, and any entry shows it with
    /// the count, so three pending names display "3".
    /// </summary>
    public void CheckNotifications()
    {
        if (SaveProgress.PendingNotifications != null)
        {
            if (SaveProgress.PendingNotifications.Count > 0)
                StartCoroutine(ShowNotifications());
            else
                StartCoroutine(HideNotifications());
        }
    }

    private void GoToAlbum()
    {
        FXManager.Instance.Play(FXManager.SFX.SOLTAR_HOJA, false, 0.5f);
        NotebookManager.Instance.ShowAlbum(true);
    }

    private void CleanListeners()
    {
        _button.onClick.RemoveListener(GoToAlbum);
    }
}
