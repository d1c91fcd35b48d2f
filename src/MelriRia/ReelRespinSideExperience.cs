/*
 * Drives the reel side of a respin. The respin data on each result symbol switches the object into
 * or out of respin mode, and the reel animation hooks then read those flags. While a run is
 * active, the first reel stays still and the other reels get a delayed outline trail. The spin
 * strip step can also be tripled by configuration. HandleResultSymbol must run before
 * shouldAnimateReel and modifyReelBeforeAnimation for a spin, since those two only read the flags
 * it sets.
 */
namespace MelriRia
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ReelRespinSideExperience : ISideExperienceOnReel
    {
        private string m_resourceRequestTag;

        private Reel reelObject;
        private MachineSettings m_machineSettings;
        
        private ResultSymbolData symbolData;
        private bool shouldDisableReel;
        private int originalReelPopulation;
        /// <summary>
        /// Captured at construction so that each spin can restore the reel's own step before
        /// deciding whether to lengthen it.
        /// </summary>
        private int originalReelPopulationStep;
        private bool shouldIncreasePopulation;
        
        private GameObject reelAnticipationObject;
        private bool shouldCreateAnticipation;

        public ReelRespinSideExperience(string resourceRequestTag, MachineSettings machineSettings, Reel reel)
        {
            // Loaded once here and cloned for every trail that startReelLineAnimation starts.
            reelAnticipationObject = ResourceManager.sharedManager.LoadPrefab("ReelAnticipationTrail", resourceRequestTag);
            
            originalReelPopulation = reel.numOfPopulatedSymbols;
            originalReelPopulationStep = reel.populatedSymbolsStep;
            this.reelObject = reel;
            m_resourceRequestTag = resourceRequestTag;
            m_machineSettings = machineSettings;
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (var sideExperience in symbolData.sideExperiences)
            {
                if (sideExperience.type == SideExperienceDataType.RESPIN_EXPERIENCE)
                {
                    var respin = (RespinSideExperienceSymbolData)sideExperience;
                    // The first-run check comes after the last-run check, so data marked as both
                    // first and last leaves respin mode on.
                    if (respin.isLastRun == true)
                    {
                        shouldDisableReel = false;
                        shouldIncreasePopulation = false;
                        shouldCreateAnticipation = false;
                    }
                    if (respin.isFirstRun == true)
                    {
                        shouldDisableReel = true;
                        // Taken from configuration, so the spin is lengthened only when
                        // increaseReelSpinLength is set.
                        shouldIncreasePopulation = m_machineSettings.data.sideExperiencesConfiguration.respinSideExperienceConfiguration.increaseReelSpinLength;
                        shouldCreateAnticipation = true;
                    }
                    // Hands the on-screen symbol back to the respin data object so that later
                    // stages can reach it.
                    respin.symbol = symbol;
                }
            }
        }

        public void OnReelMovementStop(int reelIndex) { }

        public void Reset() { }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            // Reel 0 holds the respin symbols for the whole run, so it is not spun while respin
            // mode is on.
            if (reelIndex == 0 && shouldDisableReel)
            {
                return false;
            }
            if (shouldCreateAnticipation && reelIndex != 0)
            {
                // The delay grows with the reel index in seconds; for example, reel 3 starts its
                // outline 3 s after this call. Reel 0 never gets one.
                createAnticipationEffectWithDelay(reelIndex * 1.0f);
            }

            return true;
        }
        
        
        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
            // Resetting first means that a spin after the run ends falls back to the original step
            // instead of keeping the tripled one. For example, a step of 2 becomes 6 in respin
            // mode and returns to 2 afterwards.
            reelObject.populatedSymbolsStep = originalReelPopulationStep;
            if (shouldIncreasePopulation)
            {
                reelObject.populatedSymbolsStep = originalReelPopulationStep * 3;
            }
        }

        private void createAnticipationEffectWithDelay(float delay)
        {
            var config = new GoTweenConfig();
            // The tween serves only as a timer: its callback draws the outline around this
            // object's reel once the delay has passed.
            var tween = new GoTween(reelObject, delay, config, (tweenRef) =>
            {
                createReelAnticipation(reelObject);
            });
            Go.addTween(tween);
        }

        private void createReelAnticipation(Reel reel)
        {
            var maxX = reel.getViewportBounds().max.x;
            var maxY = reel.getViewportBounds().max.y;
            var minX = reel.getViewportBounds().min.x;
            var minY = reel.getViewportBounds().min.y;
            
            // The corners sit 5 units lower on z than the reel, so the trail is drawn apart from
            // the symbols.
            var topRight = new Vector3(maxX, maxY, reel.transform.position.z-5);
            var topLeft = new Vector3(minX, maxY, reel.transform.position.z-5);
            var bottomLeft = new Vector3(minX, minY, reel.transform.position.z-5);
            var bottomRight = new Vector3(maxX, minY, reel.transform.position.z-5);
            
            // The first point is repeated at the end so that the path closes around the viewport.
            var points = new Vector3[] {topRight, topLeft, bottomLeft, bottomRight, topRight};
            
            startReelLineAnimation(points, Color.white, 1.0f);

            // A second trail runs the same loop from the opposite corner, so two lines travel
            // around the reel at the same time.
            var points2 = new Vector3[] {bottomLeft, bottomRight, topRight, topLeft, bottomLeft};
            
            startReelLineAnimation(points2, Color.white, 1.0f);
        }

        private void startReelLineAnimation(Vector3[] points, Color color, float animationDuration)
        {
            var reelPopulationGameObject = GameObject.Instantiate(reelAnticipationObject, points[0], Quaternion.identity) as GameObject;
            // Each segment gets an equal share of the duration. The five-point loops have four
            // segments, so 1.0 s gives 0.25 s per segment.
            float timePerSegment = animationDuration / (points.Length - 1);
            // The prefab must carry an IAnimatedLineDrawer component, and the points, speed and
            // color are set before startMoving is called.
            var trailRenderer = reelPopulationGameObject.GetComponent(typeof (IAnimatedLineDrawer)) as IAnimatedLineDrawer;
            trailRenderer.SetMovementPoints(points);
            trailRenderer.SetMovementSpeedPerSegment(timePerSegment);
            trailRenderer.SetColor(color);
            trailRenderer.startMoving();       
            
        }
        
        public void HandleStripList(List<Symbol> stripList) { }
    }
}
