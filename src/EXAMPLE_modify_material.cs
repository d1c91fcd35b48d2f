/*
 * Whenever the color field changes, writes that color to every material returned for the reference
 * material.
 */
using UnityEngine;
using Telbevex.SpriteDeformerTools;

public class EXAMPLE_modify_material : MonoBehaviour
{
	public Material referenceMaterial;
	public Color color = Color.white;


	Color oldColor;
	void Update()
	{
		if(oldColor != color)
		{
			oldColor = color;

			foreach(Material material in BaseOfMaterials.GetAllMaterialsByReferenceMaterial(referenceMaterial))
			{
				material.color = color;
			}
		}
	}
}
