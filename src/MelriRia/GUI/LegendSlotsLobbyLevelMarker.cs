/*
 * Lays out a fixed number of tick sprites along a spline and fills them to show how far a level
 * lies within a range. Awake builds the spline from the GoDummyPath nodes and spawns the ticks
 * once. SetRange stores the bounds, and SetLevel then switches each tick between a filled and a
 * background sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.GUI
{
    [RequireComponent(typeof(GoDummyPath))]
    public class LegendSlotsLobbyLevelMarker : MonoBehaviour
    {
        public int _numOfMarkerTicks;
        public GameObject _markerTickPrefab;
        public GameObject _markerTicksGroup;

        private List<GameObject> _markerTicks;

        private GoSpline _spline;

        private int _minLevel;
        private int _maxLevel;

        private void Awake()
        {
            GoDummyPath pathComponent = GetComponent<GoDummyPath>();
            _spline = new GoSpline(pathComponent.nodes, false);
            _spline.buildPath();

            _markerTicks = new List<GameObject>();
            //make equal space between all pips
            float percentStep = 1f / _numOfMarkerTicks;
            for (int i = 0; i < _numOfMarkerTicks; ++i)
            {
                float percentOfPath = i * percentStep;

                //get the position on the path and place a tick there
                var pathPosition = _spline.getPointOnPath(percentOfPath);

                GameObject newTick = (GameObject)Instantiate(_markerTickPrefab, pathPosition, Quaternion.identity);
                newTick.transform.parent = _markerTicksGroup.transform;

                Vector3 position = newTick.transform.position;
                // Keeps every tick at the group's depth, whatever z the spline point had.
                position.z = _markerTicksGroup.transform.position.z;
                newTick.transform.position = position;

                _markerTicks.Add(newTick);
            }
        }

        private void Start()
        {


        }

        private void Update()
        {

        }

        public void SetRange(int minLevel, int maxLevel)
        {
            _minLevel = minLevel;
            _maxLevel = maxLevel;
        }

        public void SetLevel(int level)
        {
            if (_markerTicks.Count == 0)
            {
                return;
            }

            float percentOfTotal = 0;

            // A level below the minimum, or an empty or inverted range, leaves the fraction at 0,
            // so no tick is filled.
            if ((level >= _minLevel) && (_maxLevel > _minLevel))
            {
                percentOfTotal = (float)(level - _minLevel) / (float)(_maxLevel - _minLevel);
            }
            
            // Truncates toward zero: range 5..10, level 7 and 10 ticks give 0.4 and 4 filled
            // ticks. A level above the maximum yields more than the tick count, which fills every
            // tick.
            int numOfFullTicks = (int)(percentOfTotal * _markerTicks.Count);

            for (int i = 0; i < _markerTicks.Count; ++i)
            {
                tk2dSprite spriteComponent = _markerTicks[i].GetComponent<tk2dSprite>();
                if (i < numOfFullTicks)
                {
                    spriteComponent.SetSprite("point_step_filled");
                }
                else
                {
                    spriteComponent.SetSprite("point_step_bg");
                }
            }
        }
    }
}
