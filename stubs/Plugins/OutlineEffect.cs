// Stands in for the Outline effect plug-in's camera effect (cakeslice.OutlineEffect), written from the calls of
// cakeslice.Outline: it keeps the outlines registered with it. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        public readonly List<Outline> outlines = new List<Outline>();

        public void AddOutline(Outline outline)
        {
            if (!outlines.Contains(outline))
                outlines.Add(outline);
        }

        public void RemoveOutline(Outline outline)
        {
            outlines.Remove(outline);
        }
    }
}
