using System.Collections.Generic;

/// <summary>
/// シナリオ再生前の下準備
/// 台本を読み込んだ後、再生を始める前に各行について呼ばれる
/// </summary>
public interface IPreCommand
{
	void PreCommand( Dictionary<string, string> command );
}
