/*
 * Option button for MusicManager's EffectsEnabled. Start shows it as ON/OFF text and a check mark,
 * and activation flips the setting and refreshes both.
 */
using UnityEngine;

public class ToggleEffectsButton : TouchButton
{
    public TextMesh val;
    public GameObject check;

    public override void Start()
    {
        base.Start();
        if (val != null)
            val.text = MusicManager.Instance.EffectsEnabled ? Constants.Strings.ON : Constants.Strings.OFF;
        if (check != null)
            check.SetActive(MusicManager.Instance.EffectsEnabled);
    }

    public override void activateButton()
    {
        MusicManager.Instance.EffectsEnabled = !MusicManager.Instance.EffectsEnabled;
        if (val != null)
            val.text = MusicManager.Instance.EffectsEnabled ? Constants.Strings.ON : Constants.Strings.OFF;
        if (check != null)
            check.SetActive(MusicManager.Instance.EffectsEnabled);
        // The sound plays after the flip, so it runs with the new effects setting already applied.
        play();
    }
}
