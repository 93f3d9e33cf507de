/*
 * Holds one marker's pages: sprite names in pagesArrStr, the loaded sprites in pagesArr, and
 * currentPages, where locked pages are swapped for placeholders. SetHojas must run first: it finds
 * the book controller and LibretaManager, subscribes to swipes, routes the touch event to both and
 * fills the count label. A touch loads the sprites from Resources and hands currentPages to the
 * book. Swipes move pagesActive[0] two pages at a time and raise PagesOver at either end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Marcador : MonoBehaviour
{
    public delegate void OnLoadMarcadorEventHandler(Marcador m);
    public delegate void OnTouchMarcadorEventHandler(Marcador m);
    public delegate void OnPagesOverEventHandler(Marcador m, string direction);

    public event OnLoadMarcadorEventHandler LoadedMarcador;
    public event OnTouchMarcadorEventHandler TouchedMarcador;
    public event OnPagesOverEventHandler PagesOver;

    private string name;
    private int marcadorNum;
    private Dictionary<int, HojaAbs> pages = new Dictionary<int, HojaAbs>();
    private int[] pagesActive = new int[2];

    public Sprite[] pagesArr;
    public string[] pagesArrStr;
    private Sprite[] currentPages;

    // JSON DATA
    private static JSONObject hojasData;
    private LibretaBookController theLibretaBookController;
    private MarcadorBtnBehaviour marcadorOnScreen;
    private int qtyToUnlock;
    private int qtyUnlocked;

    public void SetHojas()
    {
        theLibretaBookController = GameObject.Find("LibretaBookController").GetComponent<LibretaBookController>();
        LibretaManager lm = GameObject.Find("LibretaManager").GetComponent<LibretaManager>();
        // Every marker subscribes to the shared SwipedPage event; OnSwipedPage filters so only
        // LibretaManager's current marker acts on it.
        lm.SwipedPage += this.OnSwipedPage;
        // Delegates run in subscription order, so LibretaManager records the current marker before
        // the book controller receives its pages.
        this.TouchedMarcador += lm.OnTouchedMarcador;
        this.TouchedMarcador += theLibretaBookController.OnTouchedMarcador;

        currentPages = new Sprite[pagesArrStr.Length];
        // Pages count in pairs: ten names give a target of 5.
        qtyToUnlock = pagesArrStr.Length / 2;
        marcadorOnScreen = GetComponentInChildren<MarcadorBtnBehaviour>();
        if (marcadorOnScreen.QtyText)
        {
            CalculateRemainingFossils();
        }

        OnLoadedMarcador();
    }

    private void CalculateRemainingFossils()
    {
        // Counts the unlocked names and shows half of that against qtyToUnlock using integer
        // division, so 7 unlocked of 10 shows "3/5". qtyUnlocked is never cleared, so a second run
        // would add to the earlier count.
        foreach (string page in pagesArrStr)
        {
            if (theLibretaBookController.IsPageUnlocked(page))
                qtyUnlocked++;
        }

        marcadorOnScreen.SetQtyText((qtyUnlocked / 2) + "/" + qtyToUnlock);
    }

    public void ClearPages()
    {
        // Leaves every entry null; TwoFirstSprite and TwoLastSprite load from Resources for null
        // entries.
        pagesArr = new Sprite[pagesArrStr.Length];
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public int MarcadorNum
    {
        get { return this.marcadorNum; }
        set { this.marcadorNum = value; }
    }

    public Dictionary<int, HojaAbs> Pages
    {
        get { return this.pages; }
    }

    public int[] PagesActive
    {
        get { return this.pagesActive; }
        set { this.pagesActive = value; }
    }

    public Sprite[] CurrentPages
    {
        get { return this.currentPages; }
    }

    public void HidePages()
    {
        for (int i = 1; i <= this.pages.Count; i++)
        {
            if (this.pages.ContainsKey(i))
            {
                HidePage(i);
            }
        }
    }

    public void LoadPage(int num)
    {
        if (this.pages.ContainsKey(num))
        {
            this.pages[num].LoadPage();
        }
    }

    public void HidePage(int num)
    {
        if (this.pages.ContainsKey(num))
        {
            this.pages[num].Hide();
        }
    }

    public void ShowLastPages()
    {
        // Loads the page keyed Count and, when Count is even, the one before it: with 6 pages it
        // loads 6 and 5, with 5 pages only 5.
        int lastPage = this.pages.Count;
        if (this.pages.ContainsKey(lastPage))
        {
            this.LoadPage(lastPage);
        }

        if (lastPage % 2 == 0 && this.pages.ContainsKey(lastPage - 1))
        {
            this.LoadPage(lastPage - 1);
        }
    }

    public void SetLastPages()
    {
        // The last index of pagesArr becomes both the active index and the book page, so eight
        // sprites give page 7.
        this.pagesActive[0] = this.pagesArr.Length - 1;
        theLibretaBookController.SetPage(this.pagesActive[0]);
    }

    public void SetPageActive(string pageName)
    {
        for (int i = 0; i < this.pagesArr.Length; i++)
        {
            if (this.pagesArr[i].name == pageName)
            {
                this.pagesActive[0] = i;
                break;
            }
        }
    }

    public virtual void OnTouchedMarcador()
    {
        // Does nothing until SetHojas has added listeners. Sprites load from Notebook/<selected
        // category in lowercase>/<name>, so the owning category must already be selected.
        if (TouchedMarcador != null)
        {
            for (int i = 0; i < pagesArrStr.Length; i ++)
            {
                Sprite loadedSprite = Resources.Load<Sprite>("Notebook/" + theLibretaBookController.theLibretaManager.CategoriaSelected.name.ToLower() + "/" + pagesArrStr[i]);
                pagesArr[i] = loadedSprite;
            }
            
            UpdateUnlockedPages();
            TouchedMarcador(this);
            // The reset to 0 comes after the event, so a caller that wants another page calls
            // SetPageActive afterwards.
            pagesActive[0] = 0;
        }
    }

    private void UpdateUnlockedPages()
    {
        for (int i = 0; i < this.currentPages.Length; i++)
        {
            // Requires pagesArr to be filled for the first currentPages.Length entries. A locked
            // page gets the left placeholder at even indexes and the right one at odd indexes.
            if (theLibretaBookController.IsPageUnlocked(this.pagesArr[i].name))
            {
                this.currentPages[i] = this.pagesArr[i];
            }
            else
            {
                if (i % 2 == 0)
                    this.currentPages[i] = theLibretaBookController.leftPageLocked;
                else
                    this.currentPages[i] = theLibretaBookController.rightPageLocked;
            }
        }
    }

    public virtual void OnPagesOver(string direction)
    {
        if (PagesOver != null)
        {
            PagesOver(this, direction);
        }
    }

    public void OnLoadedMarcador()
    {
        if (LoadedMarcador != null)
        {
            LoadedMarcador(this);
        }
    }

    public void OnSwipedPage(HojasController controller, string direction)
    {
        LibretaManager lm = (LibretaManager)controller;
        Marcador currentMarcador = lm.CurrentMarcador;
        int pageActive = this.pagesActive[0];
        // Only the current marker reacts, and only if no other listener has already set
        // MessageReceived for this swipe.
        if (this == currentMarcador)
        {
            if (!controller.MessageReceived)
            {
                controller.MessageReceived = true;
                int nextPage = 0;
                // "right" steps back two pages and any other direction forward two. Running off an
                // end raises PagesOver with the same direction and leaves pagesActive unchanged.
                // With eight pages at index 6, a forward swipe gives 8 and raises
                // PagesOver("left"); from index 0, "right" gives -2 and raises PagesOver("right").
                if (direction == "right")
                {
                    nextPage = pageActive - 2;
                    if (nextPage < 0)
                    {
                        this.OnPagesOver("right");
                        return;
                    }
                }
                else
                {
                    nextPage = pageActive + 2;
                    if (nextPage >= this.pagesArr.Length)
                    {
                        this.OnPagesOver("left");
                        return;
                    }
                }
                this.pagesActive[0] = nextPage;
            }
        }
    }

    public Sprite[] TwoFirstSprite
    {
        get
        {
            Sprite[] retVal = new Sprite[2];

            // A missing sprite is loaded from the folder of LibretaManager.NextMarcador's
            // category, so the fallback fits this marker's files when it is that next marker, as
            // in NextTwoSprites.
            if (this.pagesArr[0] != null)
                retVal[0] = this.pagesArr[0];
            else
                retVal[0] = Resources.Load<Sprite>("Notebook/" + theLibretaBookController.theLibretaManager.NextMarcador.transform.parent.GetComponent<Categoria>().name.ToLower() + "/" + pagesArrStr[0]);

            if (this.pagesArr[1] != null)
                retVal[1] = this.pagesArr[1];
            else
                retVal[1] = Resources.Load<Sprite>("Notebook/" + theLibretaBookController.theLibretaManager.NextMarcador.transform.parent.GetComponent<Categoria>().name.ToLower() + "/" + pagesArrStr[1]);

            return retVal;
        }
    }

    public Sprite[] TwoLastSprite
    {
        get
        {
            Sprite[] retVal = new Sprite[2];
            // Same fallback as TwoFirstSprite for the last two entries, using LastMarcador's
            // category folder; pagesArr needs at least two entries.
            if (this.pagesArr[this.pagesArr.Length - 2] != null)
                retVal[0] = this.pagesArr[this.pagesArr.Length - 2];
            else
            {
                print("Notebook/" + theLibretaBookController.theLibretaManager.LastMarcador.transform.parent.GetComponent<Categoria>().name.ToLower() + "/" + pagesArrStr[pagesArrStr.Length - 2]);
                retVal[0] = Resources.Load<Sprite>("Notebook/" + theLibretaBookController.theLibretaManager.LastMarcador.transform.parent.GetComponent<Categoria>().name.ToLower() + "/" + pagesArrStr[pagesArrStr.Length - 2]);
                print(retVal[0]);
            }

            if (this.pagesArr[this.pagesArr.Length - 1] != null)
                retVal[1] = this.pagesArr[this.pagesArr.Length - 1];
            else
            {
                print("Notebook/" + theLibretaBookController.theLibretaManager.LastMarcador.transform.parent.GetComponent<Categoria>().name.ToLower() + "/" + pagesArrStr[pagesArrStr.Length - 1]);
                retVal[1] = Resources.Load<Sprite>("Notebook/" + theLibretaBookController.theLibretaManager.LastMarcador.transform.parent.GetComponent<Categoria>().name.ToLower() + "/" + pagesArrStr[pagesArrStr.Length - 1]);
                print(retVal[1]);
            }

            return retVal;
        }
    }

    public void ControlNextLeftRightPage(Sprite[] pages, string direction)
    {
        // "right" fills the Right and RightNext images with pages[0] and pages[1]; any other
        // direction fills Left and LeftNext.
        if (direction == "right")
        {
            theLibretaBookController.SetRight(pages[0]);
            theLibretaBookController.SetRightNext(pages[1]);
        }
        else
        {
            theLibretaBookController.SetLeft(pages[0]);
            theLibretaBookController.SetLeftNext(pages[1]);
        }
    }
}
