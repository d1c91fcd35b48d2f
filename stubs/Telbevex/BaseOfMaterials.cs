// Stand-in of Telbevex Sprite Deformer's BaseOfMaterials: the material copies the deformers made from each reference material.
using System.Collections.Generic;
using UnityEngine;

namespace Telbevex.SpriteDeformerTools
{
    public static class BaseOfMaterials
    {
        static readonly Dictionary<Material, Material> copies = new Dictionary<Material, Material>();

        /// <summary>The deformers' shared copy of the reference material, made on first request.</summary>
        internal static Material GetMaterial(Material reference)
        {
            Material copy;
            if (!copies.TryGetValue(reference, out copy) || copy == null)
                copies[reference] = copy = new Material(reference);
            return copy;
        }

        public static List<Material> GetAllMaterialsByReferenceMaterial(Material reference)
        {
            var result = new List<Material>();
            Material copy;
            if (reference != null && copies.TryGetValue(reference, out copy) && copy != null)
                result.Add(copy);
            return result;
        }
    }
}
