/*
 * Runs a coroutine that downloads a feed with WWW, parses it with XmlDocument, and then calls
 * exactly one callback. Error receives the download error, an XML parse message or a
 * missing-channel message; success receives one title and link dictionary per item, in feed order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Fetches an RSS 2.0 feed and hands its items (title and link) to a callback.
/// </summary>
public class InteractiveRSSUtility : MonoBehaviour {

	public delegate void RSSSuccessDelegate(List<Dictionary<string,string>> feeds);
	public delegate void RSSErrorDelegate(string error);

	/// <summary>
	/// At most limit items are passed on; 0 means all of them.
	/// </summary>
	public void getRSSUpdates(string url, int limit, RSSSuccessDelegate success, RSSErrorDelegate error) {
		// The coroutine runs on this component, so it follows the component's object lifetime.
		StartCoroutine(fetch(url, limit, success, error));
	}

	private IEnumerator fetch(string url, int limit, RSSSuccessDelegate success, RSSErrorDelegate error) {
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null) {
			error(www.error);
			yield break;
		}

		List<Dictionary<string,string>> items = new List<Dictionary<string,string>>();
		string reason = null;
		try {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(www.text);
			XmlNode channel = doc.SelectSingleNode("/rss/channel");
			if (channel == null) {
				reason = "not an RSS feed: no rss/channel element";
			}
			else {
				foreach (XmlNode node in channel.SelectNodes("item")) {
					// A limit of 3 on a feed of 10 items yields the first 3, and a limit of zero
					// or below yields all of them.
					if (limit > 0 && items.Count >= limit) {
						break;
					}
					Dictionary<string,string> item = new Dictionary<string,string>();
					XmlNode title = node.SelectSingleNode("title");
					XmlNode link = node.SelectSingleNode("link");
					// Missing elements become empty strings, so both keys are always present.
					item["title"] = title != null ? title.InnerText.Trim() : "";
					item["link"] = link != null ? link.InnerText.Trim() : "";
					items.Add(item);
				}
			}
		}
		catch (XmlException e) {
			reason = "not an RSS feed: " + e.Message;
		}

		if (reason != null) {
			error(reason);
		}
		else {
			success(items);
		}
	}
}
