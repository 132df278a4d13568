/*
 * Holds one named skin's backdrop, begin-button texture, phase text font and color, and one dial
 * color for each breathing phase.
 */
using UnityEngine;

public class AppSkin : MonoBehaviour {


	public string skinName;
	public Texture2D backdrop;
    public Texture2D beginButton;
    public Font phaseTextFont;
    public Color phaseTextColor;
    public Color dialInhaleColor;
    public Color dialInhaleRetainColor;
    public Color dialExhaleColor;
    public Color dialExhaleRetainColor;
}
