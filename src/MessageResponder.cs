/*
 * When login info is saved, a tap builds an ad-targeting address from it and opens it in the
 * browser. With nothing saved, the tap does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageResponder : MonoBehaviour {

    void OnMouseDown() {
        if (PlayerPrefs.GetString("login_info", string.Empty) != string.Empty) {
            Dictionary<string, object> loginInfo = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(PlayerPrefs.GetString("login_info", string.Empty));

            string type = "sub"; // Represents 'subscription' in the API

            // The type parameter becomes org plus the escaped organization name when the login
            // holds a non-empty name; otherwise it stays sub.
            if (loginInfo.ContainsKey("organization")) {
                Dictionary<string, object> orgObj = (Dictionary<string, object>)loginInfo["organization"];
                if (orgObj.ContainsKey("name") && (orgObj["name"] as string) != string.Empty) {
                    type = "org&org=" + System.Uri.EscapeDataString(System.Convert.ToString(orgObj["name"]));
                }
            }

            string urlStr = "http://ads.example/mobile/ads/target.php?app=universal-breathing&device=pc&type=" + type;
            Application.OpenURL(urlStr);
        }
    }
}
