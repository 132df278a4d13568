/*
 * Sends a page-view path to the analytics logger and echoes it to the console, for app start and
 * for workout begin, manual stop and end. Every path is /pranayama/, the controller's guid,
 * /application/ and its version, followed by the event name and any details. Start must run first,
 * because it fetches the controller and sound packs that every other method reads.
 */
using UnityEngine;

public class AnalyticsResponder : MonoBehaviour {

    SoundPack[] soundPacks_;
    ApplicationController controller_;

    /// <summary>
    /// Returns the index of the first pack whose packName equals nm, or -1 when none does or the
    /// array is empty; the loop stops at the first match.
    /// </summary>
    int soundPackIndexFromName(string nm) {
        int ret = -1;
        for (int i=0; ret == -1 && i < soundPacks_.Length; i++) {
            if (soundPacks_[i].packName == nm) {
                ret = i;
            }
        }
        return ret;
    }

    public void Start() {
        controller_ = (ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController");
        
        soundPacks_ = controller_.soundPacks;
    }

    public void appIsReady() {
        string path = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/application-start";
        Debug.Log(path);
        Google.analytics.logPageView(path);
    }

    public void workoutDidBegin(Workout workout) {
        // The music style is reported as its matching pack name; a style with no pack counts as
        // the first pack, the one the app plays for it.
        int index = soundPackIndexFromName(UserOptionsManager.sharedManager.musicStyle);
        string music = soundPacks_[System.Math.Max(0, index)].packName;
        // The session's scratchName and the pack name are added as two more segments after the
        // event name.
        string path = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/workout-did-begin/" + workout.session.scratchName + "/" + music;
        Debug.Log(path);
        Google.analytics.logPageView(path);
    }

    void workoutDidStop(Workout workout) {
        string path = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/workout-did-stop-manually";
        Debug.Log(path);
        Google.analytics.logPageView(path);
    }

    public void workoutDidEnd(Workout workout) {
        string path = "/pranayama/" + controller_.guid + "/application/" + controller_.version + "/workout-did-end/" + workout.session.scratchName;
        Debug.Log(path);
        Google.analytics.logPageView(path);
    }
}
