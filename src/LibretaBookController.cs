/*
 * Connects the page-turning book to LibretaManager. It opens the book at a named album node and
 * forwards each page flip as a swipe direction. It also clears pending notifications for the pages
 * that come into view. Marcador objects hand their page sprites in through OnTouchedMarcador, and
 * locked pages show the leftPageLocked or rightPageLocked placeholder. Full-screen pictures for
 * the "fosiles" category are resolved from Resources.
 */
using UnityEngine;
using RAGE.Analytics;
using UnityEngine.UI;

public class LibretaBookController : MonoBehaviour
{
    public Book theBook;
    public LibretaManager theLibretaManager;

    public Sprite leftPageLocked;
    public Sprite rightPageLocked;

    public GameObject swipeTutorial;
    public FullscreenPicBehaviour picSaver;

    public GameObject swipeFinger;
    private void Start()
    {
        // The swipe hint finger shows only on the first run; after that
        // SaveProgress.SwipeAlbumFinger is set and later starts hide it.
        if (SaveProgress.SwipeAlbumFinger)
        {
            swipeFinger.SetActive(false);
        }
        else
        {
            SaveProgress.SwipeAlbumFinger = true;
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Dada un nombre, localiza la información de la página a mostrar en base a SaveProgress.
    /// </summary>
    /// <param name="albumNodeName"></param>
    public void LocateAndShowPages(string albumNodeName)
    {
        AlbumNode node = SaveProgress.GetAlbumNode(albumNodeName);
        if (node != null)
        {
            Categoria categoryTo = theLibretaManager.GetCategoriaByName(node.Category);
            if (categoryTo != null)
            {
                // The category is touched before the marker is looked up, because
                // GetMarcadorByName searches only the selected category.
                categoryTo.OnTouchedCategoria(null);
                Marcador markerTo = theLibretaManager.GetMarcadorByName(node.Marker);

                if (markerTo != null)
                {
                    // Touching the marker loads its sprites, hands them to the book and resets its
                    // active page to 0, so SetPageActive has to come after this call.
                    markerTo.OnTouchedMarcador();

                    // Busca la página actual.
                    for (int i = 1; i < markerTo.pagesArr.Length; i++)
                    {
                        // A node with two page names is matched by its second name. A node with
                        // one name is moved to an odd book page: a match at index 4 opens page 5,
                        // one at index 3 opens page 3. Index 0 is never checked, and pagesNames
                        // needs at least one entry.
                        if (node.pagesNames.Length > 1)
                        {
                            if (markerTo.pagesArr[i].name == node.pagesNames[1])
                            {
                                SetPage(i);
                                markerTo.SetPageActive(markerTo.pagesArr[i].name);
                                break;
                            }
                        }
                        else if (markerTo.pagesArr[i].name == node.pagesNames[0])
                        {
                            if (i % 2 == 0)
                                SetPage(i + 1);
                            else
                                SetPage(i);
                            markerTo.SetPageActive(markerTo.pagesArr[i].name);
                            break;
                        }
                    }
                }
                else
                {
                    Debug.Log(node.Marker + " is null");
                }
            }
            else
            {
                Debug.Log(node.Category + " is null");
            }
        }
        else
        {
            Debug.Log(node + " is null");
        }
    }

    /// <summary>
    /// A RightToLeft flip is reported as "left" and any other mode as "right". MessageReceived is
    /// cleared afterwards so the current Marcador can claim the next flip.
    /// </summary>
    public void OnPageFliped()
    {
        FXManager.Instance.Play(FXManager.SFX.SOLTAR_HOJA, false, 0.5f);

        if (theBook.FlipMode == BookFlipMode.RightToLeft)
            theLibretaManager.OnSwipedPage("left");
        else
            theLibretaManager.OnSwipedPage("right");

        theBook.UpdateSprites();
        theLibretaManager.MessageReceived = false;

        swipeTutorial.SetActive(false);

        CheckNotificationViewed();
    }

    /// <summary>
    /// Both sprites now on LeftNext and RightNext are mapped to their album nodes, and each node's
    /// pending notification is removed, so both sides of the spread count as viewed.
    /// </summary>
    private void CheckNotificationViewed()
    {
        AlbumNode node = SaveProgress.GetAlbumNodeByPage(theBook.LeftNext.sprite.name);
        if (node != null)
        {
            if (SaveProgress.PendingNotifications != null && SaveProgress.PendingNotifications.Contains(node.name))
            {
                SaveProgress.RemoveNotification(node.name);
            }
        }

        node = SaveProgress.GetAlbumNodeByPage(theBook.RightNext.sprite.name);
        if (node != null)
        {
            if (SaveProgress.PendingNotifications != null && SaveProgress.PendingNotifications.Contains(node.name))
            {
                SaveProgress.RemoveNotification(node.name);
            }
        }
    }

    /// <summary>
    /// Replaces the book's page list with the marker's sprites, placeholders included, and restarts
    /// at page 1.
    /// </summary>
    public void OnTouchedMarcador(Marcador m)
    {
        theBook.bookPages = m.CurrentPages;
        theBook.currentPage = 1;
        theBook.UpdateSprites();
        CheckNotificationViewed();
    }

    /// <summary>
    /// TwoFirstSprite returns a new two-element array, so the placeholders written here leave the
    /// next marker's pagesArr unchanged.
    /// </summary>
    public Sprite[] NextTwoSprites
    {
        get
        {
            Sprite[] pages = theLibretaManager.NextMarcador.TwoFirstSprite;
            if (!IsPageUnlocked(pages[0].name))
                pages[0] = leftPageLocked;
            if (!IsPageUnlocked(pages[1].name))
                pages[1] = rightPageLocked;
            return pages;
        }
    }

    public Sprite[] LastTwoSprites
    {
        get
        {
            Sprite[] pages = theLibretaManager.LastMarcador.TwoLastSprite;
            if (!IsPageUnlocked(pages[0].name))
                pages[0] = leftPageLocked;
            if (!IsPageUnlocked(pages[1].name))
                pages[1] = rightPageLocked;
            return pages;
        }
    }

    public void SetRightNext(Sprite next)
    {
        theBook.RightNext.sprite = next;
    }

    public void SetLeftNext(Sprite next)
    {
        theBook.LeftNext.sprite = next;
    }

    public void SetLeft(Sprite next)
    {
        theBook.Left.sprite = next;
    }

    public void SetPage(int pageNumber)
    {
        theBook.currentPage = pageNumber;
        theBook.UpdateSprites();
    }

    public void SetRight(Sprite next)
    {
        theBook.Right.sprite = next;
    }

    /// <summary>
    /// Loads from the DinoImages folder of Resources; a missing asset gives null, and a
    /// FormatException also yields null.
    /// </summary>
    public static Sprite GetFullscreenPageSpriteByName(string name)
    {
        try
        {
            print("DinoImages/" + name);
            Sprite retVal = Resources.Load<Sprite>("DinoImages/" + name);
            if (retVal != null)
                return retVal;
            return null;
        }
        catch (System.FormatException)
        {
            return null;
        }
    }

    public Sprite GetFullscreenPageSprite()
    {
        // Only the "fosiles" category, compared case-insensitively, has full-screen pictures. The
        // RightNext sprite name loses its last two characters and underscores become hyphens, so
        // "ab_cd01" becomes "ab-cd".
        if (theLibretaManager.CategoriaSelected.name.ToLower() == "fosiles")
        {
            string realName = theBook.RightNext.GetComponent<Image>().sprite.name.Substring(0, theBook.RightNext.GetComponent<Image>().sprite.name.Length - 2).Replace("_", "-");
            return GetFullscreenPageSpriteByName(realName);
        }

        return null;
    }

    public bool IsPageUnlocked(string name)
    {
        return SaveProgress.IsPageUnlocked(name);
    }

    public void UpdateSprites()
    {
        theBook.UpdateSprites();
        Debug.Log("updating");
    }
}
