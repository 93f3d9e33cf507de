// Stands in for the page-curl book plug-in (Book, BookFlipMode), written from the game's calls. The open spread
// shows page currentPage - 1 on LeftNext and page currentPage on RightNext; Left and Right are the turning leaf's
// two sides, which the game sets itself. Flip is the player's swipe (the host's call): it turns one leaf in that
// direction and then fires OnFlip.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum BookFlipMode { RightToLeft, LeftToRight }

public class Book : MonoBehaviour
{
    public Sprite[] bookPages = new Sprite[0];
    public int currentPage;
    public Image Left;
    public Image LeftNext;
    public Image Right;
    public Image RightNext;
    public UnityEvent OnFlip = new UnityEvent();
    public BookFlipMode FlipMode;

    public void UpdateSprites()
    {
        if (currentPage > 0 && currentPage <= bookPages.Length)
            LeftNext.sprite = bookPages[currentPage - 1];
        if (currentPage >= 0 && currentPage < bookPages.Length)
            RightNext.sprite = bookPages[currentPage];
    }

    public void Flip(BookFlipMode mode)
    {
        FlipMode = mode;
        currentPage += mode == BookFlipMode.RightToLeft ? 2 : -2;
        UpdateSprites();
        OnFlip.Invoke();
    }
}
