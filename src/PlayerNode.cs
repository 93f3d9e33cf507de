/*
 * Serializable player record holding a name and an inventory of item strings. Both can be read and
 * replaced through properties.
 */
using System;

[Serializable]
public class PlayerNode
{
    public string name;
    public string[] inventory;

    public PlayerNode(string name, string[] inventory)
    {
        this.name = name;
        this.inventory = inventory;
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public string[] Inventory
    {
        get
        {
            return inventory;
        }
        set
        {
            inventory = value;
        }
    }

    /// <summary>
    /// Every inventory entry ends with '|', so the items key and map print as "key|map|".
    /// </summary>
    public override string ToString()
    {
        string temp = string.Empty;
        foreach (string s in inventory)
        {
            temp += s + "|";
        }

        return "name " + name + " inventory: " + temp;
    }
}
