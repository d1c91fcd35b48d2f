/*
 * Puts a texture on this object's Renderer as its material's main texture and ignores null; the
 * Renderer is looked up in Awake, so SetPlayerPicture has to come after Awake. Reading
 * Renderer.material gives this renderer its own material instance.
 */
using UnityEngine;

namespace MelriRia
{
    public class PandaDailyBonusFBPlayer : MonoBehaviour
    {
        private Renderer  m_Renderer;

        private void Awake()
        {
            m_Renderer = GetComponent<Renderer>();
        }

        public void SetPlayerPicture(Texture texture)
        {
            if (texture != null)
            {
                m_Renderer.material.SetTexture("_MainTex", texture);
            }    
        }
    }
}
