/*
 * Fades both background images, NowBG and NextBG, to transparent over "time" seconds and keeps
 * IsEnd false until that time has passed, so the script waits.
 */
using System.Collections.Generic;

public class ClearBG : ICommand, IPreCommand
{
    private bool isEnd = true;


    public string Tag
    {
        get
        {
            return "clearbg";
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

        string time = CommandController.GetCommand( "time", command, "0" );
        float fTime = System.Convert.ToSingle( time, System.Globalization.CultureInfo.InvariantCulture );

        var nowBg = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.bg.NowBG;
        var nextBg = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.UI.bg.NextBG;

        // A time of 0 or below, which is the default, sets alpha to 0 at once and ends inside this
        // call; "0.5" fades over 0.5 seconds and ends after 0.5.
        if ( fTime > 0 ) {
            nowBg.CrossFadeAlpha( 0 , fTime, true );
            nextBg.CrossFadeAlpha( 0 , fTime, true );
            Core.Base.CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(fTime, new System.Action(() => { isEnd = true; })));
        } else {
            
            nowBg.CrossFadeAlpha( 0, 0, false );
            nextBg.CrossFadeAlpha( 0, 0, false );

            isEnd = true;
        }
    }


}
