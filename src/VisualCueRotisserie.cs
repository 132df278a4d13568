/*
 * Rotates a ring of cue objects among three slots, primary, left and right, moving each along a
 * named iTweenPath path over animationDuration seconds. primaryCue_ indexes the cue now in front.
 * Each rotation moves three cues, steps that index with wraparound, and broadcasts
 * visualCueIsPrimary to the new front cue and visualCueIsSecondary to every other cue. Start does
 * one right rotation, so cue 1 ends up primary.
 */
using UnityEngine;

public class VisualCueRotisserie : MonoBehaviour {

	public float animationDuration;
	public Transform primaryCueTarget;
	public Transform leftCueTarget;
	public Transform rightCueTarget;
	public GameObject[] cue;

	private int primaryCue_ = 0;
    private RaycastHit hitDetection_;

	// Use this for initialization
	void Start () {
        primaryCue_ = 0;
        hitDetection_ = new RaycastHit();
        hitDetection_.ToString();

        // From primaryCue_ 0, this moves cue 0 to the right slot and sets cue 1 as primary.
        rotateRight();

	}

	// Update is called once per frame
	void Update () {

	}

    private void rotateLeft() {
        iTween.MoveTo(cue[primaryCue_], iTween.Hash("path", iTweenPath.GetPath("primaryToLeft"), "time", animationDuration));
        // Indexes wrap past the end; for example, with 3 cues and primary 2, primary+1 is 3, which
        // becomes 0. The wrapped index stays in range only with at least two cues.
        iTween.MoveTo(cue[primaryCue_+1 < cue.Length ? primaryCue_+1 : primaryCue_+1 - cue.Length], iTween.Hash("path", iTweenPath.GetPath("leftToRight"), "time", animationDuration));
        // With three cues, primary+2 is the same cue as primary-1, the one that becomes primary
        // below.
        iTween.MoveTo(cue[primaryCue_+2 < cue.Length ? primaryCue_+2 : primaryCue_+2 - cue.Length], iTween.Hash("path", iTweenPath.GetPath("rightToPrimary"), "time", animationDuration));
        primaryCue_--;
        // Stepping left from cue 0 wraps to the last cue.
        if(primaryCue_ < 0) {
           primaryCue_ = cue.Length-1;
        }
        for(int n = 0;n < cue.Length;n++) {
            // DontRequireReceiver lets cues with no handler for these messages ignore them without
            // an error.
            cue[n].BroadcastMessage((n == primaryCue_ ? "visualCueIsPrimary" : "visualCueIsSecondary"), SendMessageOptions.DontRequireReceiver);
        }
    }
    private void rotateRight() {
        iTween.MoveTo(cue[primaryCue_], iTween.Hash("path", iTweenPath.GetPath("primaryToRight"), "time", animationDuration));
        // Wraps below zero; for example, with 3 cues and primary 0, primary-1 is -1, which becomes
        // 2, and primary-2 becomes 1.
        iTween.MoveTo(cue[primaryCue_-1 >= 0 ? primaryCue_-1 : primaryCue_-1 + cue.Length], iTween.Hash("path", iTweenPath.GetPath("rightToLeft"), "time", animationDuration));
        iTween.MoveTo(cue[primaryCue_-2 >= 0 ? primaryCue_-2 : primaryCue_-2 + cue.Length], iTween.Hash("path", iTweenPath.GetPath("leftToPrimary"), "time", animationDuration));
        primaryCue_++;
        if(primaryCue_ > cue.Length-1) {
            primaryCue_ = 0;
        }
        for(int n = 0;n < cue.Length;n++) {
            cue[n].BroadcastMessage((n == primaryCue_ ? "visualCueIsPrimary" : "visualCueIsSecondary"), SendMessageOptions.DontRequireReceiver);
        }
    }
}
