/*
 * Loops a circle-and-plane animation that shows the current Y-axis setting and rebuilds it
 * whenever MusicManager reports a change. Awake sets up HOTween and subscribes to
 * MusicManager.invertFlipped. OnEnable and invertFlipped then read InvertYAxis, build the matching
 * sequence, restart it and set the caption. OnDisable rewinds the sequences, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using Holoville.HOTween;

public class YAxisTouchAnimation : MonoBehaviour {

	/// <summary>
	/// Each prepare method kills both sequences before building one, so only one loop moves the
	/// circle and plane.
	/// </summary>
	Sequence seq, seqInv;
	public TextMesh text;
	public string yAxis, yAxisInverted;
	public Transform circle, plane;
	public float timeScale = 2f;
	/// <summary>
	/// Plane roll in degrees.
	/// </summary>
	public float angle = 33f;
	
	void Awake(){
		
		// Tweens use time-scale-independent updates and keep running whatever Time.timeScale is
		// set to.
		HOTween.Init(false, false, true);
		HOTween.EnableOverwriteManager(true);
		HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;

		prepareSeq();
		prepareSeqInv();
		MusicManager.Instance.invertFlipped += invertFlipped;
	}
	
	void prepareSeq(){
		if(seq != null)seq.Kill();
		if(seqInv != null)seqInv.Kill();
		// The circle and plane are reset so a rebuilt loop starts from rest and not from wherever
		// an old tween stopped.
		plane.localRotation = Quaternion.identity;
		circle.localPosition = Vector3.zero;
		// Loops(-1) repeats the sequence without end.
		seq = new Sequence(new SequenceParms().Loops(-1));
		
		// The circle slides along local Y to 150, then to -150, then back to 0, one timeScale per
		// step; with timeScale 2 one cycle takes 6 s.
		seq.Insert(0*timeScale, HOTween.To(circle, 1*timeScale, new TweenParms().Prop("localPosition", new Vector3(0,150,0)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(1*timeScale, HOTween.To(circle, 1*timeScale, new TweenParms().Prop("localPosition", new Vector3(0,-150,0)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(2*timeScale, HOTween.To(circle, 1*timeScale, new TweenParms().Prop("localPosition", new Vector3(0,0,0)).Ease(EaseType.EaseInOutSine)));
		
		// Here the plane rolls to +angle first, in time with the circle's upward move.
		seq.Insert(0*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(1*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(-angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seq.Insert(2*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.EaseInOutSine)));
	}
	/// <summary>
	/// The circle's path matches prepareSeq; only the plane rolls the other way, -angle first.
	/// </summary>
	void prepareSeqInv(){
		if(seq != null)seq.Kill();
		if(seqInv != null)seqInv.Kill();
		plane.localRotation = Quaternion.identity;
		circle.localPosition = Vector3.zero;
		seqInv = new Sequence(new SequenceParms().Loops(-1));
		
		seqInv.Insert(0*timeScale, HOTween.To(circle, 1*timeScale, new TweenParms().Prop("localPosition", new Vector3(0,150,0)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(1*timeScale, HOTween.To(circle, 1*timeScale, new TweenParms().Prop("localPosition", new Vector3(0,-150,0)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(2*timeScale, HOTween.To(circle, 1*timeScale, new TweenParms().Prop("localPosition", new Vector3(0,0,0)).Ease(EaseType.EaseInOutSine)));
		
		seqInv.Insert(0*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(-angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(1*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.AngleAxis(angle, Vector3.forward)).Ease(EaseType.EaseInOutSine)));
		seqInv.Insert(2*timeScale, HOTween.To(plane, 1*timeScale, new TweenParms().Prop("localRotation", Quaternion.identity).Ease(EaseType.EaseInOutSine)));
	}
	
	/// <summary>
	/// The manager may be destroyed before this object, hence the null check.
	/// </summary>
	void OnDestroy(){
		if (MusicManager.Instance != null) {
			MusicManager.Instance.invertFlipped -= invertFlipped;
		}
	}
	
	/// <summary>
	/// The bool is ignored; the current InvertYAxis value picks the sequence.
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
	/// When InvertYAxis is true the loop comes from prepareSeq with the yAxisInverted caption;
	/// otherwise prepareSeqInv with yAxis.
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
	/// Rewinding returns the circle and plane to their start while the object is hidden.
	/// </summary>
	void OnDisable(){
		seq.Rewind();
		seqInv.Rewind();
	}
}
