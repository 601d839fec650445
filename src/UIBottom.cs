/*
 * Drives the bottom bar's scrolling text. Each SetText overload turns its argument into a string,
 * either by indexing one of two message lists with an enum or by passing the text through. It then
 * hands the string to a LoopTextMover that is looked up under "Buttom/Text" once and cached.
 * MoveBottom toggles the bar between two positions.
 */
using UnityEngine;
using Core.Base;
using Core.Scene;

public class UIBottom : UIPartsBase
{
    private LoopTextMover mLoopTextMover;

    private LoopTextMover LoopTextMover
    {
        get
        {
             // The lookup runs on first use; if the child path is missing, this line throws at
             // that point.
             if(mLoopTextMover == null)
             {
                 mLoopTextMover =  cachedTransform.FindChild("Buttom/Text").GetComponent<LoopTextMover>();
             }
             return mLoopTextMover;
        }
    }

    /// <summary>
    /// テキストを変更する
    /// </summary>
    /// <param name="textId">変更したいテキスト</param>
    public void SetText(BottomTextList.eBottomMesId textId)
    {
        // The enum is cast to int and used as a list index, so enum order must match the order of
        // BottomMesList.
        LoopTextMover.SetText(BottomTextList.BottomMesList[(int)textId]);
    }

    /// <summary>
    /// テキストを変更する
    /// </summary>
    /// <param name="textId">変更したいテキスト</param>
    public void SetText(BottomTextList.eEventBottonMesID textId)
    {
        LoopTextMover.SetText(BottomTextList.EventBottomMesList[(int)textId]);
    }

    /// <summary>
    /// テキストを変更する
    /// </summary>
    /// <param name="text">変更したいテキスト</param>
    public void SetText(string text)
    {
        LoopTextMover.SetText(text);
    }

    public void MoveBottom()
    {
        // The comparison is exact: any y other than exactly 0, such as 1500 or a value part-way
        // through a move, sends the bar back to 0. Only 0 sends it to 1500.
        if (transform.GetComponent<RectTransform>().anchoredPosition.y == 0f)
        {
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1500);
        }
        else
        {
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }

}
