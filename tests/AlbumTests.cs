/*
 * Drives the album end to end. Open starts a new game through Build, whose main scene carries the
 * album button and NotebookManager and whose "notebook" scene is assembled from notebook.json. It
 * then unlocks the given nodes and loads the Cordobés formation. The tests tap objects through
 * EngineHost and read back the book's visible spread, the badge text and
 * SaveProgress.PendingNotifications. Tap and Flip step frames after acting so the game's handlers
 * have run before the next assertion. TapDialogsAway taps the album's own dialog box until
 * GameDialogManager reports no active dialog.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AlbumTests
{
    /// <summary>
    /// Category object names, in the order the LibretaManager's categorias slots are filled.
    /// Lowercased, each must equal a "category" value in notebook.json, or that category gets no
    /// markers.
    /// </summary>
    static readonly string[] Categories = { "Herramientas", "Formaciones", "Fosiles", "Informacion" };

    // A scene with the album button and the notebook manager; the "notebook" scene it loads beside itself holds the
    // album: book, book controller, categories with their markers (pages as notebook.json lists them), back button,
    // its own dialog box and the fullscreen picture.
    static void Build(string scene)
    {
        // Scene builder taking the loaded scene's name: "notebook" gets the album layout and every
        // other name gets the main HUD below.
        if (scene == "notebook") { BuildNotebook(); return; }
        Scene.Obj("Main Camera", null, "MainCamera").With<Camera>();
        Scene.Obj("SceneLoader").With<SceneLoader>();
        GameObject canvas = Scene.Ui("GUI (Canvas)", null, "Canvas");
        Scene.DialogBox(canvas.transform);
        GameObject albumButton = Scene.Ui("AlbumButton", canvas.transform);
        albumButton.AddComponent<Image>();
        albumButton.AddComponent<Button>();
        // The NewItems badge holds a GAui and an itemQuantity Text. Badge reads that Text, and the
        // first test expects the whole NewItems object to be gone once the last notification has
        // been seen.
        GameObject badge = Scene.Ui("NewItems", albumButton.transform);
        badge.AddComponent<GAui>();
        Scene.Ui("itemQuantity", badge.transform).AddComponent<Text>();
        // The badge is handed to AlbumButton through _newItemIcon before Scene.Activate, so the
        // field is already set when the scene is activated.
        albumButton.With<AlbumButton>(b => b._newItemIcon = badge);
        Scene.Obj("NotebookManager").With<NotebookManager>();
        Scene.Activate();
    }

    static void BuildNotebook()
    {
        // Every album object hangs under the notebook root, which the tests reach as
        // NotebookManager.Instance.Album, e.g. Canvas/GameDialog or
        // Herramientas/excavacion/Btn/Qty.
        Transform album = Scene.Obj("notebook").transform;
        Scene.DialogBox(Scene.Ui("Canvas", album).transform);
        GameObject bookObj = Scene.Ui("Book", album);
        Book book = bookObj.AddComponent<Book>();
        // Book's four page images are public fields, set by reflection under names that equal the
        // child objects' names. Spread later reads LeftNext and RightNext.
        foreach (string side in new[] { "Left", "LeftNext", "Right", "RightNext" })
            typeof(Book).GetField(side).SetValue(book, Scene.Ui(side, bookObj.transform).AddComponent<Image>());
        LibretaManager manager = Scene.Ui("LibretaManager", album).AddComponent<LibretaManager>();
        Scene.Ui("backMapButton", album).AddComponent<Button>();

        // notebook.json is read from the Resources folder beside the test binaries. Each entry of
        // its "pages" array carries a category, a marker and a list of page names.
        JToken[] nodes = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory,
            "Resources", "notebook.json")))["pages"].ToArray();
        for (int c = 0; c < Categories.Length; c++)
        {
            Categoria cat = Scene.Ui(Categories[c], album).AddComponent<Categoria>();
            cat.name = Categories[c];
            GameObject tab = Scene.Ui("Tab", cat.transform);
            tab.AddComponent<Image>();
            tab.AddComponent<Button>().onClick.AddListener(() => cat.OnTouchedCategoria(null));
            tab.AddComponent<CategoriaBtnBehaviour>();
            // Entries of this category are grouped by marker. GroupBy keeps first-appearance
            // order, so markers follow the file, and a marker named by several entries gets all
            // their pages joined in file order.
            var markers = nodes.Where(n => (string)n["category"] == Categories[c].ToLower()).GroupBy(n => (string)n["marker"]);
            cat.marcadoresArray = markers.Select(group =>
            {
                Marcador m = Scene.Ui(group.Key, cat.transform).AddComponent<Marcador>();
                m.pagesArrStr = group.SelectMany(n => n["pages"].Select(p => (string)p)).ToArray();
                // pagesArr gets one empty slot per page name, so both arrays have the same length.
                m.pagesArr = new Sprite[m.pagesArrStr.Length];
                GameObject btn = Scene.Ui("Btn", m.transform);
                btn.AddComponent<Image>();
                // Each marker button calls OnTouchedMarcador directly; the browsing test taps
                // Fosiles/guichon/Btn this way.
                btn.AddComponent<Button>().onClick.AddListener(m.OnTouchedMarcador);
                Scene.Ui("Text", btn.transform).AddComponent<Text>().text = group.Key;
                // Qty is what the Qty helper reads; the tests expect it as unlocked/total, e.g.
                // "1/3".
                Scene.Ui("Qty", btn.transform).AddComponent<Text>();
                btn.AddComponent<MarcadorBtnBehaviour>();
                return m;
            }).ToArray();
            // categorias must already hold at least Categories.Length slots, or this indexing
            // throws.
            manager.categorias[c] = cat;
        }

        GameObject container = Scene.Ui("FullscreenPicContainer", album);
        // Both fullscreen images start disabled; the fullscreen test expects both enabled after
        // the fossil picture is tapped.
        container.AddComponent<Image>().enabled = false;
        Scene.Ui("FullscreenPic", container.transform).AddComponent<Image>().enabled = false;
        GameObject download = Scene.Ui("DownloadImage", album);
        // The download tooltip's GAui is expected shown after OnPicSaverEnabled, and the object
        // gone 4 seconds after a save.
        Scene.Ui("tooltipDownload", download.transform).AddComponent<GAui>();
        SaveImageController saver = Scene.Ui("SaveImageController", album).AddComponent<SaveImageController>();
        FullscreenPicBehaviour picSaver = container.With<FullscreenPicBehaviour>(p => p.saveImageController = saver);
        GameObject page = Scene.Ui("HojaDatosFosil", album);
        HojaDatosFosil sheet = page.AddComponent<HojaDatosFosil>();
        GameObject pic = Scene.Ui("pic", page.transform);
        // The fossil sheet shows the trilobite sprite; tapping it is expected to put that same
        // sprite into FullscreenPic.
        pic.AddComponent<Image>().sprite = Resources.Load<Sprite>("DinoImages/trilobite");
        pic.AddComponent<Button>().onClick.AddListener(sheet.OnPicTouched);
        // The download button is wired to picSaver.SaveImage, which the fullscreen test expects to
        // raise SaveImageController.ImageSaved exactly once per tap.
        download.AddComponent<Button>().onClick.AddListener(picSaver.SaveImage);

        LibretaBookController controller = Scene.Ui("LibretaBookController", album).AddComponent<LibretaBookController>();
        controller.theBook = book;
        controller.theLibretaManager = manager;
        // These sprites are named locked_left and locked_right, the names Spread returns for a
        // marker with no unlocked page.
        controller.leftPageLocked = Resources.Load<Sprite>("Notebook/locked_left");
        controller.rightPageLocked = Resources.Load<Sprite>("Notebook/locked_right");
        controller.swipeTutorial = Scene.Ui("SwipeTutorial", album);
        controller.swipeFinger = Scene.Ui("SwipeFinger", album);
        controller.picSaver = picSaver;
        // The controller hears every page flip; Flip steps one frame after TheBook.Flip so this
        // handler's effects can be asserted.
        book.OnFlip.AddListener(controller.OnPageFliped);
        Scene.Activate();
    }

    // A new game (album from notebook.json, nothing pending) with these nodes unlocked, in Cordobés with the album loaded.
    static void Open(params string[] unlocked)
    {
        // Scene.Fresh restarts the world with Build as its builder, and SaveProgress.Reset clears
        // the save. Unlocks then happen in argument order, which is the order PendingNotifications
        // is expected to list them in.
        Scene.Fresh(Build);
        SaveProgress.Reset();
        foreach (string node in unlocked) SaveProgress.UnlockNodePages(node, true);
        EngineHost.LoadScene("FormationCordobes");
        // Three frames let the loaded formation and the album it loads beside itself come up
        // before anything is asserted.
        Scene.Step(3);
    }

    static GameObject Album { get { return NotebookManager.Instance.Album; } }
    /// <summary>
    /// The true argument includes inactive children, so the book is found even while the album is
    /// hidden.
    /// </summary>
    static Book TheBook { get { return Album.GetComponentInChildren<Book>(true); } }
    /// <summary>
    /// Sprite names of the next left and right pages, compared against page names such as
    /// trilobite_1 and trilobite_2.
    /// </summary>
    static string[] Spread { get { return new[] { TheBook.LeftNext.sprite.name, TheBook.RightNext.sprite.name }; } }
    static string Badge { get { return GameObject.Find("AlbumButton").transform.Find("NewItems/itemQuantity").GetComponent<Text>().text; } }

    static void Tap(string path)
    {
        // GameObject.Find accepts slash paths such as "Fosiles/Tab"; the two frames after the tap
        // let the button handler run.
        EngineHost.Tap(GameObject.Find(path));
        Scene.Step(2);
    }

    static void TapDialogsAway(Transform box)
    {
        // Each round waits 8 units with Scene.Run so the current part is typed out, then taps. It
        // repeats until no dialog is active.
        while (GameDialogManager.Instance.active)
        {
            Scene.Run(8);
            EngineHost.Tap(box.gameObject);
            Scene.Step(2);
        }
    }

    /// <summary>
    /// Lila and trilobite are unlocked, so the badge shows 2. Opening shows the trilobite spread
    /// and leaves only lila pending, so the badge drops to 1 after Back. The second opening shows
    /// lila, with no album dialog this time. After Back and one second, the badge object is gone.
    /// </summary>
    [Fact]
    public void AlbumOpensOnTheNewestUnlockedPagesClearsItsNotificationAndClosesWithBack()
    {
        Open("lila", "trilobite");
        Assert.True(GameObject.Find("AlbumButton").GetComponent<Button>().interactable);
        Assert.False(Album.activeSelf);
        Assert.Equal("2", Badge);

        Tap("AlbumButton");
        Assert.True(Album.activeSelf);
        // Assert.False on a GameObject passes only when Find returns nothing: the main canvas must
        // be hidden while the album is open.
        Assert.False(GameObject.Find("GUI (Canvas)"));
        Assert.Equal(new[] { "trilobite_1", "trilobite_2" }, Spread);
        Assert.Equal(new[] { "lila" }, SaveProgress.PendingNotifications);
        Transform albumBox = Album.transform.Find("Canvas/GameDialog");
        Assert.True(albumBox.gameObject.activeSelf);
        Scene.Run(8);
        Assert.StartsWith("ESTE ES EL ÁLBUM", albumBox.Find("DialogTextImage/txtDialog").GetComponent<Text>().text);
        TapDialogsAway(albumBox);

        Tap("backMapButton");
        Assert.False(Album.activeSelf);
        Assert.Equal("1", Badge);

        Tap("AlbumButton");
        Assert.Equal(new[] { "lila_1", "lila_2" }, Spread);
        Assert.False(GameDialogManager.Instance.active);
        Tap("backMapButton");
        Scene.Run(1);
        Assert.False(GameObject.Find("NewItems"));
        Scene.NoErrors();
    }
    /// <summary>
    /// The marker the album's LibretaManager currently shows.
    /// </summary>
    static Marcador Marker { get { return Album.GetComponentInChildren<LibretaManager>().CurrentMarcador; } }
    /// <summary>
    /// Only markers under Herramientas are reachable through this helper.
    /// </summary>
    static string Qty(string marker) { return Album.transform.Find("Herramientas/" + marker + "/Btn/Qty").GetComponent<Text>().text; }

    static void Flip(BookFlipMode mode)
    {
        TheBook.Flip(mode);
        Scene.Step();
    }

    /// <summary>
    /// Pickaxe and bigbrush are unlocked, so both tool markers count 1/3. Opening lands on
    /// limpieza, the bigbrush spread. A LeftToRight flip goes to excavacion's locked spread, and
    /// the next one shows pickaxe, which clears its notification. Two more flips reach museo's
    /// locked pages, and RightToLeft flips walk back. Tapping the Fosiles tab switches to cordobes
    /// and hides the tool markers. Guichon has 8 pages, all locked.
    /// </summary>
    [Fact]
    public void BrowsingShowsLockedPagesCountsUnlockedOnesAndFlipsAcrossMarkersAndCategories()
    {
        Open("pickaxe", "bigbrush");
        Assert.Equal("1/3", Qty("excavacion"));
        Assert.Equal("1/3", Qty("limpieza"));
        Tap("AlbumButton");
        Assert.Equal("limpieza", Marker.name);
        Assert.Equal(new[] { "bigbrush_1", "bigbrush_2" }, Spread);
        Assert.Equal(new[] { "pickaxe" }, SaveProgress.PendingNotifications);

        Flip(BookFlipMode.LeftToRight);
        Assert.Equal("excavacion", Marker.name);
        Assert.Equal(new[] { "locked_left", "locked_right" }, Spread);
        Assert.Equal(new[] { "pickaxe" }, SaveProgress.PendingNotifications);
        Flip(BookFlipMode.LeftToRight);
        Assert.Equal(new[] { "pickaxe_1", "pickaxe_2" }, Spread);
        Assert.Empty(SaveProgress.PendingNotifications);
        Flip(BookFlipMode.LeftToRight);
        Flip(BookFlipMode.LeftToRight);
        Assert.Equal("museo", Marker.name);
        Assert.Equal(new[] { "locked_left", "locked_right" }, Spread);
        Flip(BookFlipMode.RightToLeft);
        Assert.Equal("excavacion", Marker.name);
        Flip(BookFlipMode.RightToLeft);
        Assert.Equal(new[] { "pickaxe_1", "pickaxe_2" }, Spread);
        Flip(BookFlipMode.RightToLeft);
        Flip(BookFlipMode.RightToLeft);
        Assert.Equal("limpieza", Marker.name);
        Assert.Equal(new[] { "bigbrush_1", "bigbrush_2" }, Spread);

        Tap("Fosiles/Tab");
        Assert.Equal("cordobes", Marker.name);
        Assert.False(Album.transform.Find("Herramientas/excavacion").gameObject.activeSelf);
        Tap("Fosiles/guichon/Btn");
        Assert.Equal("guichon", Marker.name);
        Assert.Equal(8, TheBook.bookPages.Length);
        Assert.All(TheBook.bookPages, p => Assert.StartsWith("locked", p.name));
        Scene.NoErrors();
    }
    /// <summary>
    /// Unlocking sol twice returns false the second time. Scene.Restart keeps the save, so sol and
    /// trilobite stay pending; jose is added after them, giving a badge of 3. Opening shows jose,
    /// the last unlock. The Fosiles tab shows trilobite, which leaves only sol pending.
    /// </summary>
    [Fact]
    public void NotificationsAndUnlockedPagesSurviveARestartAndAnUnlockCountsOnce()
    {
        Open("sol", "trilobite");
        Assert.False(SaveProgress.UnlockNodePages("sol", true));

        Scene.Restart(Build);
        SaveProgress.UnlockNodePages("jose", true);
        EngineHost.LoadScene("FormationCordobes");
        Scene.Step(3);
        Assert.Equal("3", Badge);
        Assert.Equal(new[] { "sol", "trilobite", "jose" }, SaveProgress.PendingNotifications);

        Tap("AlbumButton");
        Assert.Equal(new[] { "jose_1", "jose_2" }, Spread);
        Tap("Fosiles/Tab");
        Assert.Equal(new[] { "trilobite_1", "trilobite_2" }, Spread);
        Assert.Equal(new[] { "sol" }, SaveProgress.PendingNotifications);
        Tap("backMapButton");
        Assert.Equal("1", Badge);
        Scene.NoErrors();
    }
    /// <summary>
    /// Tapping the sheet's picture fills FullscreenPic with the trilobite sprite. Saving raises
    /// ImageSaved once and removes the tooltip. DinoImage then maps "Dra_Alana" to a sprite named
    /// dra-alana, and hides its image for an unknown name.
    /// </summary>
    [Fact]
    public void FullscreenPictureShowsAndSavingItReportsImageSaved()
    {
        Open("trilobite");
        Tap("AlbumButton");
        Tap("HojaDatosFosil/pic");
        Image full = GameObject.Find("FullscreenPic").GetComponent<Image>();
        Assert.True(full.enabled);
        Assert.Equal("trilobite", full.sprite.name);
        Assert.True(GameObject.Find("FullscreenPicContainer").GetComponent<Image>().enabled);

        int saved = 0;
        Album.GetComponentInChildren<SaveImageController>().ImageSaved += () => saved++;
        FullscreenPicBehaviour picSaver = Album.GetComponentInChildren<FullscreenPicBehaviour>();
        picSaver.OnPicSaverEnabled();
        Assert.True(GameObject.Find("DownloadImage/tooltipDownload").GetComponent<GAui>().isShown);
        Tap("DownloadImage");
        Assert.Equal(1, saved);
        Scene.Run(4);
        Assert.False(GameObject.Find("DownloadImage/tooltipDownload"));

        // DinoImage is built in the same world after the album and needs its own Scene.Activate
        // before SetImage is called.
        DinoImage dino = Scene.Ui("DinoImage").With<DinoImage>(d => d.image = Scene.Ui("Image", d.transform).AddComponent<Image>());
        Scene.Activate();
        dino.SetImage("Dra_Alana");
        Assert.Equal("dra-alana", dino.image.overrideSprite.name);
        dino.SetImage("nobody");
        Assert.False(dino.image.gameObject.activeSelf);
        Scene.NoErrors();
    }
}
