/*
 * Shows an ending screen's artwork for one character. The congratulations image gets that
 * character's sprite when assigned, and then one of the two ending images is activated and given
 * its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPageEndManager : MonoBehaviour {
    public Sprite[] _congratulations_spr;
    public Image _congratulations;
    public Sprite[] _he_spr;
    public Sprite[] _ne_spr;
    public Image _he_ending;
    public Image _ne_ending;
    /// <summary>
    /// chara_id indexes the sprite arrays directly, so it is 0-based. An endtype above zero shows
    /// the normal ending, and zero or below shows the happy one.
    /// </summary>
    public void SetUI(int chara_id, int endtype){
        //おめでとう
        if (_congratulations != null)
        {
            _congratulations.sprite = _congratulations_spr[chara_id];
        }

        if (endtype > 0 ){
            // ノーマルエンド
            if (_ne_ending != null)
            {
                _ne_ending.gameObject.SetActive(true);
                _ne_ending.sprite = _ne_spr[chara_id];
            }
        } else {
            // ハッピーエンド
            if (_he_ending != null)
            {
                _he_ending.gameObject.SetActive(true);
                _he_ending.sprite = _he_spr[chara_id];
            }
        }
    }
}
