using Debug = UnityEngine.Debug;
using UnityEngine;


using Object = UnityEngine.Object;

namespace MelriRia
{
    /// <summary>
    /// Turns on effect objects chosen by string tags. Each recognised tag activates its matching
    /// serialized object. Tags it does not recognise are ignored, and no object is ever switched
    /// off here.
    /// </summary>
    public class PandaSlidingOfferVisualController : MonoBehaviour, ISlidingOfferVisualController
    {
        [SerializeField] private GameObject m_GreenSmokeObject;

        [SerializeField] private GameObject m_TwinkleObject;
        
        [SerializeField] private GameObject m_BottomStarsFast;
        
        [SerializeField] private GameObject m_BottomStarsSlow;

        public void Construct(params string[] tags)
        {
            // A null array only logs and returns. Calling Construct() with no arguments passes an
            // empty array instead, so it activates nothing without logging.
            if (tags == null)
            {
                Debug.Log("PandaSlidingOfferVisualController2");
                return;
            }
      
            for (int i = 0; i < tags.Length; ++i)
            {
                switch (tags[i])
                {
                    case "GreenSmokeBtn":
                        m_GreenSmokeObject.SetActive(true);
                        break;
                    case "StarOnBtn":
                        m_TwinkleObject.SetActive(true);
                        break;
                    case "BottomStarsFast":
                        m_BottomStarsFast.SetActive(true);
                        break;
                    case "BottomStarsSlow":
                        m_BottomStarsSlow.SetActive(true);
                        break;
                }
            }
        }
    }
}
