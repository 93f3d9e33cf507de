/*
 * A node of the world map's road. Each entry of outs leads to a waypoint reachable from this one;
 * MapManager.FindRouteTo walks them breadth first and the truck drives the nodes' positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class WayPoint : MonoBehaviour
{
    [System.Serializable]
    public class Connection
    {
        public WayPoint waypoint;
    }

    public List<Connection> outs = new List<Connection>();
}
