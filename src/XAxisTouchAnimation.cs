/*
 * Loops a circle sliding left and right along x while the plane transform rotates about z in step
 * with it, as a HOTween sequence rebuilt by prepareSeq. Each rebuild kills the old sequence and
 * first returns both transforms to their rest pose. OnEnable rebuilds and then restarts, so the
 * current timeScale and angle values are used every time the object is enabled.
 */
using UnityEngine;
using Holoville.HOTween;

public class XAxisTouchAnimation : MonoBehaviour 
{
    public Transform circle;
    public Transform plane;

    public float timeScale = 2;
    public float angle = 33;

    Sequence seq;


    void Awake()
    {
        HOTween.Init(false, false, true);
        HOTween.EnableOverwriteManager(true);
        HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

        prepareSeq();
    }

    void prepareSeq()
    {
        if(seq != null)
        {
            seq.Kill();
        }


        plane.localRotation = Quaternion.identity;
        circle.localPosition = Vector3.zero;


        seq = new Sequence(new SequenceParms().Loops(-1));
        // Steps start at absolute times 0, 1 and 2 × timeScale and run in pairs: the circle goes
        // to x = -150 while the plane reaches +angle, then to x = 150 with -angle, then both
        // return to rest. With the default timeScale 2, one pass takes 6 seconds.
        seq.Insert(0 * timeScale,
            HOTween.To(
                circle,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(-150f, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Insert(1 * timeScale,
            HOTween.To(
                circle,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(150f, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Insert(2 * timeScale,
            HOTween.To(
                circle,
                1 * timeScale,
                new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
            )
        );
        seq.Insert(0*timeScale,
                HOTween.To(
                    plane,
                    1 * timeScale,
                    new TweenParms().Prop("localRotation", Quaternion.AngleAxis(angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
                  )
        );
        seq.Insert(1*timeScale,
            HOTween.To(
                plane,
                1 * timeScale,
                new TweenParms().Prop("localRotation", Quaternion.AngleAxis(-angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
            )
        );
        seq.Insert(2*timeScale,
            HOTween.To(
                plane,
                1 * timeScale,
                new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.EaseInOutSine)
            )
        );
    }

    void OnEnable()
    {
        prepareSeq();
        seq.Restart();
    }

    void OnDisable()
    {
        seq.Rewind();
    }

}
