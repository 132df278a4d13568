/*
 * Shows a workout name and steps through a list of workouts with left and right arrows. Unlike the
 * edit pickers, the index stops at the ends instead of wrapping.
 */
using System.Collections.Generic;
using UnityEngine;

public class SessionsViewController : MonoBehaviour {
    public SpriteText workoutLabel;
    public UIScrollList patternScrollList;
    public GameObject patternItemPrefab;

    int workoutIdx_;
    List<Workout> workouts_;

    public void Start() {
        workoutIdx_ = 0;
        workouts_ = new List<Workout>();

        // The label is set directly and workouts_ starts out empty, so the arrows do nothing
        // until workouts are added.
        workoutLabel.Text = "My Daily Workout";
    }

    /// <summary>
    /// Both arrows return early while the list is empty, which leaves the default label shown.
    /// </summary>
    public void workoutDidSelectLeftButton() {
        if (workouts_.Count == 0) {
            return;
        }
        workoutIdx_ = workoutIdx_ - 1 < 0 ? 0 : workoutIdx_ - 1;
        workoutLabel.Text = workouts_[workoutIdx_].session.name;
    }

    public void workoutDidSelectRightButton() {
        if (workouts_.Count == 0) {
            return;
        }
        // At the last workout the index stays put; with three workouts, right from index 2 keeps
        // 2.
        workoutIdx_ = workoutIdx_ + 1 > workouts_.Count - 1 ? workouts_.Count - 1 : workoutIdx_ + 1;
        workoutLabel.Text = workouts_[workoutIdx_].session.name;
    }
}
