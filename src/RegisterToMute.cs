/*
 * Registers its Button with Audio as a music or sound control and toggles that mute on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterToMute : MonoBehaviour
{
    public bool isMusic;

    private void Start()
    {
        Audio.instance.RegisterToMute(GetComponent<Button>(), isMusic);
    }

    public void MuteOnClick()
    {
        Audio.instance.playSound("Click", 0.05f);
        Audio.instance.MuteButton(isMusic);
    }
}
