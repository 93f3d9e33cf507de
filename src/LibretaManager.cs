/*
 * Coordinates the notebook's categories and their markers. Awake numbers the Categoria objects in
 * array order and subscribes to their loaded, touched and over events. Once every category reports
 * loaded, category 0 opens. Touching a category selects it and collapses the others, and running
 * past either end of a category opens its neighbour with wrap-around. NextMarcador and
 * LastMarcador walk the same ring one marker at a time, while markers listen to SwipedPage and
 * report touches through OnTouchedMarcador.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LibretaManager : HojasController {

    private Marcador currentMarcador;
    private int loadedCategoriasNum;
    public Categoria[] categorias = new Categoria[4];
    public Dictionary<int, Categoria> categoriasDict = new Dictionary<int, Categoria>();
    public GameObject hojaIzqContainer;
    public GameObject hojaDerContainer;
    private int izqPageActive;
    private int derPageActive;
    private Button backMapButton;
    private SceneLoader scnLoader;

    bool firstTime = true;

    // Categoría seleccionada al momento.
    private Categoria categoriaSelected;
    private Marcador marcadorSelected;

    private void Awake()
    {
        int i = 0;
        foreach (Categoria cat in categorias)
        {
            cat.LoadedCategoria += this.OnLoadedCategoria;
            cat.TouchedCategoria += this.OnCategoriaTouched;
            cat.CategoriaOver += this.OnCategoriaOver;
            // CategoriaNum equals the array index and is also the key in categoriasDict, so the
            // wrap-around arithmetic in OnCategoriaOver, NextMarcador and LastMarcador relies on
            // the two matching.
            cat.CategoriaNum = i;

            categoriasDict.Add(i, cat);
            i++;
        }

        backMapButton = GameObject.Find("backMapButton").GetComponent<Button>();
        if (backMapButton != null)
        {
            backMapButton.onClick.AddListener(delegate { GoMap(); });
        }

        scnLoader = GameObject.Find("SceneLoader").GetComponent<SceneLoader>();
    }

    /// <summary>
    /// Busca una Categoría por su nombre.
    /// </summary>
    /// <param name="categoryName"></param>
    /// <returns></returns>
    public Categoria GetCategoriaByName(string categoryName)
    {
        // Search the corresponding category.
        for (int i = 0; i < this.categorias.Length; i++)
        {
            Categoria cat = this.categorias[i];
            // Only the Categoria object's name is lowercased, so categoryName must already be
            // lowercase to match; no match returns null.
            if (cat.name.ToLower() == categoryName)
            {
                return cat;
            }
        }

        return null;
    }

    /// <summary>
    /// Busca un Marcador por su nombre en la Categoría seleccionada.
    /// </summary>
    /// <param name="markerName"></param>
    /// <returns></returns>
    public Marcador GetMarcadorByName(string markerName)
    {
        // Returns null until a category is selected, since markers are only looked up inside it.
        if (categoriaSelected != null)
        {
            return categoriaSelected.GetMarcadorByName(markerName);
        }

        return null;
    }

    public int IzqPageActive
    {
        get { return izqPageActive; }
        set { izqPageActive = value; }
    }

    public int DerPageActive
    {
        get { return derPageActive; }
        set { derPageActive = value; }
    }

    public Marcador CurrentMarcador
    {
        get { return currentMarcador; }
        set { currentMarcador = value; }
    }

    public void OnCategoriaTouched(Categoria c)
    {
        // Every category other than c hides its markers and sends its button back to the start
        // position; c keeps its current state.
        foreach (Categoria cat in this.categorias)
        {
            categoriaSelected = c;
            if (cat != c)
            {
                cat.HideMarcadores();
                cat.transform.GetComponentInChildren<CategoriaBtnBehaviour>().GoStart();
            }
            else 
            {
                if (firstTime)
                {
                    firstTime = false;
                }
            }
        }
    }

    public void OnCategoriaOver(Categoria c, string direction)
    {
        int nextCat = 0;
        // "right" moves to the previous category and any other direction to the next, with
        // wrap-around: with four categories, 0 going right opens 3 and 3 going left opens 0. Going
        // right also sets the new category to its last pages, so the book continues from that end.
        if (direction == "right")
        {
            nextCat = c.CategoriaNum - 1;
            if (nextCat < 0)
                nextCat = categoriasDict.Count - 1;
        }
        else
        {
            nextCat = c.CategoriaNum + 1;
            if (nextCat >= categoriasDict.Count)
                nextCat = 0;
        }

        if (categoriasDict.ContainsKey(nextCat))
        {
            categoriasDict[nextCat].OnTouchedCategoria(direction);
            if (direction == "right")
            {
                categoriasDict[nextCat].SetLastPages();
            }
        }
    }

    public void OnLoadedCategoria(Categoria c)
    {
        // The counter is never reset, so once it reaches the number of categories, every further
        // load notification opens category 0 again.
        this.loadedCategoriasNum++;
        if (this.loadedCategoriasNum >= this.categorias.Length)
        {
            if (categoriasDict.ContainsKey(0))
            {
                categoriasDict[0].OnTouchedCategoria(null);
            }
        }

    }

    private void GoMap()
    {
        // Closes through NotebookManager when that object exists, otherwise by deactivating the
        // notebook object directly. The weather widget, if present, starts scrolling again.
        GameObject notebookManager = GameObject.Find("NotebookManager");
        if (notebookManager)
            GameObject.Find("NotebookManager").GetComponent<NotebookManager>().ShowAlbum(false);
        else
            GameObject.Find("notebook").SetActive(false);
        
        GameObject weather = GameObject.Find("WeatherWidget");
        if (weather)
            weather.GetComponent<WeatherWidget>().StartScrolling();
    }

    public void OnTouchedMarcador(Marcador m)
    {
        if (this.currentMarcador != m)
        {
            this.currentMarcador = m;
        }
    }

    public void OnPageLoaded(int h)
    {
        // Odd page numbers are stored as the left page and even ones as the right, so 3 goes to
        // izqPageActive and 4 to derPageActive.
        if (h % 2 != 0)
        {
            this.izqPageActive = h;
        }
        else
        {
            this.derPageActive = h;
        }
    }

    public Categoria CategoriaSelected
    {
        get { return this.categoriaSelected; }
    }

    public Marcador NextMarcador
    {
        get
        {
            // Needs currentMarcador and categoriaSelected to be set. Past the last marker of the
            // selected category it returns the first marker of the next category; after the last
            // category it returns the first marker of category 0.
            int id = this.currentMarcador.MarcadorNum + 1;
            if (id >= this.categoriaSelected.marcadoresQuantity)
            {

                int nextCatNum = this.categoriaSelected.CategoriaNum + 1;
                if (nextCatNum >= this.categorias.Length)
                {
                    Categoria cat1 = this.categorias[0];
                    return cat1.Marcadores[0];
                }
                Categoria cat = this.categorias[this.categoriaSelected.CategoriaNum + 1];
                return cat.Marcadores[0];
            }
            return this.categoriaSelected.Marcadores[this.currentMarcador.MarcadorNum + 1];
        }
    }

    public Marcador LastMarcador
    {
        get
        {
            // Mirror of NextMarcador: before marker 0 it returns the last marker of the previous
            // category, and before category 0 the last marker of the last category.
            int id = this.currentMarcador.MarcadorNum - 1;
            if (id < 0)
            {
                int previousCatNum = this.categoriaSelected.CategoriaNum - 1;
                if (previousCatNum < 0)
                {
                    Categoria cat1 = this.categorias[this.categorias.Length - 1];
                    return cat1.Marcadores[cat1.marcadoresQuantity - 1];
                }
                Categoria cat = this.categorias[this.categoriaSelected.CategoriaNum - 1];
                return cat.Marcadores[cat.marcadoresQuantity - 1];
            }
            return this.categoriaSelected.Marcadores[this.currentMarcador.MarcadorNum - 1];
        }
    }
}
