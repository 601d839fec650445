/*
 * Draws a now/max pair of two-digit counters with digit sprites every frame. Both values are
 * clamped to 0–99 in locals, leaving the public fields unchanged. Each tens image is hidden below
 * 10, and each digit's sprite is found by the name mypage_num_<digit>.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UINumManager : MonoBehaviour
{

    public Image Now10Place;
    public Image Now1Place;
    public Image Max10Place;
    public Image Max1Place;
    public int MaxCount;
    public int NowCount;

    public List<Sprite> sprite;

    private string MyPageNum = "mypage_num_{0}";

    void Update()
    {

        int _NowCount = NowCount;
        int _MaxCount = MaxCount;

        if (_NowCount > 99) { _NowCount = 99; }
        if (_NowCount < 0) { _NowCount = 0; }

        if (_MaxCount > 99) { _MaxCount = 99; }
        if (_MaxCount < 0) { _MaxCount = 0; }

        if (_NowCount >= 10)
        {
            Now10Place.gameObject.SetActive(true);
            // Integer division already floors, so 47 / 10 gives 4, and % 10 keeps it a single
            // digit.
            Set(Mathf.FloorToInt(_NowCount / 10) % 10, Now10Place);
        }
        else
        {
            Now10Place.gameObject.SetActive(false);
        }

        Set(_NowCount % 10, Now1Place);

        if (_MaxCount >= 10)
        {
            Max10Place.gameObject.SetActive(true);
            Set(Mathf.FloorToInt(_MaxCount / 10) % 10, Max10Place);
        }
        else
        {
            Max10Place.gameObject.SetActive(false);
        }

        Set(_MaxCount % 10, Max1Place);
    }

    private void Set(int num, Image image)
    {
        // If no sprite has the formatted name, Find returns null and the image is left without a
        // sprite.
        image.sprite = sprite.Find(x => x.name == string.Format(MyPageNum, num));
    }
}
