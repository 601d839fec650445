/*
 * Keeps scenario playback settings and per-character story progress, reading and writing them as
 * key/value entries in CHash. Every key starts with SCENARIO_. Name, background alpha, speed and
 * story key are shared entries, while answer list, story line and select type sit under a
 * character id suffix, as in SCENARIO_StoryLine_3. Load and Save follow the same id rules: 0
 * resolves the main character through CUser.getMainCharacter, -1 touches only the shared entries,
 * and any other id is used directly as the suffix. Clear and StoryOptionClear only change fields;
 * nothing is stored until Save runs.
 */
using UnityEngine;
using Core.Base;

public class ScenarioSaveData
{
    /// <summary>
    /// Prefix for every CHash key this class reads or writes.
    /// </summary>
    private const string TBL_TOP = "SCENARIO_";

    

    //-----------------------------------------------------------------------
    //変数ベース
    public string   ScenarioName;
    public float    BgAlpha;

    //-----------------------------------------------------------------------
    //SaveLoadで保存するもの
    public int StorySpeed; //eStorySpeed

    public string AnswerList;
    public int StoryLine;
    public int SelectType; //eSelectChoice

    public string StoryKey;
    
    /// <summary>
    /// キャラ個別のキー
    /// 0なら自分自身
    /// -1ならグローバルキー（キャラクターと関係ないやつ）
    /// その他はキャラクターQuery （キャラクターと関係ある）
    /// </summary>
    /// <param name="id"></param>
    public void Load( int id = 0 )
    {
        // Each value falls back to its default when its key is missing, so a first Load on empty
        // storage gives the same values as Clear.
        if( CHash.isExistKey( TBL_TOP+"ScenarioName" ) )
        {
            ScenarioName = CHash.Get<string>( TBL_TOP+"ScenarioName" );
        }
        else
        {
            ScenarioName = string.Empty;
        }

        if( CHash.isExistKey( TBL_TOP+"BgAlpha" ) )
        {
            // Save stores this as text through float.ToString and it is parsed back here; both
            // conversions follow the current culture.
            BgAlpha = System.Convert.ToSingle( CHash.Get<string>( TBL_TOP+"BgAlpha" ) );
        }
        else
        {
            BgAlpha = 0.5f;
        }

        if( CHash.isExistKey( TBL_TOP+"StorySpeed" ) )
        {
            StorySpeed = CHash.Get<int>( TBL_TOP+"StorySpeed" );
        }
        else
        {
            StorySpeed = (int)eStorySpeed.Nomal;
        }

        if( CHash.isExistKey( TBL_TOP+"StoryKey" ) )
        {
            StoryKey = CHash.Get<string>( TBL_TOP+"StoryKey" );
        }
        else
        {
            StoryKey = string.Empty;
        }


        if( id == 0 )
        {
            //自分自身
            CUser user = new CUser();
            // The per-character fields are assigned inside this callback, so they hold the main
            // character's values only once getMainCharacter has invoked it.
            user.getMainCharacter(CachedMonoSingleton<AppManager>.instance, (mainChara)=>
            {
                if( CHash.isExistKey( TBL_TOP+"AnswerList_"+mainChara.id ) )
                {
                    AnswerList = CHash.Get<string>( TBL_TOP+"AnswerList_"+mainChara.id );
                }
                else
                {
                    AnswerList = string.Empty;
                }

                if( CHash.isExistKey( TBL_TOP+"StoryLine_"+mainChara.id ) )
                {
                    StoryLine = CHash.Get<int>( TBL_TOP+"StoryLine_"+mainChara.id );
                }
                else
                {
                    StoryLine = 0;
                }

                if( CHash.isExistKey( TBL_TOP+"SelectType_"+mainChara.id ) )
                {
                    SelectType = CHash.Get<int>( TBL_TOP+"SelectType_"+mainChara.id );
                }
                else
                {
                    SelectType = (int)eSelectChoice.Auto;
                }
            });
        }
        else if( id != -1 )
        {
            // Reached for any id other than 0 and -1; with -1 the per-character fields keep
            // whatever values they already had.
            if( CHash.isExistKey( TBL_TOP+"AnswerList_"+id ) )
            {
                AnswerList = CHash.Get<string>( TBL_TOP+"AnswerList_"+id );
            }
            else
            {
                AnswerList = string.Empty;
            }

            if( CHash.isExistKey( TBL_TOP+"StoryLine_"+id ) )
            {
                StoryLine = CHash.Get<int>( TBL_TOP+"StoryLine_"+id);
            }
            else
            {
                StoryLine = 0;
            }

            if( CHash.isExistKey( TBL_TOP+"SelectType_"+id ) )
            {
                SelectType = CHash.Get<int>( TBL_TOP+"SelectType_"+id );
            }
            else
            {
                SelectType = (int)eSelectChoice.Auto;
            }
        }
    }

    /// <summary>
    /// Sets every value back to its default, so a later Save writes cleared data.
    /// </summary>
    public void Clear()
    {
        BgAlpha = 0.5f;
        ScenarioName = string.Empty;

        AnswerList = string.Empty;
        StoryLine = 0;
        SelectType = (int)eSelectChoice.Auto;
        StorySpeed = (int)eStorySpeed.Nomal;

        StoryKey = string.Empty;
    }

    /// <summary>
    /// 回答やシナリオオプション系のみをクリアする
    /// </summary>
    public void StoryOptionClear()
    {
        // StoryLine, BgAlpha and StorySpeed are left as they are, so progress and display options
        // survive this reset.
        ScenarioName = string.Empty;

        AnswerList = string.Empty;
        SelectType = (int)eSelectChoice.Auto;
        
        StoryKey = string.Empty;
    }

    public enum eStorySpeed
    {
        Nomal,
        Slow,
        High,
    }

    /// <summary>
    /// Resets the fields, then writes those defaults to the shared keys and to the per-character
    /// keys for ids 1 through 5; each Save call rewrites the same shared entries.
    /// </summary>
    public void AllClear()
    {
        Clear();
        for( int i = 1; i <= 5; i++ )
        {
            Save( i );
        }
    }

    public void Save( int id = 0 )
    {    
        // Shared entries are written for every id, including -1.
        CHash.Add( TBL_TOP+"ScenarioName", ScenarioName );
        CHash.Add( TBL_TOP+"BgAlpha", BgAlpha.ToString() );
        CHash.Add( TBL_TOP+"StorySpeed", StorySpeed );

        CHash.Add( TBL_TOP+"StoryKey", StoryKey );


        if( id == 0 )
        {
            //自分自身
            CUser user = new CUser();
            // As in Load, the per-character writes happen only when this callback runs with the
            // main character.
            user.getMainCharacter(CachedMonoSingleton<AppManager>.instance, (mainChara)=>
            {
                CHash.Add( TBL_TOP+"AnswerList_"+mainChara.id, AnswerList );
                CHash.Add( TBL_TOP+"StoryLine_"+mainChara.id, StoryLine );
                CHash.Add( TBL_TOP+"SelectType_"+mainChara.id, SelectType );
            });
        }
        //thum関連を考えてIDがanyでも保存するように
        else if( id != -1 )
        {
            CHash.Add( TBL_TOP+"AnswerList_"+id, AnswerList );
            CHash.Add( TBL_TOP+"StoryLine_"+id, StoryLine );
            CHash.Add( TBL_TOP+"SelectType_"+id, SelectType );
        }
    }
}
