/*
 * Option button that shows and toggles MusicManager's InvertYAxis. Start fills the YES/NO label
 * and the check mark and subscribes to invertFlipped. Activation flips the setting, and the
 * handler refreshes the display when the event is raised.
 */
using UnityEngine;

public class InvertYAxis : TouchButton {
    public TextMesh val;
    public GameObject check;

    public override void Start()
    {
        base.Start();
        if (val != null)
            val.text = MusicManager.Instance.InvertYAxis ? Constants.Strings.YES : Constants.Strings.NO;
        if (check != null)
            check.SetActive(MusicManager.Instance.InvertYAxis);

        MusicManager.Instance.invertFlipped += invertFlipped;
    }

    void OnDestroy()
    {
        // The handler is only removed if a manager instance still exists during teardown.
        if (MusicManager.Instance != null)
            MusicManager.Instance.invertFlipped -= invertFlipped;
    }

    void invertFlipped(bool state)
    {
        // The display is refreshed from the manager's current value rather than from the passed
        // flag.
        if (val != null)
            val.text = MusicManager.Instance.InvertYAxis ? Constants.Strings.YES : Constants.Strings.NO;
        if (check != null)
            check.SetActive(MusicManager.Instance.InvertYAxis);
    }

    public override void activateButton()
    {
        play();
        MusicManager.Instance.InvertYAxis = !MusicManager.Instance.InvertYAxis;
    }
}
