/*
 * Option button for MusicManager's MusicEnabled. Start shows it as ON/OFF text and a check mark,
 * and activation flips the setting and refreshes both.
 */
using UnityEngine;

public class ToggleMusicButton : TouchButton {
    public TextMesh val;
    public GameObject check;

    public override void Start()
    {
        base.Start();
        if (val != null)
            val.text = MusicManager.Instance.MusicEnabled ? Constants.Strings.ON : Constants.Strings.OFF;
        if(check != null)
            check.SetActive(MusicManager.Instance.MusicEnabled);
    }

    public override void activateButton()
    {
        MusicManager.Instance.MusicEnabled = !MusicManager.Instance.MusicEnabled;
        if (val != null)
            val.text = MusicManager.Instance.MusicEnabled ? Constants.Strings.ON : Constants.Strings.OFF;
        if(check != null)
            check.SetActive(MusicManager.Instance.MusicEnabled);
        // The sound plays after the flip, so it runs with the new music setting already applied.
        play();
    }
}
