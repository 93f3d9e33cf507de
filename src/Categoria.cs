/*
 * Groups an ordered set of Marcador objects for one category and relays their events upward. Start
 * numbers each Marcador by its array index, subscribes to its loaded, touched and pages-over
 * events and stores it in a dictionary under that index. When every Marcador has loaded,
 * LoadedCategoria fires. When page flipping runs past the first or last Marcador, CategoriaOver
 * reports the direction, and OnTouchedCategoria opens the matching end on entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Notificador de Categoria
/// </summary>

public class Categoria : MonoBehaviour
{
    public delegate void OnLoadCategoriaEventHandler(Categoria c);
    public delegate void OnTouchedCategoriaEventHandler(Categoria c);
    public delegate void OnCategoriaOverEventHandler(Categoria c, string direction);

    public event OnLoadCategoriaEventHandler LoadedCategoria;
    public event OnTouchedCategoriaEventHandler TouchedCategoria;
    public event OnCategoriaOverEventHandler CategoriaOver;

    public Button btnCategoria;
    public string name;
    public int categoriaNum;

    public int marcadoresLoaded;
    public int marcadoresQuantity;

    public Marcador[] marcadoresArray;

    private Dictionary<int, Marcador> marcadores = new Dictionary<int, Marcador>();

    /// <summary>
    /// Static, so the data chosen by GetMarcadoresData is shared by every Categoria instance.
    /// </summary>
    private static JSONObject marcadoresData;
    private bool firstTime = true;

    // Use this for initialization
    void Start()
    {
        // Marcador numbers equal their dictionary keys, which the index arithmetic in OnPagesOver
        // and SetLastPages relies on.
        marcadoresQuantity = marcadoresArray.Length;

        for (int i = 0; i < marcadoresQuantity; i++)
        {
            Marcador m = marcadoresArray[i];
            m.MarcadorNum = i;
            m.LoadedMarcador += OnLoadedMarcador;
            m.TouchedMarcador += OnTouchedMarcador;
            m.PagesOver += OnPagesOver;
            marcadores.Add(i, marcadoresArray[i]);
            m.SetHojas();
        }
    }

    public Dictionary<int, Marcador> Marcadores
    {
        get { return marcadores;  }
        set { marcadores= value; }
    }

    public int CategoriaNum
    {
        set { categoriaNum = value; }
        get { return categoriaNum; }
    }

    // Metodos //
    public void OnLoadedCategoria()
    {
        if (LoadedCategoria != null)
        {
            LoadedCategoria(this);
        }
    }

    public void OnTouchedCategoria(string direction)
    {
        // Nothing happens, not even showing the marcadores, unless something subscribes to
        // TouchedCategoria.
        if (TouchedCategoria != null)
        {
            TouchedCategoria(this);
            
            ShowMarcadores();

            // Arriving with "right" opens the last Marcador at its last pages; any other direction
            // opens the first.
            if (direction == "right")
            {
                Marcadores[(Marcadores.Count - 1)].OnTouchedMarcador();
                Marcadores[(Marcadores.Count - 1)].SetLastPages();
            }
            else
            {
                Marcadores[0].OnTouchedMarcador();
            }
        }
    }

    public void OnCategoriaOver(string direction)
    { 
        if (CategoriaOver != null)
        {
            CategoriaOver(this, direction);
        }
    }

    public void OnTouchedMarcador(Marcador m)
    {   
		// Every Marcador except the touched one clears its pages and sends its button back to the
		// resting position.
		for (int i = 0; i < marcadores.Count; i++)
        {
			if (marcadores.ContainsKey(i))
            {
				if (marcadores[i] != m)
                {
					marcadores[i].ClearPages();
					marcadores[i].GetComponentInChildren<MarcadorBtnBehaviour>().GoStart();
				}
                else if (firstTime)
                {
                    firstTime = false;
                }
			}
		}
    }

    public void OnLoadedMarcador(Marcador m)
    {
        this.marcadoresLoaded++;

        // Fires once the count reaches the Marcador total, and again on any later load report.
        if (this.marcadoresLoaded >= this.marcadoresQuantity)
        {
            this.OnLoadedCategoria();
        }
    }

    public void OnPagesOver(Marcador m, string direction)
    {
        int pos = 0;
        // Example with three marcadores: "right" from number 0 gives -1 and raises
        // CategoriaOver("right"); "left" from number 2 gives 3 and raises CategoriaOver("left").
        if (direction == "right")
        {
            pos = m.MarcadorNum - 1;

            if (pos < 0)
            {
                this.OnCategoriaOver("right");
                return;
            }
        }
        else
        {
            pos = m.MarcadorNum + 1;

            if (pos >= marcadores.Count)
            {
                this.OnCategoriaOver("left");
                return;
            }
        }

        if (marcadores.ContainsKey(pos))
        {
            marcadores[pos].OnTouchedMarcador();

            if (direction == "right")
            {
                marcadores[pos].SetLastPages();
            }
        }

    }

    private void GetMarcadoresData(JSONObject data)
    {
        // Matches on the public name field; a name not listed here leaves marcadoresData
        // unchanged.
        switch (this.name)
        {
            case "Herramientas":
                marcadoresData = data.list[0].GetField("marcadores");
                break;
            case "Formaciones":
                marcadoresData = data.list[1].GetField("marcadores");
                break;
            case "Fosiles":
                marcadoresData = data.list[2].GetField("marcadores");
                break;
            case "Informacion":
                marcadoresData = data.list[3].GetField("marcadores");
                break;
        }
    }

    public void HideMarcadores()
    {
        for (int i = 0; i < this.marcadores.Count; i++)
        {
            if (marcadores.ContainsKey(i))
            {
                this.marcadores[i].ClearPages();
                this.marcadores[i].gameObject.SetActive(false);
            }
        }
    }

    public void ShowMarcadores()
    {
        for (int i = 0; i < this.marcadores.Count; i++)
        {
            if (this.marcadores.ContainsKey(i))
            {
                this.marcadores[i].gameObject.SetActive(true);
            }
        }
    }

    public void SetLastPages()
    {
        // An empty category gives -1, which the ContainsKey check skips.
        int lastMarkerNum = marcadores.Count - 1;
        if (marcadores.ContainsKey(lastMarkerNum))
        {
            marcadores[lastMarkerNum].SetLastPages();
        }
    }

	public Marcador GetMarcadorByName(string markerName) {
		for (int i = 0; i < this.marcadoresArray.Length; i++) {
			// Only the stored name is lowercased, so markerName must already be lowercase to
			// match.
			if (this.marcadoresArray[i].name.ToLower () == markerName) {
				return this.marcadoresArray[i];
			}
		}
		return null;
	}
}
