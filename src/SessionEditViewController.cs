/*
 * Edits one WorkoutExercise's breathing pattern with left/right arrow pickers. initData builds the
 * option lists and the pie renderer once. setExercise maps the exercise's step ratios to picker
 * indexes. Each breath-picker handler wraps its index, writes the chosen ratio into the matching
 * step, or adds or removes a retain step, and then updateUI refreshes the labels and redraws the
 * pie. The duration and pause pickers change only their labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class SessionEditViewController : MonoBehaviour {
    public SpriteText sessionLabel;

    public SpriteText durationLabel;
    public SpriteText pauseDurationLabel;
    public SpriteText inhaleCountLabel;
    public SpriteText inhaleRetainCountLabel;
    public SpriteText exhaleCountLabel;
    public SpriteText exhaleRetainCountLabel;

    public GameObject patternPie;

    /// <summary>
    /// Each index is a position in its list of string labels; handlers parse the label back to an
    /// int ratio.
    /// </summary>
    int inhaleIdx_;
    List<string> inhaleCounts_;

    int inhaleRetainIdx_;
    List<string> inhaleRetainCounts_;

    int exhaleIdx_;
    List<string> exhaleCounts_;

    int exhaleRetainIdx_;
    List<string> exhaleRetainCounts_;

    int durationIdx_;
    List<string> durations_;

    int pauseIdx_;
    List<string> pauseDurations_;

    string sessionName_;
    int exerciseNum_;
    WorkoutExercise activeExercise_;

    DialRenderer pieRenderer_;

    public void Start() {
    }

    void initData() {
        // durations_ being null marks that nothing is built yet; appIsReady and setExercise both
        // call this, and the first call does the work.
        if (durations_ == null) {
            durations_ = new List<string>();
            // Thirty options, "1" to "30" minutes.
            for (int i=0; i<30; i++) {
                durations_.Add((i + 1).ToString());
            }

            pauseDurations_ = new List<string>();
            // Twenty-five options, 0 to 120 seconds in steps of 5.
            for (int i=0; i<25; i++) {
                pauseDurations_.Add((i*5).ToString());
            }

            inhaleCounts_ = new List<string>();
            inhaleCounts_.Add("2");
            inhaleCounts_.Add("3");
            inhaleCounts_.Add("4");
            inhaleCounts_.Add("5");
            inhaleCounts_.Add("6");
            inhaleCounts_.Add("7");
            inhaleCounts_.Add("8");
            inhaleCounts_.Add("9");
            inhaleCounts_.Add("10");
            inhaleCounts_.Add("11");
            inhaleCounts_.Add("12");

            inhaleRetainCounts_ = new List<string>();
            // "-" at index 0 means no retain step; choosing it removes the step.
            inhaleRetainCounts_.Add("-");
            inhaleRetainCounts_.Add("2");
            inhaleRetainCounts_.Add("3");
            inhaleRetainCounts_.Add("4");
            inhaleRetainCounts_.Add("5");
            inhaleRetainCounts_.Add("6");
            inhaleRetainCounts_.Add("7");
            inhaleRetainCounts_.Add("8");
            inhaleRetainCounts_.Add("9");
            inhaleRetainCounts_.Add("10");
            inhaleRetainCounts_.Add("11");
            inhaleRetainCounts_.Add("12");
            // Above 12 the retain options are not consecutive, so a ratio such as 13 finds no
            // match in setExercise and falls back to index 0, "-".
            inhaleRetainCounts_.Add("14");
            inhaleRetainCounts_.Add("15");
            inhaleRetainCounts_.Add("16");
            inhaleRetainCounts_.Add("18");
            inhaleRetainCounts_.Add("20");
            inhaleRetainCounts_.Add("24");

            exhaleCounts_ = new List<string>();
            exhaleCounts_.Add("2");
            exhaleCounts_.Add("3");
            exhaleCounts_.Add("4");
            exhaleCounts_.Add("5");
            exhaleCounts_.Add("6");
            exhaleCounts_.Add("7");
            exhaleCounts_.Add("8");
            exhaleCounts_.Add("9");
            exhaleCounts_.Add("10");
            exhaleCounts_.Add("11");
            exhaleCounts_.Add("12");

            exhaleRetainCounts_ = new List<string>();
            exhaleRetainCounts_.Add("-");
            exhaleRetainCounts_.Add("2");
            exhaleRetainCounts_.Add("3");
            exhaleRetainCounts_.Add("4");
            exhaleRetainCounts_.Add("5");
            exhaleRetainCounts_.Add("6");
            exhaleRetainCounts_.Add("7");
            exhaleRetainCounts_.Add("8");
            exhaleRetainCounts_.Add("9");
            exhaleRetainCounts_.Add("10");
            exhaleRetainCounts_.Add("11");
            exhaleRetainCounts_.Add("12");

            // Built once with the application's active skin; its texture is bound to the pie's
            // material, so later render calls appear there.
            pieRenderer_ = new DialRenderer(256, true, 1);
            pieRenderer_.skin = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeSkin;
            patternPie.renderer.material.mainTexture = pieRenderer_.texture;
        }
    }

    public void appIsReady() {
        initData();
    }

    public void setExercise(string sessionName, int exerciseNum, WorkoutExercise ex) {
        initData();

        sessionName_ = sessionName;
        exerciseNum_ = exerciseNum;
        activeExercise_ = ex;

        durationIdx_ = 0;
        pauseIdx_ = 0;
        // All indexes start at 0, so a step type the exercise lacks shows the first option, which
        // for the retains is "-".
        exhaleRetainIdx_ = inhaleIdx_ = inhaleRetainIdx_ = exhaleIdx_ = 0;
        // If an exercise holds several steps of one type, the last one sets the index. Every
        // step's duration is rewritten as ratio × 1.25 s, so ratio 4 gives 5 s.
        for (int i=0; i<ex.steps.Count; i++) {
            if (ex.steps[i] is InhaleActivity) {
                // A ratio absent from the list gives -1, which keeps the first entry.
                inhaleIdx_ = System.Math.Max(0, indexForStringInList(ex.steps[i].ratio.ToString(), inhaleCounts_));
            }
            if (ex.steps[i] is InhaleRetainActivity) {
                inhaleRetainIdx_ = System.Math.Max(0, indexForStringInList(ex.steps[i].ratio.ToString(), inhaleRetainCounts_));
            }
            if (ex.steps[i] is ExhaleActivity) {
                exhaleIdx_ = System.Math.Max(0, indexForStringInList(ex.steps[i].ratio.ToString(), exhaleCounts_));
            }
            if (ex.steps[i] is ExhaleRetainActivity) {
                exhaleRetainIdx_ = System.Math.Max(0, indexForStringInList(ex.steps[i].ratio.ToString(), exhaleRetainCounts_));
            }

            // Assume there's no pause duration at this point
            ex.steps[i].duration = ex.steps[i].ratio * 1.25f;
        }

        updateUI();
    }

    /// <summary>
    /// Exact string match, first hit wins, -1 when absent. ratio.ToString() must equal the label
    /// text, e.g. "4".
    /// </summary>
    int indexForStringInList(string str, List<string> lst) {
        int ret = -1;
        for (int i=0; ret == -1 && i < lst.Count; i++) {
            if (lst[i] == str) {
                ret = i;
            }
        }
        Debug.Log("indexForStringInList:" + str + " - " + ret);
        return ret;
    }

    /// <summary>
    /// The pie draws from activeExercise_, so it must be redrawn after each edit.
    /// </summary>
    void updatePatternPie() {
        pieRenderer_.exercise = activeExercise_;
        pieRenderer_.render();
    }

    /// <summary>
    /// Sets the first step of the named type ("inhale", "inhaleretain", "exhale" or "exhaleretain")
    /// to ratio. Any other name, or a missing step, returns false, and the retain handlers then add
    /// the step.
    /// </summary>
    bool updateStep(string type, int ratio) { // returns false if step is not found
        int idx = -1;

        for (int i=0; idx == -1 && i < activeExercise_.steps.Count; i++) {
            if (type == "inhale" && activeExercise_.steps[i] is InhaleActivity) {
                // The chained assignment leaves idx holding the ratio; picker ratios are at least
                // 2, so the result stops the loop and counts as found.
                idx = activeExercise_.steps[i].ratio = ratio;
            }
            else if (type == "inhaleretain" && activeExercise_.steps[i] is InhaleRetainActivity) {
                idx = activeExercise_.steps[i].ratio = ratio;
            }
            else if (type == "exhale" && activeExercise_.steps[i] is ExhaleActivity) {
                idx = activeExercise_.steps[i].ratio = ratio;
            }
            else if (type == "exhaleretain" && activeExercise_.steps[i] is ExhaleRetainActivity) {
                idx = activeExercise_.steps[i].ratio = ratio;
            }

            if (idx != -1) {
                // The duration follows the new ratio, e.g. ratio 6 gives 7.5 s.
                activeExercise_.steps[i].duration = activeExercise_.steps[i].ratio * 1.25f;
            }
        }

        return idx != -1;
    }

    /// <summary>
    /// Removes only the first step of that type, since a set idx ends the loop; returns false when
    /// there is none.
    /// </summary>
    bool removeStep(string type) {
        int idx = -1;

        for (int i=0; idx == -1 && i < activeExercise_.steps.Count; i++) {
            if (type == "inhale" && activeExercise_.steps[i] is InhaleActivity) {
                idx = i;
            }
            else if (type == "inhaleretain" && activeExercise_.steps[i] is InhaleRetainActivity) {
                idx = i;
            }
            else if (type == "exhale" && activeExercise_.steps[i] is ExhaleActivity) {
                idx = i;
            }
            else if (type == "exhaleretain" && activeExercise_.steps[i] is ExhaleRetainActivity) {
                idx = i;
            }

            if (idx != -1) {
                activeExercise_.steps.RemoveAt(idx);
            }
        }

        return idx != -1;
    }

    /// <summary>
    /// Position of the first step of the given type, or -1 when there is none.
    /// </summary>
    int stepIndexForType(string type) {
        int ret = -1;

        for (int i=0; ret == -1 && i < activeExercise_.steps.Count; i++) {
            if (type == "inhale" && activeExercise_.steps[i] is InhaleActivity) {
                ret = i;
            }
            else if (type == "inhaleretain" && activeExercise_.steps[i] is InhaleRetainActivity) {
                ret = i;
            }
            else if (type == "exhale" && activeExercise_.steps[i] is ExhaleActivity) {
                ret = i;
            }
            else if (type == "exhaleretain" && activeExercise_.steps[i] is ExhaleRetainActivity) {
                ret = i;
            }
        }
        return ret;
    }

    /// <summary>
    /// Inserts a retain step right after its inhale or exhale, with duration ratio × 1.25 s.
    /// Nothing is inserted when that breath step is missing or the type is something else, yet true
    /// is returned in every case.
    /// </summary>
    bool addStep(string type, int ratio) {
        int idx;

        if (type == "inhaleretain") {
            if ((idx = stepIndexForType("inhale")) != -1) {
                activeExercise_.steps.Insert(idx + 1, new InhaleRetainActivity("inhaleretain", ratio * 1.25f, ratio));
            }
        }
        else if (type == "exhaleretain") {
            if ((idx = stepIndexForType("exhale")) != -1) {
                activeExercise_.steps.Insert(idx + 1, new ExhaleRetainActivity("exhaleretain", ratio * 1.25f, ratio));
            }
        }

        return true;
    }

    void updateUI() {
        // Shows the session and exercise, e.g. "Morning - Exercise 2".
        sessionLabel.Text = sessionName_ + " - Exercise " + exerciseNum_;

        durationLabel.Text = durations_[durationIdx_] + " minutes";

        pauseDurationLabel.Text = pauseDurations_[pauseIdx_] + " seconds";
        inhaleCountLabel.Text = inhaleCounts_[inhaleIdx_];
        inhaleRetainCountLabel.Text = inhaleRetainCounts_[inhaleRetainIdx_];
        exhaleCountLabel.Text = exhaleCounts_[exhaleIdx_];
        exhaleRetainCountLabel.Text = exhaleRetainCounts_[exhaleRetainIdx_];

        updatePatternPie();
    }


    public void didSelectInhaleLeft() {
        // Left from the first option wraps to the last, so inhale index 0 becomes 10 ("12").
        inhaleIdx_ = inhaleIdx_ - 1 < 0 ? inhaleCounts_.Count - 1 : inhaleIdx_ - 1;
        updateStep("inhale", int.Parse(inhaleCounts_[inhaleIdx_]));
        updateUI();
    }

    public void didSelectInhaleRight() {
        inhaleIdx_ = inhaleIdx_ + 1 > inhaleCounts_.Count - 1 ? 0 : inhaleIdx_ + 1;
        updateStep("inhale", int.Parse(inhaleCounts_[inhaleIdx_]));
        updateUI();
    }

    public void didSelectInhaleRetainLeft() {
        inhaleRetainIdx_ = inhaleRetainIdx_ - 1 < 0 ? inhaleRetainCounts_.Count - 1 : inhaleRetainIdx_ - 1;

        // "-" removes the retain; any other value updates the existing step or, if there is none,
        // inserts one. Going right from "-" to "2" with no retain step, updateStep returns false
        // and addStep places a ratio-2 retain after the inhale.
        if (inhaleRetainCounts_[inhaleRetainIdx_] == "-") {
            removeStep("inhaleretain");
        } else {
            if (!updateStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]))) {
                addStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]));
            }   
        }
        updateUI();
    }

    public void didSelectInhaleRetainRight() {
        inhaleRetainIdx_ = inhaleRetainIdx_ + 1 > inhaleRetainCounts_.Count - 1 ? 0 : inhaleRetainIdx_ + 1;

        if (inhaleRetainCounts_[inhaleRetainIdx_] == "-") {
            removeStep("inhaleretain");
        } else {
            if (!updateStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]))) {
                addStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]));
            }
        }
        updateUI();
    }

    public void didSelectExhaleLeft() {
        exhaleIdx_ = exhaleIdx_ - 1 < 0 ? exhaleCounts_.Count - 1 : exhaleIdx_ - 1;
        updateStep("exhale", int.Parse(exhaleCounts_[exhaleIdx_]));
        updateUI();
    }

    public void didSelectExhaleRight() {
        exhaleIdx_ = exhaleIdx_ + 1 > exhaleCounts_.Count - 1 ? 0 : exhaleIdx_ + 1;
        updateStep("exhale", int.Parse(exhaleCounts_[exhaleIdx_]));
        updateUI();
    }

    public void didSelectExhaleRetainLeft() {
        exhaleRetainIdx_ = exhaleRetainIdx_ - 1 < 0 ? exhaleRetainCounts_.Count - 1 : exhaleRetainIdx_ - 1;
        
        if (exhaleRetainCounts_[exhaleRetainIdx_] == "-") {
            removeStep("exhaleretain");
        } else {
            if (!updateStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]))) {
                addStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]));
            }
        }
        updateUI();
    }

    public void didSelectExhaleRetainRight() {
        exhaleRetainIdx_ = exhaleRetainIdx_ + 1 > exhaleRetainCounts_.Count - 1 ? 0 : exhaleRetainIdx_ + 1;
        
        if (exhaleRetainCounts_[exhaleRetainIdx_] == "-") {
            removeStep("exhaleretain");
        } else {
            if (!updateStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]))) {
                addStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]));
            }
        }
        updateUI();
    }

    /// <summary>
    /// The duration and pause pickers change only their labels; the exercise itself is left as it
    /// is.
    /// </summary>
    public void didSelectDurationLeft() {
        durationIdx_ = durationIdx_ - 1 < 0 ? durations_.Count - 1 : durationIdx_ - 1;
        updateUI();
    }

    public void didSelectDurationRight() {
        durationIdx_ = durationIdx_ + 1 > durations_.Count - 1 ? 0 : durationIdx_ + 1;
        updateUI();
    }

    public void didSelectPauseLeft() {
        pauseIdx_ = pauseIdx_ - 1 < 0 ? pauseDurations_.Count - 1 : pauseIdx_ - 1;
        updateUI();
    }

    public void didSelectPauseRight() {
        pauseIdx_ = pauseIdx_ + 1 > pauseDurations_.Count - 1 ? 0 : pauseIdx_ + 1;
        updateUI();
    }
}
