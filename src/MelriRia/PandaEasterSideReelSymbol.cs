/*
 * Lets a side reel symbol's tint be tweened: setting tint writes _TintColor into this renderer's
 * own material, which Awake caches.
 */
using UnityEngine;

namespace MelriRia
{	
	public class PandaEasterSideReelSymbol : MonoBehaviour
	{
		private static readonly string TINT_COLOR_VAR = "_TintColor";
		
		[SerializeField]
		private tk2dSprite m_Sprite;
		[SerializeField]
		private tk2dSprite m_GlareSprite;
		
		private Color m_Tint;
		
		public Color tint
		{
			get
			{
				return this.m_Tint;
			}
			set
			{
				this.m_Tint = value;
				this.m_Material.SetColor(TINT_COLOR_VAR, this.m_Tint);
			}
		}
		
		private Material m_Material;
		
		public tk2dSprite glareSprite
		{
			get
			{
				return this.m_GlareSprite;
			}
		}
		
		private void Awake()
		{
			// Starts gray to match an unhighlighted symbol; the material itself is not written
			// here.
			this.m_Tint = Color.gray;
			this.m_Material = m_Sprite.GetComponent<MeshRenderer>().material;
		}
	}
}
