using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The table-top animation before a hand: StartAnimation sets the animator trigger "HIT", and the clip's
/// last event, TableTopDone, loads _targetScene if one is set, else calls back whoever started it. The
/// table stays open (bool "Open") until BackToIdle.
/// </summary>
public class TableTopAnimationEvent : MonoBehaviour {
	public string _targetScene;
	private Animator _anim;
	private TableTopAnimationCallback _callback;

	void Awake () {
		_anim = GetComponent<Animator> ();
	}

	/// <summary>
	/// cb may be null: nothing is called back.
	/// </summary>
	public void StartAnimation (TableTopAnimationCallback cb) {
		_callback = cb;
		_anim.SetBool ("Open", true);
		_anim.SetTrigger ("HIT");
	}

	public bool IsIdle () {
		return !_anim.GetBool ("Open");
	}

	public void BackToIdle () {
		_anim.SetBool ("Open", false);
	}

	void TableTopDone () {
		if (!string.IsNullOrEmpty (_targetScene)) {
			SceneManager.LoadScene (_targetScene);
		} else if (_callback) {
			_callback.TableReady ();
		}
	}
}
