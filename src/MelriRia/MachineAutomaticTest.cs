/*
 * Runs an automated play test by creating an AIPlayer and counting its spinEnded events, passing
 * the integration test on the third spin. Any unhandled exception, and any logged error, assert or
 * exception reaching the test runner's log callback, sets a shared failure flag. Update checks
 * that flag on every frame and reports failure.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class MachineAutomaticTest : MonoBehaviour
    {
        const int NumOfSpinsInTest = 3;

        bool testFailed = false;
        AIPlayer _aiPlayer;
        int spinCount = 0;

        void Start()
        {
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
            var testRunner = FindObjectOfType<UnityTest.TestRunner>();
            // Without a TestRunner in the scene, logged errors are not seen and only unhandled
            // exceptions can fail the test.
            if (testRunner != null)
                testRunner.onLogCallbackCalled += LogCallbackHandler;

            var go = new GameObject("AIPlayer");
            _aiPlayer = go.AddComponent<AIPlayer>();
            _aiPlayer.spinEnded += OnSpinEnded;
        }

        void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // Ignores events that carry no exception object, since there is no type to check.
            if (args == null || args.ExceptionObject == null)
                return;

            var exceptionType = args.ExceptionObject.GetType();
            // Any object of type Exception or a derived type sets the flag.
            if (!typeof(Exception).IsAssignableFrom(exceptionType))
                return;

            testFailed = true;
        }

        void LogCallbackHandler(string name, string stack, LogType logType)
        {
            // Only Error, Assert and Exception log types reach the line below and fail the test.
            if (logType == LogType.Log || logType == LogType.Warning)
                return;

            testFailed = true;
        }

        void Update()
        {
            // The flag is never cleared, so Fail is reported again on every frame after the first
            // failure.
            if (testFailed)
                ReportTestResult(false);
        }

        void OnSpinEnded()
        {
            ++spinCount;
            // Equality rather than greater-or-equal means Pass is reported once, on the third
            // spin, and not again on later spins.
            if (spinCount == NumOfSpinsInTest)
                ReportTestResult(true);
        }

        void ReportTestResult(bool testSucceeded)
        {
            if (testSucceeded)
                IntegrationTest.Pass(gameObject);
            else
                IntegrationTest.Fail(gameObject);
        }
    }
}
