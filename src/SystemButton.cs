/*
 * Moves the Other panel and the canvas child "option" in or out, depending on the "other" and
 * "option" flags, over "time" seconds (default 0.1). IsEnd stays false until that time has passed,
 * so the script waits.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemButton : ICommand, IPreCommand
{
    private bool isEnd = true;


    public string Tag
    {
        get
        {
            return "systembutton";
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
        string other = CommandController.GetCommand( "other", command, string.Empty );
        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( other ), "[systembutton] otherが指定されていません。", ( Condition ) => { if ( !Condition ) isEnd = true; } );
        string option = CommandController.GetCommand( "option", command, string.Empty );
        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck( !string.IsNullOrEmpty( option ), "[systembutton] optionが指定されていません。", ( Condition ) => { if ( !Condition ) isEnd = true; } );
        // Both checks run before this return, so a script missing both values reaches both error
        // checks.
        if ( isEnd ) return;

        string time = CommandController.GetCommand( "time", command, "0.1" );
        float fTime = System.Convert.ToSingle( time, System.Globalization.CultureInfo.InvariantCulture );

        // Each flag must read "true" or "false", in any letter case, or Convert.ToBoolean throws.
        bool other_flg = System.Convert.ToBoolean( other );
        bool option_flg = System.Convert.ToBoolean( option );




        // true sends Other to (0,0) and false sends it to (0,300).
        if ( other_flg ){
            var rectTra = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.Other.GetComponent<RectTransform>();
            iTweenCommon.MoveTo( rectTra , new Vector2( 0, 0 ), fTime, iTween.EaseType.easeInOutSine, true );
        } else {
            var rectTra = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.Other.GetComponent<RectTransform>();
            iTweenCommon.MoveTo( rectTra , new Vector2( 0, 300 ), fTime, iTween.EaseType.easeInOutSine, true );
        }

        // option moves to y -42 when true and to y 42 when false, and x stays -53.5 in both cases.
        if ( option_flg ) {
            // The "option" child is looked up by name on each call.
            var rectTra = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.canvas.FindChild( "option" ).GetComponent<RectTransform>();
            iTweenCommon.MoveTo( rectTra, new Vector2( -53.5f, -42f ), fTime, iTween.EaseType.easeInOutSine, true );
        } else {
            var rectTra = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.canvas.FindChild( "option" ).GetComponent<RectTransform>();
            iTweenCommon.MoveTo( rectTra, new Vector2( -53.5f, 42f ), fTime, iTween.EaseType.easeInOutSine, true );
        }

        // The timer sets isEnd after fTime, whether or not the moves have finished.
        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(fTime, new System.Action(() => { isEnd = true; })));
    }



}
