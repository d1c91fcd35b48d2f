// Stand-in of Unity Test Tools' IntegrationTest: records the outcome a test object reports.
using UnityEngine;

public static class IntegrationTest
{
    /// <summary>The outcome last reported (true passed, false failed); null before any report. Tests may reset it.</summary>
    public static bool? LastResult { get; set; }

    public static void Pass(GameObject go)
    {
        LastResult = true;
    }

    public static void Fail(GameObject go)
    {
        LastResult = false;
    }
}
