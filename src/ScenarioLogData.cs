/*
 * Holds one scenario log entry: a speaker name and its message text.
 */
using UnityEngine;
using Core.Base;

public class ScenarioLogData
{
    public string name;
    public string message;

    public ScenarioLogData( string name, string message )
    {
        this.name = name;
        this.message = message;
    }
}
