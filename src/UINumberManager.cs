/*
 * Shows count as up to six digit images every frame. All places are hidden and count is clamped to
 * 0–999999. A chain of SetPlace methods then climbs to the highest place count reaches and works
 * back down, showing each digit. For 4321 the chain goes SetPlace10, SetPlace100, SetPlace1k
 * (shows 4), SetPlace100(321) (shows 3), SetPlace10(21), which shows 1 in place1 and 2 in place10.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Core.Base;

public class UINumberManager : MonoBehaviour
{
    public Image place1;
    public Image place10;
    public Image place100;
    public Image place1k;
    public Image place10k;
    public Image place100k;
    public double count;

    public List<Sprite> sprite;

    private string GameNum = "game_num_{0}";

    void Update()
    {
        //カウント
        place1.gameObject.SetActive(false);
        place10.gameObject.SetActive(false);
        place100.gameObject.SetActive(false);
        place1k.gameObject.SetActive(false);
        place10k.gameObject.SetActive(false);
        place100k.gameObject.SetActive(false);

        // The clamp writes back to the public field itself, not to a copy.
        if (count > 999999)
        {
            count = 999999;
        }

        if (count < 0)
        {
            count = 0;
        }

        SetPlace10(count);
    }

    private void SetPlace1(double num)
    {
        place1.gameObject.SetActive(true);
        // num arrives with its ones digit removed, so this division yields the tens digit: 20
        // gives 2.
        Set(Math.Floor(num / 10), place10);
    }

    private void SetPlace10(double num)
    {
        double cnt = Math.Floor(num / 10);

        if (cnt >= 10)
        {
            SetPlace100(num);
        }
        else
        {
            // The tens place shows only below a higher place, or when count itself reaches 10.
            place10.gameObject.SetActive(count >= 10);
            Set(Math.Floor(num % 10), place1);
            SetPlace1(num - Math.Floor(num % 10));
        }
    }
    private void SetPlace100(double num)
    {
        double cnt = Math.Floor(num / 100);

        if (cnt >= 10)
        {
            SetPlace1k(num);
        }
        else
        {
            place100.gameObject.SetActive(true);
            Set(Math.Floor(num / 100), place100);
            // num % 100 keeps the lower two digits, so 105 passes 5 down. The tens image still
            // shows a 0 because count is at least 10.
            SetPlace10(Math.Floor(num % 100));
        }
    }

    private void SetPlace1k(double num)
    {       
        double cnt = Math.Floor(num / 1000);

        if (cnt >= 10)
        {
            SetPlace10k(num);
        }
        else
        {
            place1k.gameObject.SetActive(true);
            Set(Math.Floor(num / 1000), place1k);
            SetPlace100(Math.Floor(num % 1000));
        }
    }

    private void SetPlace10k(double num)
    {
        double  cnt = Math.Floor(num / 10000);

        if (cnt >= 10)
        {
            SetPlace100k(num);
        }
        else
        {
            place10k.gameObject.SetActive(true);
            Set(Math.Floor(num / 10000), place10k);
            SetPlace1k(Math.Floor(num % 10000));
        }
    }

    private void SetPlace100k(double num)
    {
        place100k.gameObject.SetActive(true);
        // This uses count rather than num. It is reached only on the upward climb, before any
        // remainder is taken, so both hold the same value here.
        Set(Math.Floor(count / 100000), place100k);
        SetPlace10k(Math.Floor(count % 100000));
    }

    private void Set(double num, Image image)
    {
        // num is a whole-valued double, which formats without a decimal point, so 3 gives
        // game_num_3.
        image.sprite = sprite.Find(x => x.name == string.Format(GameNum, num));

    }
}
