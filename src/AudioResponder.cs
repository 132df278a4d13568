/*
 * Turns workout notifications into sound. Each breathing step's start builds a list of sample
 * hashtables (clip, outpoint, vol, fadestyle, optional tag), and a playSamples coroutine walks
 * that list. For each sample it adds a new AudioSource, which playClip configures, plays and later
 * destroys. The flag audioEnabled_ gates both coroutines, so pausing, stopping or ending a workout
 * silences them, while stopped_ keeps the chimes quiet after a stop. Volume changes are stored
 * with dirty flags that a running playSamples applies to its current source. The background loop
 * is one sample tagged "background-music" in backgroundAudio_, which playSamples repeats until
 * audio is disabled or the list is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AudioResponder : MonoBehaviour
{
    /// <summary>
    /// Replaced by musicStyleDidChange; clipForStepType and the background methods read it without
    /// a null check.
    /// </summary>
    public SoundPack                                soundPack;
    // eference to audio clips
    public AudioClip                                endOfExerciseClip;
    
    public AudioClip                                endOfWorkoutClip;

    // audio enabled globally
    private bool audioEnabled_;
    
    // audio levels for background/backing music and foreground music/effects
    private float backgroundAudioLevel_;
    
    /// <summary>
    /// Applies to every source not tagged background-music, both when playClip starts it and when
    /// playSamples pushes a change.
    /// </summary>
    private float foregroundAudioLevel_;
    
    // keep reference to one workout object
    private Workout activeWorkout_;

    /// <summary>
    /// Set only by workoutDidStop and cleared by workoutDidBegin, so a stopped workout gets neither
    /// the exercise chime nor the end chime.
    /// </summary>
    private bool stopped_ = false;
    
    /// <summary>
    /// Starts true so the first background sample pushes the current level; each change sets it
    /// again, and the first background sample that applies it clears it.
    /// </summary>
    private bool backgroundVolDirty_ = true;
    
    private bool foregroundVolDirty_ = true;
    
    /// <summary>
    /// The list the background playSamples coroutine iterates; clearing it makes that coroutine
    /// stop its source and leave its loops, because Count is then zero.
    /// </summary>
    private ArrayList backgroundAudio_;
    
    // Update()
    void Update() {
        // GetKeyDown fires once per press, so one Escape quits the application whatever the
        // workout state.
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            Application.Quit();
        }
    }

    private void workoutDidChange(Workout workout)
    {
        // Only queueBackgroundAudio reads this, and it will not start the loop until a workout has
        // been stored here.
        activeWorkout_ = workout;       
    }
    
    private void workoutDidBegin(Workout workout)
    {
        // Clears the stop state so both chimes can play again during this workout.
        stopped_ = false;
        audioEnabled_ = true;
        // Restores full master volume, which fadeMasterAudio drives to zero.
        AudioListener.volume = 1.0f;
        
        // clear any lingering background audio
        backgroundAudio_ = null;
        
        // start background music looping
        queueBackgroundAudio();
    }
    
    /// <summary>
    /// Pausing only blocks new samples and makes playClip stop sources still playing; resuming
    /// queues the background loop again.
    /// </summary>
    private void workoutDidPause(Workout workout)
    {
       audioEnabled_ = false;
    }
    
    private void workoutDidResume(Workout workout)
    {
        // Master volume and the enable flag are set before the loop is queued, since playSamples
        // and playClip check audioEnabled_ as they start.
        AudioListener.volume = 1.0f;
        audioEnabled_ = true;
        
        // Clearing the current list also ends a background playSamples still waiting out its
        // outpoint from before the pause, so the new loop does not run alongside it.
        killAllBackgroundAudio();
        queueBackgroundAudio();
    }
    
    private void workoutDidStop(Workout workout)
    {
        stopped_ = true;
        // With audio disabled, every playClip stops its source on the next frame, and every
        // playSamples breaks before its next sample; killAllAudio then stops the sources at once.
        audioEnabled_ = false;
        killAllAudio();
    }
    
    private void workoutExerciseDidEnd(WorkoutExercise exercise)
    {
        // An option value of 1 turns the chime on; the clip plays on a source added just for it,
        // at the user's stored foreground volume rather than foregroundAudioLevel_.
        if (!stopped_ && UserOptionsManager.sharedManager.chimeBetweenExercise == 1)
        {
            AudioSource src = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            src.volume      = UserOptionsManager.sharedManager.foregroundVolume;
            
            src.PlayOneShot(endOfExerciseClip);
        }
    }
    
    private void workoutDidEnd(Workout workout)
    {
        audioEnabled_ = false;
        // Audio is silenced first, and the end chime then plays on a fresh source; PlayOneShot
        // bypasses playClip, so audioEnabled_ being false does not cut it off.
        killAllAudio();
        
        if (!stopped_ && UserOptionsManager.sharedManager.chimeAtEndOfWorkout == 1)
        {
            AudioSource src = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            src.volume      = UserOptionsManager.sharedManager.foregroundVolume;
            
            src.PlayOneShot(endOfWorkoutClip);
        }
    }
    
    // current background volume
    private void backgroundVolumeDidChange(float vol)
    {
        // Sources started later read this in playClip; a background source already playing gets it
        // from playSamples on its next frame.
        backgroundAudioLevel_   = vol;
        backgroundVolDirty_     = true;
    }
    
    // current foreground volume
    private void foregroundVolumeDidChange(float vol)
    {
        // The same pattern as the background level, for every non-background source.
        foregroundAudioLevel_   = vol;
        foregroundVolDirty_     = true;
    }
    
    // user can change background/foreground sample set whenever
    private void musicStyleDidChange(SoundPack style)
    {
        // Background sources are found by comparing their clip to the current pack's loop, so they
        // must be stopped before soundPack is replaced.
        killAllBackgroundAudio();
        
        soundPack = style;
        
        queueBackgroundAudio();
    }
    
    private void killAllAudio()
    {
        // Clearing the list ends the background sequence; the Stop calls then end every source on
        // this object, chimes included, and each source started by playClip is destroyed by it a
        // second later.
        if (backgroundAudio_ != null)
        {
            backgroundAudio_.Clear();
        }
        
        AudioSource[] generators = gameObject.GetComponents<AudioSource>();
        foreach (AudioSource src in generators)
        {
            src.Stop();
        }
    }
    
    private void killAllBackgroundAudio()
    {
        if (backgroundAudio_ != null)
        {
            backgroundAudio_.Clear();
        }
       
        AudioSource[] generators = gameObject.GetComponents<AudioSource>();
        foreach (AudioSource src in generators)
        {
            // The tag is the object's, shared by every source, so the loop's clip tells them apart.
            if (src.clip == soundPack.backgroundLoop)
            {
                src.Stop();
            }
        }
    }
    
    private void queueBackgroundAudio()
    {
        // Does nothing until workoutDidChange has stored a workout, or if the pack has no loop
        // clip.
        if (activeWorkout_ != null && soundPack.backgroundLoop != null)
        {
            // play background audio as one very long mix loop until told to stop
            float len = soundPack.backgroundLoop.length;
            backgroundAudio_ = new ArrayList();
            // The outpoint ends half a second before the clip does, so for a 30 s clip playSamples
            // starts a new source every 29.5 s and the two play together briefly; fadestyle none
            // leaves the volume to backgroundAudioLevel_.
            backgroundAudio_.Add(iTween.Hash("clip", soundPack.backgroundLoop, "tag", "background-music", "fadestyle", "none", "outpoint", len-0.5f, "vol", 1.0f));
        
            // The coroutine holds this same list object, which is how the kill methods reach it by
            // clearing backgroundAudio_.
            StartCoroutine(playSamples(backgroundAudio_));
        }
    }
    
    IEnumerator fadeMasterAudio() 
    {
        while (AudioListener.volume > 0.0f)
        {
            // From 1.0 the volume reaches 0.0 after four steps of 0.25, about 0.2 s in all.
            AudioListener.volume -= 0.25f;

            yield return new WaitForSeconds(0.05f);
        }
        
        // Audio stays disabled and AudioListener.volume stays at zero until workoutDidBegin or
        // workoutDidResume resets them.
        audioEnabled_ = false;
        
        AudioSource[] generators = gameObject.GetComponents<AudioSource>();
        foreach (AudioSource src in generators)
        {
            src.Stop();
        }
        
        yield return 0;
    }

    void workoutExerciseDidBegin(WorkoutExercise ex)
    {

    }
    
    AudioClip clipForStepType(ActivityStep step, string type)
    {
        // Returns null for a type other than the four strings, or for a step of none of the four
        // activity kinds; the blocks are independent ifs, so a step matching two kinds would get
        // the later block's clip.
        AudioClip clip = null;

        if (step is InhaleActivity)
        {
            if (type == "fadein")
            {
                // Steps longer than 5 s use the long fades: a 6 s inhale gets inhaleLongFadeIn,
                // while a 5 s inhale gets the short one.
                clip = (step.duration > 5.0f) ? soundPack.inhaleLongFadeIn : soundPack.inhaleShortFadeIn;
            }
            else if (type == "fadeout")
            {
                clip = (step.duration > 5.0f) ? soundPack.inhaleLongFadeOut : soundPack.inhaleShortFadeOut;
            }
            else if (type == "loop")
            {
                clip = soundPack.inhaleLoop;
            }
            else if (type == "1pt25")
            {
                clip = soundPack.inhale1pt25;
            }
        }

        if (step is InhaleRetainActivity)
        {
            if (type == "fadein")
            {
                clip = (step.duration > 5.0f) ? soundPack.inhaleRetainLongFadeIn : soundPack.inhaleRetainShortFadeIn;
            }
            else if (type == "fadeout")
            {
                clip = (step.duration > 5.0f) ? soundPack.inhaleRetainLongFadeOut : soundPack.inhaleRetainShortFadeOut;
            }
            else if (type == "loop")
            {
                clip = soundPack.inhaleRetainLoop;
            }
            else if (type == "1pt25")
            {
                clip = soundPack.inhaleRetain1pt25;
            }
        }

        if (step is ExhaleActivity)
        {
            if (type == "fadein")
            {
                clip = (step.duration > 5.0f) ? soundPack.exhaleLongFadeIn : soundPack.exhaleShortFadeIn;
            }
            else if (type == "fadeout")
            {
                clip = (step.duration > 5.0f) ? soundPack.exhaleLongFadeOut : soundPack.exhaleShortFadeOut;
            }
            else if (type == "loop")
            {
                clip = soundPack.exhaleLoop;
            }
            else if (type == "1pt25")
            {
                clip = soundPack.exhale1pt25;
            }
        }

        if (step is ExhaleRetainActivity)
        {
            if (type == "fadein")
            {
                clip = (step.duration > 5.0f) ? soundPack.exhaleRetainLongFadeIn : soundPack.exhaleRetainShortFadeIn;
            }
            else if (type == "fadeout")
            {
                clip = (step.duration > 5.0f) ? soundPack.exhaleRetainLongFadeOut : soundPack.exhaleRetainShortFadeOut;
            }
            else if (type == "loop")
            {
                clip = soundPack.exhaleRetainLoop;
            }
            else if (type == "1pt25")
            {
                clip = soundPack.exhaleRetain1pt25;
            }
        }

        return clip;
    }
      
    ArrayList samplesForHash(ActivityStep step, Hashtable hash)
    {
        // Every sample gets fadestyle none and volume 1.0, so playClip plays each one at
        // foregroundAudioLevel_ with no fade.
        ArrayList samples = new ArrayList();
        
        // seconds remaining between the beginning and end of the loop samples
        float remainder = 0.0f;
        
        // Steps of at most 1.25 s get a single 1pt25 clip with outpoint 1.0; longer steps get a
        // fade-in, whole loops and a fade-out.
        if (step.duration > 1.25)
        {
            samples.Add(iTween.Hash("clip", clipForStepType(step, "fadein"), 
                    "fadestyle", "none", "outpoint", ((step.duration <= 5.0f) ? 1.0f : 2.0f), "vol", 1.0f));
            
            // Each fade counts as 1.25 s, or 2.25 s for steps over 5 s. An 8 s step leaves 8 - 4.5
            // = 3.5 s, so 2 loops, giving outpoints of 2.0 + 1.25 + 1.25 + 2.0. A 4 s step leaves
            // 1.5 s, so 1 loop. A 2 s step leaves -0.5 s, which the cast truncates to 0 loops.
            remainder = step.duration - (((step.duration <= 5.0f) ? 1.25f : 2.25f) * 2.0f);
            int fullLoops = (int)(remainder / 1.25f);
            for (int i=0; i<fullLoops; ++i)
            {
                samples.Add(iTween.Hash("clip", clipForStepType(step, "loop"), 
                        "fadestyle", "none", "outpoint", 1.25f, "vol", 1.0f));
            }
            
            samples.Add(iTween.Hash("clip", clipForStepType(step, "fadeout"), 
                    "fadestyle", "none", "outpoint", ((step.duration <= 5.0f) ? 1.0f : 2.0f), "vol", 1.0f));
        }
        else
        {
            samples.Add(iTween.Hash("clip", clipForStepType(step, "1pt25"), 
                    "fadestyle", "none", "outpoint", ((step.duration <= 5.0f) ? 1.0f : 2.0f), "vol", 1.0f));
        }
        
        return samples;
    }
    
    void inhaleStepDidBegin(InhaleActivity ev)
    {
        ArrayList samples = samplesForHash(ev, iTween.Hash("fadestyle", "none", "outpoint", 1.0f, "vol", 1.0f));

        // Each step start launches its own playSamples, separate from any sequence still running
        // from the previous step.
        StartCoroutine(playSamples(samples));
    }

    void inhaleRetainStepDidBegin(InhaleRetainActivity ev)
    {
        ArrayList samples = samplesForHash(ev, iTween.Hash("fadestyle", "none", "outpoint", 1.0f, "vol", 1.0f));

        // Built and played as for inhale; the step's type selects the inhale-retain clips.
        StartCoroutine(playSamples(samples));
    }
    
    void exhaleStepDidBegin(ExhaleActivity ev)
    {
        ArrayList samples = samplesForHash(ev, iTween.Hash("fadestyle", "none", "outpoint", 1.0f, "vol", 1.0f));

        // Exhale steps follow the same path with the exhale clips.
        StartCoroutine(playSamples(samples));
    }

    void exhaleRetainStepDidBegin(ExhaleRetainActivity ev)
    {
        ArrayList samples = samplesForHash(ev, iTween.Hash("fadestyle", "none", "outpoint", 1.0f, "vol", 1.0f));

        // Exhale-retain steps follow the same path with their own clips.
        StartCoroutine(playSamples(samples));
    }
    
    IEnumerator playSamples(ArrayList samples)
    {
        int i=0;
        
        // The index advances only for foreground samples, so a list holding the background sample
        // replays it until audio is disabled or the list is emptied.
        while (i < samples.Count)
        {
            // Disabled audio ends the coroutine at a sample boundary; a foreground sequence is not
            // picked up again on resume.
            if (audioEnabled_)
            {
                float timer             = 0.0f;
                Hashtable sample        = (Hashtable)samples[i];
                // The outpoint, not the clip's real length, sets how long this sample holds the
                // sequence before the next one starts.
                float outPoint          = sample.ContainsKey("outpoint") ? (float)sample["outpoint"] : 0.0f; 
                AudioSource source      = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
                // The new source reaches playClip inside the hashtable, and this loop keeps its
                // own reference so it can adjust the volume.
                sample["source"]        = source;
                
                // adjust the audio level appropriately
                bool isBackground       = sample.ContainsKey("tag") && (string)sample["tag"] == "background-music" ? true : false;
                
                // start fading and playing sample
                StartCoroutine(playClip(sample));
                
                // wait until clip is complete or we are told to stop
                bool keepPlaying = true;
                while (keepPlaying && timer < outPoint)
                {
                    try
                    {
                        // An emptied list means a kill method ran. The source is stopped, and once
                        // playClip has destroyed it, Unity's null check ends the wait.
                        if (samples.Count == 0)
                        {
                            if (source != null)
                            {
                                // stop playing sample and move on to next
                                source.Stop();
                            }
                            else
                            {
                                keepPlaying = false;
                            }
                        }  
                        
                        if (keepPlaying)
                        {
                            // Each pending change is applied once, to whichever sample of that
                            // kind checks the flag first.
                            if (isBackground && backgroundVolDirty_)
                            {
                                source.volume       = backgroundAudioLevel_;
                                backgroundVolDirty_ = false;
                            }
                            else if (!isBackground && foregroundVolDirty_)
                            {
                                source.volume       = foregroundAudioLevel_;
                                foregroundVolDirty_ = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // stop and don't loop again
                        keepPlaying = false;
                    }
                    
                    // Waits one frame; the timer then advances by that frame's time.
                    yield return 1;
                    
                    timer += Time.deltaTime;
                }

                if (!isBackground)
                {
                    i++;
                }
            }
            else
            {
                break;
            }
        }
        
        yield return 0;
    }
    
    IEnumerator fadeAudioFromLevelToLevel(AudioSource source, float fromLevel, float toLevel, float duration)
    {
        float fadedTime = 0.0f;
        
        while (fadedTime < duration)
        {
            fadedTime += Time.deltaTime;
        
            // Only the direction comes from the two levels: the volume ramps linearly from 1 to 0
            // or from 0 to 1. With a 0.5 s duration it is 0.5 after 0.25 s; a duration of zero or
            // less changes nothing.
            if (toLevel < fromLevel)
            {
                source.volume = 1.0f - fadedTime / duration;
            }
            else
            {
                source.volume = fadedTime / duration;
            }

            yield return 1;
        }
    }
    
    
    IEnumerator playClip(Hashtable clip)
    {
        // The keys vol, fadestyle and source must be present, and vol and the optional number keys
        // must hold boxed floats for the casts to succeed.
        if (audioEnabled_)
        {
            // level at end of fade
            float vol           = (float)clip["vol"];
            
            // if fading, there is a starting point and ending point
            float inVol         = clip.ContainsKey("invol") ? (float)clip["invol"] : 0.0f;
            float outVol        = clip.ContainsKey("outvol") ? (float)clip["outvol"] : 0.0f;
            
            string fadeStyle    = (string)clip["fadestyle"];
            float fadeDuration  = clip.ContainsKey("fadeduration") ? (float)clip["fadeduration"] : 0.0f;
            float outPoint      = clip.ContainsKey("outpoint") ?  (float)clip["outpoint"] : 0.0f;
            float playTime      = 0.0f;
            
            // declarations
            AudioSource source = (AudioSource)clip["source"];
            source.playOnAwake = false;
            
            // give this source the highest priority
            source.priority = 0;
            
            // control left to right panning, maybe in the future
            // 0.0 is default mono, -1.0 is left, 1.0 is right
            source.pan = 0.0f;

            // add new source to queue
            source.clip = (AudioClip)clip["clip"];
            
            // assign tag to audio source to later differentiate background and foreground
            if (clip.ContainsKey("tag"))
            {
                // Setting a component's tag sets its GameObject's tag, and Unity requires that tag
                // to be defined in the project.
                source.tag = (string)clip["tag"];
            }
            else
            {
                source.tag = "foreground-music";
            }

            if (fadeStyle == "none")
            {
                source.volume = vol;
            }
            else if (fadeStyle == "out")
            {
                source.volume = vol;
            }
            else if (fadeStyle == "in" || fadeStyle == "inout")
            {
                source.volume = (fadeStyle == "in" || fadeStyle == "inout") ? inVol : vol;

            }
            // This final assignment sets the starting volume by tag: background-music sources get
            // backgroundAudioLevel_, and all others get foregroundAudioLevel_.
            source.volume = (source.tag == "background-music") ? backgroundAudioLevel_ : foregroundAudioLevel_;
            
            // get that contribution going
            source.Play();
            
            // if clip is to fade out, once outPoint is reached begin fading out
            if (fadeStyle == "out")
            {
                playTime = 0.0f;
                while (playTime < outPoint)
                {
                    playTime += Time.deltaTime;
                    
                    yield return 1;
                }
                
                // fadeDuration defaults to 0, and then the fade changes nothing.
                StartCoroutine(fadeAudioFromLevelToLevel(source, vol, outVol, fadeDuration));
            }
            // if clip is to fade in, fade to default volume
            else if (fadeStyle == "in")
            {
                StartCoroutine(fadeAudioFromLevelToLevel(source, inVol, vol, fadeDuration));
            }
            // if clip is to fade in, once outPoint is reached begin fading out
            else if (fadeStyle == "inout")
            {
                // first fade in
                StartCoroutine(fadeAudioFromLevelToLevel(source, inVol, vol, fadeDuration));
                
                // last fade out
                playTime = 0.0f;
                while (playTime < outPoint)
                {
                    playTime += Time.deltaTime;
                    
                    yield return 1;
                }
                
                // The fade-out after outPoint always lasts 0.5 s, whatever fadeDuration says.
                StartCoroutine(fadeAudioFromLevelToLevel(source, vol, outVol, 0.5f));
            }
            
            // check if this AudioSource is complete
            while (source.isPlaying)
            {
                // Disabling audio stops the source on the next frame, which ends this wait.
                if (!audioEnabled_)
                {
                    source.Stop();
                }
                
                yield return 1;
            }
            
            // audio clip has run its course, wait a second before 
            // removing AudioSource and popping
            yield return new WaitForSeconds(1.0f);
            
            // Only the AudioSource component is removed, one second after playback ends; from then
            // on, playSamples sees it as null.
            Destroy(source);
        }
    }
}
