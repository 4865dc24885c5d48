/*
 * Sends Json.NET trace messages to the Unity console, tagging each with its level and exception.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class UnityTraceWriter : ITraceWriter
{
    public UnityTraceWriter(TraceLevel traceLevel)
    {
        LevelFilter = traceLevel;
    }

    public TraceLevel LevelFilter { get; private set; }

    public void Trace(TraceLevel level, string message, Exception ex)
    {
        // A null exception prints as empty parentheses.
        UnityEngine.Debug.LogFormat("[{0}] {1} ({2})", level, message, ex);
    }
}
