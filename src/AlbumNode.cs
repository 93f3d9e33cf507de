/*
 * Holds one serializable album record: a name, an unlocked flag, the names of its pages, a
 * category and a marker, all exposed through read-only properties. HasPage does a linear search of
 * the page names, and ToString joins them for logging.
 */
using System;

[Serializable]
public class AlbumNode
{
    public string name;
    public bool unlocked;
    public string[] pagesNames;
    public string category;
    public string marker;

    public AlbumNode(string name, bool unlocked, string[] pagesNames, string category, string marker)
    {
        this.name = name;
        this.unlocked = unlocked;
        this.pagesNames = pagesNames;
        this.category = category;
        this.marker = marker;
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public bool Unlocked
    {
        get
        {
            return unlocked;
        }
    }

    public string[] PagesNames
    {
        get
        {
            return pagesNames;
        }
    }

    public string Category
    {
        get
        {
            return category;
        }
    }

    public string Marker
    {
        get
        {
            return marker;
        }
    }

    /// <summary>
    /// Uses string equality, so a match must be exact and case-sensitive. An empty pagesNames array
    /// gives false.
    /// </summary>
    public bool HasPage(string pageName)
    {
        for (int i = 0; i < pagesNames.Length; i++)
        {
            if (pagesNames[i] == pageName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each page name is followed by a '|', so pages a and b print as "a|b|".
    /// </summary>
    public override string ToString()
    {
        string temp = string.Empty;
        foreach (string s in pagesNames)
        {
            temp += s + "|";
        }

        return "name " + name + " unlocked " + unlocked + " pages " + temp;
    }
}
