/*
 * Marks a renderer for outlining: on enable it registers itself with each active OutlineEffect in
 * the scene through AddOutline, and on disable it calls RemoveOutline on the same kind of search.
 */
using UnityEngine;

namespace cakeslice
{
    [RequireComponent(typeof(Renderer))]
    public class Outline : MonoBehaviour
    {
        public int color;
        public bool eraseRenderer;

        /// <summary>
        /// No code in this class writes these fields.
        /// </summary>
        [HideInInspector]
        public int originalLayer;
        [HideInInspector]
        public Material[] originalMaterials;

        public Renderer Renderer
        {
            get;
            private set;
        }

        void Awake()
        {
            Renderer = GetComponent<Renderer>();
        }

        void OnEnable()
        {
            // Only effects active at this moment are found; one enabled later gets this outline
            // only after this component is re-enabled.
            Object[] outlineEffects = FindObjectsOfType(typeof(OutlineEffect));
            foreach (Object outlineEffect in outlineEffects)
            {
                OutlineEffect effect = outlineEffect as OutlineEffect;
                effect.AddOutline(this);
            }
        }

        void OnDisable()
        {
            Object[] outlineEffects = FindObjectsOfType(typeof(OutlineEffect));
            foreach (Object outlineEffect in outlineEffects)
            {
                OutlineEffect effect = outlineEffect as OutlineEffect;
                effect.RemoveOutline(this);
            }
        }
    }
}
