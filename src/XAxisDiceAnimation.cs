/*
 * Loops the dice and plane transforms through three matching steps: the dice tilts about its own z
 * axis while the plane turns about z by a larger angle. prepareSeq resets both transforms and
 * rebuilds the HOTween sequence from the public fields. OnEnable calls it before restarting, so
 * changed values apply each time the object is enabled.
 */
using UnityEngine;
using Holoville.HOTween;

public class XAxisDiceAnimation : MonoBehaviour 
{
    public Transform dice;
    public Transform plane;

    public float timeScale = 2;
    public float tiltAngle = 20;
    public float angle = 33;

    private Quaternion diceLocalStartRot;

    Sequence seq;


    void Awake()
    {
        HOTween.Init(false, false, true);
        HOTween.EnableOverwriteManager(true);
        HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

        // This is captured once, so every rebuild measures the tilt from the dice's scene pose
        // rather than from wherever a previous run left it.
        diceLocalStartRot = dice.localRotation;

        prepareSeq();
    }

    void prepareSeq()
    {
        // Killing the old sequence stops it from driving the same transforms alongside the new
        // one.
        if(seq != null)
        {
            seq.Kill();
        }
        

        plane.localRotation = Quaternion.identity;
        dice.localRotation = diceLocalStartRot;

        seq = new Sequence(new SequenceParms().Loops(-1));
        // Insert uses absolute start times, so dice and plane steps at 0, 1 and 2 × timeScale run
        // together. With timeScale 2, a pass lasts 6 seconds: the dice goes to +20, -20, then 0
        // degrees, and the plane goes to +33, -33, then 0.
        seq.Insert(0 * timeScale,
            HOTween.To(
                dice,
                1 * timeScale,
                new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.AngleAxis(tiltAngle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Insert(1 * timeScale,
            HOTween.To(
                dice,
                1 * timeScale,
                new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.AngleAxis(-tiltAngle, Vector3.forward)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Insert(2 * timeScale,
            HOTween.To(
                dice,
                1 * timeScale,
                new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.identity).Ease(EaseType.EaseInOutSine)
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
