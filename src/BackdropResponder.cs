/*
 * Sets this object's GUITexture to the backdrop of each newly applied skin.
 */
using UnityEngine;

public class BackdropResponder : MonoBehaviour
{
    void skinDidChange(AppSkin skin)
    {
        ((GUITexture)gameObject.GetComponent(typeof(GUITexture))).texture = skin.backdrop;
    }
}
