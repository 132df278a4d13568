/*
 * Groups the audio clips for one named pack. Inhale, inhale retain, exhale and exhale retain each
 * get a loop, short and long fade-in and fade-out clips, and a 1pt25 clip. The background gets the
 * loop and the four fades but no 1pt25 clip. The class holds data only, set through its public
 * fields.
 */
using UnityEngine;

public class SoundPack : MonoBehaviour
{
    
	public string packName;
	public AudioClip inhaleLoop;
	public AudioClip inhaleShortFadeIn;
	public AudioClip inhaleShortFadeOut;
	public AudioClip inhaleLongFadeIn;
	public AudioClip inhaleLongFadeOut;

	public AudioClip inhale1pt25;

	public AudioClip inhaleRetainLoop;
	public AudioClip inhaleRetainShortFadeIn;
	public AudioClip inhaleRetainShortFadeOut;
	public AudioClip inhaleRetainLongFadeIn;
	public AudioClip inhaleRetainLongFadeOut;
    public AudioClip inhaleRetain1pt25;
	
	public AudioClip exhaleLoop;
	public AudioClip exhaleShortFadeIn;
	public AudioClip exhaleShortFadeOut;
	public AudioClip exhaleLongFadeIn;
	public AudioClip exhaleLongFadeOut;

    public AudioClip exhale1pt25;
	
	public AudioClip exhaleRetainLoop;
	public AudioClip exhaleRetainShortFadeIn;
	public AudioClip exhaleRetainShortFadeOut;
	public AudioClip exhaleRetainLongFadeIn;
	public AudioClip exhaleRetainLongFadeOut;
    public AudioClip exhaleRetain1pt25;
	
	public AudioClip backgroundLoop;
	public AudioClip backgroundShortFadeIn;
	public AudioClip backgroundShortFadeOut;
	public AudioClip backgroundLongFadeIn;
	public AudioClip backgroundLongFadeOut;
}
