/*
 * Loops a tablet moving up and down in y while a plane rotates about z, and shows a caption. It
 * chooses between two mirrored HOTween sequences by MusicManager.Instance.InvertYAxis. seq and
 * seqInv move the tablet the same way but turn the plane in opposite directions. Both build
 * methods kill both sequences first, so only the one built most recently is live. The choice is
 * made in OnEnable and again whenever MusicManager raises invertFlipped; this component subscribes
 * to that event in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;
using Holoville.HOTween;

public class YAxisAccAnimation : MonoBehaviour 
{
    public TextMesh text;
    public string yAxis;
    public string yAxisInverted;

    public Transform tablet;
    public Transform plane;

    public float timeScale = 2;
    public float angle = 33;

    Sequence seq;
    Sequence seqInv;


    void Awake()
    {
        HOTween.Init(false, false, true);
        HOTween.EnableOverwriteManager(true);
        HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

        // Building seqInv second kills the seq just built, so after Awake only seqInv is live.
        // OnEnable rebuilds whichever one it needs anyway.
        prepareSeq();
        prepareSeqInv();

        // The handler is removed in OnDestroy; otherwise the event would keep a reference to this
        // destroyed component and call it.
        MusicManager.Instance.invertFlipped += invertFlipped;
    }

    void prepareSeq()
    {
        if (seq != null)
        {
            seq.Kill();
        }

        if (seqInv != null)
        {
            seqInv.Kill();
        }

		// Resetting to the rest pose gives each new sequence the same starting values, whichever
		// sequence ran before.
		plane.localRotation = Quaternion.identity;
		tablet.localPosition = Vector3.zero;

        seq = new Sequence(new SequenceParms().Loops(-1));
        // With timeScale 2 each step lasts 2 seconds, and one pass takes 6 seconds. The tablet
        // goes to y = 150 while the plane reaches +angle (33 by default), then to y = -150 with
        // -angle, then both return to rest.
        seq.Insert(0 * timeScale,
            HOTween.To(
                tablet,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(0, 150, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Insert(1 * timeScale,
            HOTween.To(
                tablet,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(0, -150, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Insert(2 * timeScale,
            HOTween.To(
                tablet,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
            )
        );
        seq.Insert(0 * timeScale,
                HOTween.To(
                    plane,
                    1 * timeScale,
                    new TweenParms().Prop("localRotation", Quaternion.AngleAxis(angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
                  )
        );
        seq.Insert(1 * timeScale,
            HOTween.To(
                plane,
                1 * timeScale,
                new TweenParms().Prop("localRotation", Quaternion.AngleAxis(-angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
            )
        );
        seq.Insert(2 * timeScale,
            HOTween.To(
                plane,
                1 * timeScale,
                new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.EaseInOutSine)
            )
        );
    }


    void prepareSeqInv()
    {
        if (seq != null)
        {
            seq.Kill();
        }

        if (seqInv != null)
        {
            seqInv.Kill();
        }

		plane.localRotation = Quaternion.identity;
		tablet.localPosition = Vector3.zero;

        seqInv = new Sequence(new SequenceParms().Loops(-1));
        seqInv.Insert(0 * timeScale,
            HOTween.To(
                tablet,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(0, 150, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seqInv.Insert(1 * timeScale,
            HOTween.To(
                tablet,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(0, -150, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seqInv.Insert(2 * timeScale,
            HOTween.To(
                tablet,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
            )
        );
        // Only the plane steps differ from seq: here the plane turns to -angle while the tablet
        // rises, then to +angle while it falls.
        seqInv.Insert(0 * timeScale,
                HOTween.To(
                    plane,
                    1 * timeScale,
                    new TweenParms().Prop("localRotation", Quaternion.AngleAxis(-angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
                  )
        );
        seqInv.Insert(1 * timeScale,
            HOTween.To(
                plane,
                1 * timeScale,
                new TweenParms().Prop("localRotation", Quaternion.AngleAxis(angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
            )
        );
        seqInv.Insert(2 * timeScale,
            HOTween.To(
                plane,
                1 * timeScale,
                new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.EaseInOutSine)
            )
        );
    }

    void OnDestroy()
    {
        // The check skips unsubscribing when MusicManager.Instance is null.
        if (MusicManager.Instance != null)
        {
            MusicManager.Instance.invertFlipped -= invertFlipped;
        }
    }

    /// <summary>
    /// The sequence is chosen from MusicManager.Instance.InvertYAxis rather than from state, using
    /// the same branch as OnEnable. When InvertYAxis is true it runs seq with the yAxisInverted
    /// caption; when false it runs seqInv with yAxis.
    /// </summary>
    void invertFlipped(bool state)
    {
        if (MusicManager.Instance.InvertYAxis)
        {
            prepareSeq();
            seq.Restart();
            text.text = yAxisInverted;
        }
        else
        {
            prepareSeqInv();
            seqInv.Restart();
            text.text = yAxis;
        }
    }

    void OnEnable()
    {
        if (MusicManager.Instance.InvertYAxis)
        {
            prepareSeq();
            seq.Restart();
            text.text = yAxisInverted;
        }
        else
        {
            prepareSeqInv();
            seqInv.Restart();
            text.text = yAxis;
        }

        
    }

    void OnDisable()
    {
        // Rewinding both fields covers whichever of the two sequences OnEnable or invertFlipped
        // last started.
        seq.Rewind();
        seqInv.Rewind();
    }

}
