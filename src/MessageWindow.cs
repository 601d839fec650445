/*
 * Slides the message window, the parent of the UI text box, into view or out below it, depending
 * on "active", over "time" seconds (default 0.1). IsEnd stays false until that time has passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageWindow : ICommand, IPreCommand
{
    private bool isEnd = true;

    public string Tag
    {
        get
        {
            return "window";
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
        string active = CommandController.GetCommand( "active", command, string.Empty );
        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( active ), "[window] activeが指定されていません。", ( Condition ) => { if ( !Condition ) isEnd = true; } );
        if ( isEnd ) return;
        string time = CommandController.GetCommand( "time", command, "0.1" );
        float fTime = System.Convert.ToSingle( time, System.Globalization.CultureInfo.InvariantCulture );

        // Only "true" or "false", in any case, parse; another value throws.
        bool window_flg = System.Convert.ToBoolean( active );

        var rectTra = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.textbox.parent.GetComponent<RectTransform>();

        if ( window_flg ){
            // Shown means the target position (0,0).
            iTweenCommon.MoveTo( rectTra , new Vector2( 0 , 0 ), fTime, iTween.EaseType.easeInOutSine, true );
        } else {
            // Hidden moves the window down by its own height: a sizeDelta.y of 200 gives the
            // target (0,-200).
            iTweenCommon.MoveTo( rectTra, new Vector2( 0, -rectTra.sizeDelta.y ), fTime, iTween.EaseType.easeInOutSine, true );
        }



        // isEnd follows this timer and not the tween, so the command finishes after fTime.
        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(fTime, new System.Action(() => { isEnd = true; })));
    }




}
