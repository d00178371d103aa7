/*
 * Endlessly slides this object's local position between five fixed points and back to the origin,
 * one second per step, as a looping HOTween sequence built in Awake. OnEnable plays it and
 * OnDisable rewinds it to the start.
 */
using UnityEngine;
using Holoville.HOTween;

public class SteerTouchAnimation : MonoBehaviour 
{
    Sequence seq;


    void Awake()
    {
        HOTween.Init(false, false, true);
        HOTween.EnableOverwriteManager(true);
        HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

        // Six appended one-second tweens make a six-second pass. The last target is (0, 0, 0), so
        // the loop wraps without a jump when the object starts at the origin.
        seq = new Sequence(new SequenceParms().Loops(-1));
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localPosition", new Vector3(175, 15, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localPosition", new Vector3(-30, -150, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localPosition", new Vector3(-150, 150, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localPosition", new Vector3(7, 100, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localPosition", new Vector3(-100, -150, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );

    }

    void OnEnable() 
    {
        // Awake runs before the first OnEnable, so seq already exists here.
        seq.Play();	
    }

    void OnDisable()
    {
        seq.Rewind();
    }

}
