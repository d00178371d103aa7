/*
 * Endlessly rocks this object's rotation about the z axis through a fixed series of eased angles,
 * built once in Awake as a looping HOTween sequence. OnEnable plays it and OnDisable rewinds it,
 * so each time the object is enabled again the motion starts from its first step.
 */
using UnityEngine;
using Holoville.HOTween;

public class SteerAccAnimation : MonoBehaviour 
{
    Sequence seq;


    void Awake()
    {
        // Tweens ignore Time.timeScale, so the loop keeps running while the game is paused.
        HOTween.Init(false, false, true);
        HOTween.EnableOverwriteManager(true);
        HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

        // Loops(-1) repeats without end. Append chains each tween after the previous one, so one
        // pass takes 1+1+2+1+1+1 = 7 seconds and visits z = -10, 5, 0, 10, 15, then 0 degrees.
        seq = new Sequence(new SequenceParms().Loops(-1));
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("rotation", new Vector3(0, 0, -10)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("rotation", new Vector3(0, 0, 5)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                2,
                new TweenParms().Prop("rotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("rotation", new Vector3(0, 0, 10)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("rotation", new Vector3(0, 0, 15)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("rotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );

    }

    void OnEnable() 
    {
        seq.Play();	
    }

    void OnDisable()
    {
        seq.Rewind();
    }

}
