using UnityEngine;
using Core.Base;
using UnityEngine.UI;
using Core.Utils;
using Core;

/// <summary>
/// Play/pause button of the still test: switches the still animations and shows the matching icon.
/// </summary>
public class ChangePauseState : MonoBehaviour
{
    public Sprite PlayImage;
    public Sprite PauseImage;
    private Image image;
    // Use this for initialization
    void Start()
    {
        // ChangeState relies on this, so it fails if called before Start.
        image = GetComponent<Image>();
    }

    // Wired to the button by the scene.
    public void ChangeState()
    {
        // Toggle before reading IsPause, so the icon matches the new state: play while paused,
        // pause while running.
        MonoSingleton<StillManager>.instance.ChangePlayState();
        if (MonoSingleton<StillManager>.instance.IsPause)
        {
            image.sprite = PlayImage;
        }
        else
        {
            image.sprite = PauseImage;
        }
    }
    
}
