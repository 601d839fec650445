/*
 * Removes the image object named by "name" under the scenario UI object, fading its Image to
 * transparent over "time" seconds (default 1) and then destroying it. IsEnd stays false until the
 * removal, so the script waits for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DelImg : ICommand, IPreCommand
{

    private bool isEnd = true;

    public string Tag
    {
        get
        {
            return "del";
        }
    }


    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand( Dictionary<string, string> command )
    {
      
    }

    public void Command( Dictionary<string, string> command )
    {
        isEnd = false;

        string name = CommandController.GetCommand( "name", command, string.Empty );
        // A missing name marks the command finished and ends it here.
        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( name ), "[del] nameが指定されていません。", ( Condition ) => { if ( !Condition ) isEnd = true; } );
        if ( isEnd ) return;
        string time = CommandController.GetCommand( "time", command, "1" );

        float fTime = System.Convert.ToSingle( time, System.Globalization.CultureInfo.InvariantCulture );

        // If no object is found, the check reports it and the command ends without destroying
        // anything.
        var chkTransform = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.obj.FindChild( name );
        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( chkTransform != null, "[del] Not Show Image. " + name, ( Condition ) => { if ( !Condition ) isEnd = true; } );
        if ( isEnd ) return;
        var chkImg = chkTransform.GetComponent<Image>();

        // A time of 0 or below destroys the object at once; Unity carries out Destroy at the end
        // of the frame.
        if ( fTime > 0 ) {
            chkImg.CrossFadeAlpha( 0, fTime, true );
            Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(fTime, new System.Action(() => {
                // The Transform is checked again because the object may have been destroyed during
                // the wait, and Unity reports a destroyed object as null.
                if ( chkTransform != null ) MonoBehaviour.Destroy( chkTransform.gameObject );
                isEnd = true;
            })));
        } else {
            MonoBehaviour.Destroy( chkTransform.gameObject );
            isEnd = true;
        }
    }


}
