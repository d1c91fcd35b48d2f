/*
 * Applies color overrides to one renderer through a single MaterialPropertyBlock, so no material
 * instances are created. It also remembers the last color set under each name so it can be read
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Renderer))]
    public class PropertyBlockHolder : MonoBehaviour
    {
        private Dictionary<string, Color> colorProperties = new Dictionary<string, Color>(); 

        private MaterialPropertyBlock materialProprties;
        private Renderer cachedRenderer;

        private void Awake()
        {
            cachedRenderer = GetComponent<Renderer>();
            materialProprties = new MaterialPropertyBlock();
        }

        public void setColorProperty(string propertyName, Color color)
        {
            // The block keeps every property set so far, so each apply carries the earlier
            // overrides too.
            materialProprties.SetColor(propertyName, color);
            cachedRenderer.SetPropertyBlock(materialProprties);
            colorProperties[propertyName] = color;
        }

        public Color getColorProperty(string propertyName)
        {
            // A name that was never set throws KeyNotFoundException.
            return colorProperties[propertyName];
        }

    }

}
