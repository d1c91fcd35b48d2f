/*
 * Drives a highlight glow from a curve. Highlight jumps straight to the end of the curve and holds
 * there. Dim runs time back toward 0 in real time. Every frame, the curve value is written as the
 * alpha of "_HighLightC" through PropertyBlockHolder.
 */
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(PropertyBlockHolder))]
    public class SliceHighlighter : MonoBehaviour
    {
        public AnimationCurve highlightCurve;
        private PropertyBlockHolder materialBlock;
        private float maxTime;
        private bool isHighighted;
        private float time;

        private void Awake()
        {
            materialBlock = GetComponent<PropertyBlockHolder>();
            // The curve's last key sets the time range, so the curve needs at least one key.
            maxTime = highlightCurve.keys[highlightCurve.length - 1].time;
        }

        public void Highlight()
        {
            isHighighted = true;
            // The clamp holds time at maxTime while highlighted. For example, with a curve ending
            // at 0.5 s, Dim returns it to 0 over 0.5 s.
            time = maxTime;
        }

        public void Dim()
        {
            isHighighted = false;
        }

        private void Update()
        {
            if (isHighighted)
            {
                time += Time.deltaTime;
            }
            else
            {
                time -= Time.deltaTime;
            }

            time = Mathf.Clamp(time, 0, maxTime);

            materialBlock.setColorProperty("_HighLightC", new Color(0, 0, 0, highlightCurve.Evaluate(time)));
        }
    }

}
