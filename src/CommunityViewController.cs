/*
 * Sets the community label to a fixed literal, not a LanguagePack string, on start.
 */
using UnityEngine;

public class CommunityViewController : MonoBehaviour {
	
	public SpriteText communityLabel;

	public void Start () {
		this.communityLabel.Text = "community";
	}
}
