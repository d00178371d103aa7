/*
 * Runs the slow-motion effect as a singleton that is found or created on access. ToggleBulletTime
 * restarts a coroutine that eases the time scale between 1 and minTimeScale using real time. The
 * physics step, maximum frame time, music pitch and camera field of view are scaled along with it,
 * and registered listeners are notified on each frame. While Pause is set, the time scale is 0 and
 * the transition waits. The physics step and maximum frame time read at Awake are the baselines
 * for every scaling, and OnDestroy restores them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletTime : MonoBehaviour {

	private static object _lock = new object();
    private static BulletTime _instance;
    public static BulletTime Instance {
        get {
            lock (_lock) {
                // The scene search runs on every access. A new object is created only when none is
                // found.
                _instance = (BulletTime)GameObject.FindObjectOfType(typeof(BulletTime));

                // When more than one exists, whichever one the search found first is returned.
                if (GameObject.FindObjectsOfType(typeof(BulletTime)).Length > 1)
                {
                    return _instance;
                }
                if (_instance == null)
                {
                    var singleton = new GameObject();
                    _instance = singleton.AddComponent<BulletTime>();
                    singleton.name = "(singleton) " + typeof(BulletTime).ToString();
                }
                return _instance;
            }
        }
    }

    public interface TimeScaleChangeListener {
        void OnTimeScaleChange();
    }
    /// <summary>
    /// Because this is a HashSet, registering the same listener twice has no extra effect.
    /// </summary>
    private HashSet<TimeScaleChangeListener> listeners = new HashSet<TimeScaleChangeListener>(); 

    public void registerListener(TimeScaleChangeListener listener) {
        listeners.Add(listener);
    }

    public void unregisterListener(TimeScaleChangeListener listener) {
        listeners.Remove(listener);
    }

    private bool pause = false;
    public bool Pause {
        get {
            return pause;
        }
        // Unpausing restores the current scale and resets lastTick, so the paused stretch does not
        // count as transition progress.
        set {
            pause = value;
            if (pause) {
                Time.timeScale = 0f;
            } else {
                Time.timeScale = scale;
                lastTick = Time.realtimeSinceStartup;
            }
        }
    }

	public float minTimeScale = 0.5f;
	
	public float transitionTimeEnter = 1.0f;
	public float transitionTimeExit = 1.0f;
	
	public float baseFov = 75.0f;
	public float fovChange = -15.0f;
	
	public Camera[] cameras;
	
	private bool isBulletTime = false;

	/// <summary>
	/// These are static so other components, such as BombPhysics, can read the unscaled physics
	/// step.
	/// </summary>
	public static float fixedDeltaTime;
	public static float baseMaximumDeltaTime;

    public float scale = 1f;
    private float lastTick;

    void Awake()
    {
       	fixedDeltaTime = Time.fixedDeltaTime;
		baseMaximumDeltaTime = Time.maximumDeltaTime;
    }
    void OnDestroy()
    {
        Time.fixedDeltaTime = fixedDeltaTime;
        Time.maximumDeltaTime = baseMaximumDeltaTime;
    }

	private static string ToggleBulletTimeCoroutineName = "ToggleBulletTimeCoroutine";
	
	public void ToggleBulletTime() {
		// Stopping first means a toggle during a transition reverses from the current scale
		// instead of running two transitions together.
		StopCoroutine (ToggleBulletTimeCoroutineName);
		StartCoroutine (ToggleBulletTimeCoroutineName);
	}
	
	public void DisableBulletTime() {
		if(isBulletTime) {
			ToggleBulletTime();
		}
	}
		
	IEnumerator ToggleBulletTimeCoroutine() {
		isBulletTime = !isBulletTime;
		
		// The transition starts from the current scale, so an interrupted transition continues
		// smoothly from where it stopped.
		float start = scale;
		float target = isBulletTime ? minTimeScale : 1.0f;
		
        lastTick = Time.realtimeSinceStartup;
		float t = 0;
		while(t <= 1.0f) {
            // For tutorial
            while (pause) {
                yield return null;
            }
            // Progress is measured in real time because game time shrinks with the scale. For
            // example, with transitionTimeEnter 1, a 0.2-second frame adds 0.2, so the transition
            // takes about five frames.
            t += (Time.realtimeSinceStartup -lastTick) * (1.0f/transitionTimeEnter);
            lastTick = Time.realtimeSinceStartup;
			
			scale = Mathf.Lerp(start, target, t);
			Time.timeScale = scale;
			// The physics step and maximum frame time shrink with the scale, so physics keeps the
			// same number of steps per real second.
			Time.fixedDeltaTime = fixedDeltaTime * scale;
	       	Time.maximumDeltaTime = baseMaximumDeltaTime * scale;
           	MusicManager.Instance.ChangePitch(scale);
           	
	       	foreach(Camera cam in cameras) {
				// The field of view narrows as time slows: baseFov 75, fovChange -15 and scale 0.5
				// give 67.5.
				cam.fieldOfView = baseFov+(1.0f-scale)*fovChange;
			}

            foreach(TimeScaleChangeListener tscl in listeners) {
                tscl.OnTimeScaleChange();
            }
			yield return null ;
			}
			
		// After the loop, sets the exact target values once more and notifies listeners a final
		// time.
		if(t > 1.0f)
 		{
			scale = target;
			Time.timeScale = scale;
			Time.fixedDeltaTime = fixedDeltaTime * scale;
	       	Time.maximumDeltaTime = baseMaximumDeltaTime * scale;
			MusicManager.Instance.ChangePitch(scale);
			
			foreach(Camera cam in cameras) {
				cam.fieldOfView = baseFov+(1.0f-scale)*fovChange;
			}

            foreach(TimeScaleChangeListener tscl in listeners) {
                tscl.OnTimeScaleChange();
            }
			yield return null;
		}
	}

}
