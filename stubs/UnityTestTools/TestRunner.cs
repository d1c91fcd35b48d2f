// Stand-in of Unity Test Tools' TestRunner: passes every log message on to onLogCallbackCalled while enabled.
using System;
using UnityEngine;

namespace UnityTest
{
    public class TestRunner : MonoBehaviour
    {
        public event Action<string, string, LogType> onLogCallbackCalled;

        void OnEnable() { Application.logMessageReceived += LogReceived; }

        void OnDisable() { Application.logMessageReceived -= LogReceived; }

        void LogReceived(string condition, string stackTrace, LogType type)
        {
            if (onLogCallbackCalled != null) onLogCallbackCalled(condition, stackTrace, type);
        }
    }
}
