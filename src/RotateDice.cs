/*
 * Spins the object in an endless HOTween sequence: a one-second eased 180° relative turn about z,
 * a three-second pause, repeated. Awake builds it once with unscaled-time updates, so it runs
 * while the time scale is 0. OnEnable plays it and OnDisable rewinds it.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RotateDice : MonoBehaviour {
	
	 
	private Sequence seq;
	
	void Awake() {
		HOTween.Init(false, false, true);
		HOTween.EnableOverwriteManager(true);
		HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;
		TweenParms tp = new TweenParms()
			.Prop("rotation", new Vector3(0, 0, 180), true)
			.Ease(EaseType.EaseInOutQuad).Pause();
		
		seq = new Sequence(new SequenceParms().Loops(-1));
		seq.Append(HOTween.To(transform, 1, tp));
		seq.AppendInterval(3);
        seq.Append(HOTween.To(transform, 1, tp));
        seq.AppendInterval(3);
	}
	
	void OnEnable () {
		seq.Play();
	}
	
	void OnDisable() {
		seq.Rewind();
	}
}
