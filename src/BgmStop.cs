/// <summary>
/// Stops the background music with a fade time read from "fade" (default 0.8, parsed with the
/// invariant culture, so "1.5" reads as 1.5 in every locale), then clears ScenarioManager's
/// NOW_BGM_NAME; IsEnd is always true, so the script does not wait for the fade.
/// </summary>
public class BgmStop : ICommand, IPreCommand
{
    public string Tag
    {
        get
        {
            return "bgmstop";
        }
    }

    public void PreCommand( System.Collections.Generic.Dictionary<string, string> command )
    {
    }

    public void Command( System.Collections.Generic.Dictionary<string, string> command )
    {
        string fadeTime = CommandController.GetCommand( "fade", command, (0.8f).ToString( System.Globalization.CultureInfo.InvariantCulture ) );
        float dec = System.Convert.ToSingle( fadeTime, System.Globalization.CultureInfo.InvariantCulture );
        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.bgmStop( dec );

        Core.Base.CachedMonoSingleton<ScenarioManager>.instance.NOW_BGM_NAME = string.Empty;
    }

    public bool IsEnd
    {
        get
        {
            return true;
        }
    }
}
