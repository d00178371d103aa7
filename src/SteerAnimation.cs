/*
 * Endlessly moves this object's local rotation through fixed, eased Euler poses, first swinging
 * about z and then tipping about x, built once in Awake as a looping HOTween sequence. OnEnable
 * plays it and OnDisable rewinds it.
 */
using UnityEngine;
using Holoville.HOTween;

public class SteerAnimation : MonoBehaviour 
{
    Sequence seq;


    void Awake()
    {
        // This is the same HOTween setup as the other animation scripts: the overwrite manager is
        // on, and updates ignore Time.timeScale so the motion continues while paused.
        HOTween.Init(false, false, true);
        HOTween.EnableOverwriteManager(true);
        HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

        // Appended tweens run back to back, so one pass takes 1+1+2+1+1+1+1+0.1 = 8.1 seconds and
        // ends at (0, 0, 0).
        seq = new Sequence(new SequenceParms().Loops(-1));
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localRotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localRotation", new Vector3(0, 0, 15)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                2,
                new TweenParms().Prop("localRotation", new Vector3(0, 0, -15)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localRotation", new Vector3(-7, 0, -20)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localRotation", new Vector3(-15, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localRotation", new Vector3(20, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        seq.Append(
            HOTween.To(
                transform,
                1,
                new TweenParms().Prop("localRotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
              )
        );
        // This targets the pose the previous tween already ends on, so it only holds still for 0.1
        // seconds before the loop repeats.
        seq.Append(
            HOTween.To(
                transform,
                .1f,
                new TweenParms().Prop("localRotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutSine)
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
