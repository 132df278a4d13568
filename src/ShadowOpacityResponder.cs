/*
 * Copies an opacity value into the alpha of this object's material color, keeping the RGB as it
 * is.
 */
using UnityEngine;

public class ShadowOpacityResponder : MonoBehaviour {

    public UISlider opacitySlider;

    private void anatomicalOpacityDidChange(float opacity) {
        Color shadowColor = gameObject.renderer.material.color;
        shadowColor.a = opacity;
        gameObject.renderer.material.color = shadowColor;
    }
}
