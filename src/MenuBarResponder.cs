using System.Collections;

using UnityEngine;

/// <summary>
/// Opens and closes a menu panel each time the title is selected, broadcasting notifications to the
/// ApplicationController's notificationTarget. Opening sends menuPreparingToAppear at once and
/// menuWillAppear half a second later. Closing sends menuPreparingToDisappear at once, then
/// menuWillDisappear and menuDidDisappear together after the delay. A scene object named
/// "Application" and the children "menuPanel" and "deflector" must exist.
/// </summary>
public class MenuBarResponder : MonoBehaviour 
{
    public Camera   menuCamera;
   
    private bool menuVisible_;
    
    void Start()
    {
        menuVisible_ = false;
    }
    
    IEnumerator notifyMenuEvent(bool open)
    {
        // The half-second delay lets the panel transition begin before the later notifications go
        // out.
        yield return new WaitForSeconds(0.5f);
        
        if (open)
        {
            ((ApplicationController)GameObject.Find("Application").GetComponent(typeof(ApplicationController))).notificationTarget.
                BroadcastMessage("menuWillAppear", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            ((ApplicationController)GameObject.Find("Application").GetComponent(typeof(ApplicationController))).notificationTarget.
                BroadcastMessage("menuWillDisappear", SendMessageOptions.DontRequireReceiver);
            
            ((ApplicationController)GameObject.Find("Application").GetComponent(typeof(ApplicationController))).notificationTarget.
                BroadcastMessage("menuDidDisappear", SendMessageOptions.DontRequireReceiver);
        }
    }

    void didSelectMenuTitle()
    {
        if (!menuVisible_)
        {
            ((ApplicationController)GameObject.Find("Application").GetComponent(typeof(ApplicationController))).notificationTarget.
                BroadcastMessage("menuPreparingToAppear", SendMessageOptions.DontRequireReceiver);
        
            StartCoroutine(notifyMenuEvent(true));
            
            // The flag flips right away, so a second selection during the delay starts closing the
            // menu.
            menuVisible_ = true;

            ((UIPanel)(transform.FindChild("menuPanel").GetComponent(typeof(UIPanel)))).StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        
            // The deflector child stays active only while the menu is open.
            transform.FindChild("deflector").gameObject.SetActiveRecursively(true);
        }
        else if (menuVisible_)
        {
            menuVisible_ = false;
            
            ((ApplicationController)GameObject.Find("Application").GetComponent(typeof(ApplicationController))).notificationTarget.
                BroadcastMessage("menuPreparingToDisappear", SendMessageOptions.DontRequireReceiver);
            
            ((UIPanel)(transform.FindChild("menuPanel").GetComponent(typeof(UIPanel)))).StartTransition(UIPanelManager.SHOW_MODE.DismissBack);

            transform.FindChild("deflector").gameObject.SetActiveRecursively(false);
           
            StartCoroutine(notifyMenuEvent(false));
        }
    }
}
