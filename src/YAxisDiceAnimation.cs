/*
 * Loops a dice-and-plane tilt animation that shows the current Y-axis setting, rebuilt whenever
 * MusicManager reports a change. Awake sets up HOTween, records the dice's resting rotation and
 * subscribes to MusicManager.invertFlipped. OnEnable and invertFlipped then read InvertYAxis,
 * build the matching sequence and restart it, and set the caption. OnDisable rewinds the
 * sequences, and OnDestroy unsubscribes.
 */
using UnityEngine;
using Holoville.HOTween;

public class YAxisDiceAnimation : MonoBehaviour {

	/// <summary>
	/// Each prepare method kills both sequences first, so only the newest one drives the
	/// transforms.
	/// </summary>
	Sequence seq, seqInv;
	public TextMesh text;
	public string yAxis, yAxisInverted;
	public Transform dice, plane;
	public float timeScale = 2f;
	/// <summary>
	/// Captured once in Awake, before any tween moves the dice, so every rebuild starts from the
	/// same pose.
	/// </summary>
	Quaternion diceLocalStartRot;
	/// <summary>
	/// Tilt in degrees, used for both the dice swing and the plane roll.
	/// </summary>
	public float angle = 33f;

	void Awake(){

		// Tweens use time-scale-independent updates, so the loop keeps playing whatever
		// Time.timeScale is set to.
		HOTween.Init(false, false, true);
		HOTween.EnableOverwriteManager(true);
		HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

		diceLocalStartRot = dice.localRotation;
		prepareSeq();
		prepareSeqInv();
		// Awake subscribes here, and OnDestroy removes the handler.
		MusicManager.Instance.invertFlipped += invertFlipped;
	}

	void prepareSeq(){
		if(seq != null)seq.Kill();
		if(seqInv != null)seqInv.Kill();
		// The transforms are reset before building because a tween left halfway would otherwise
		// make the new loop start from a tilted pose.
		plane.localRotation = Quaternion.identity;
		dice.localRotation = diceLocalStartRot;
		// Loops(-1) repeats the sequence without end.
		seq = new Sequence(new SequenceParms().Loops(-1));

		// Each step lasts timeScale seconds and starts at 0, 1 and 2 times timeScale, so a cycle
		// lasts 3*timeScale; with timeScale 2 the dice goes to +angle in 0–2 s, to -angle in 2–4 s
		// and back to rest in 4–6 s.
		seq.Insert(0*timeScale, HOTween.To(dice, 1*timeScale, new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.AngleAxis(angle, Vector3.right)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(1*timeScale, HOTween.To(dice, 1*timeScale, new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.AngleAxis(-angle, Vector3.right)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(2*timeScale, HOTween.To(dice, 1*timeScale, new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.identity).Ease(EaseType.EaseInOutSine)));

		// In this sequence the plane rolls to +angle first, in step with the dice.
		seq.Insert(0*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(1*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(-angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(2*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.EaseInOutSine)));
	}
	/// <summary>
	/// Same timeline as prepareSeq; only the plane's roll order is reversed.
	/// </summary>
	void prepareSeqInv(){
		if(seq != null)seq.Kill();
		if(seqInv != null)seqInv.Kill();
		plane.localRotation = Quaternion.identity;
		dice.localRotation = diceLocalStartRot;
		seqInv = new Sequence(new SequenceParms().Loops(-1));
		
		seqInv.Insert(0*timeScale, HOTween.To(dice, 1*timeScale, new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.AngleAxis(angle, Vector3.right)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(1*timeScale, HOTween.To(dice, 1*timeScale, new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.AngleAxis(-angle, Vector3.right)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(2*timeScale, HOTween.To(dice, 1*timeScale, new TweenParms().Prop("localRotation", diceLocalStartRot * Quaternion.identity).Ease(EaseType.EaseInOutSine)));
		
		seqInv.Insert(0*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(-angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(1*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(2*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.EaseInOutSine)));
	}

	/// <summary>
	/// The manager may already be destroyed when this object is, hence the null check.
	/// </summary>
	void OnDestroy(){
		if (MusicManager.Instance != null) {
			MusicManager.Instance.invertFlipped -= invertFlipped;
		}
	}

	/// <summary>
	/// The bool argument is ignored; the branch reads InvertYAxis directly.
	/// </summary>
	void invertFlipped(bool state){
		if(MusicManager.Instance.InvertYAxis){
			prepareSeq();
			seq.Restart();
			text.text = yAxisInverted;
		}else{
			prepareSeqInv();
			seqInv.Restart();
			text.text = yAxis;
		}
	}

	/// <summary>
	/// When InvertYAxis is true, the loop is rebuilt from prepareSeq and the caption shows
	/// yAxisInverted; otherwise prepareSeqInv and yAxis are used.
	/// </summary>
	void OnEnable(){
		if(MusicManager.Instance.InvertYAxis){
			prepareSeq();
			seq.Restart();
			text.text = yAxisInverted;
		}else{
			prepareSeqInv();
			seqInv.Restart();
			text.text = yAxis;
		}
	}

	/// <summary>
	/// Rewinding returns the transforms to their rest poses while the object is hidden.
	/// </summary>
	void OnDisable(){
		seq.Rewind();
		seqInv.Rewind();
	}
}
