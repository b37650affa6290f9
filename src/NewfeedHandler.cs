/*
 * Holds a feed prefab and can destroy every child object under its transform.
 */
using UnityEngine;
using DG.Tweening;

public class NewfeedHandler : MonoBehaviour {
	
	public GameObject NewFeedPrefab;
	
	private const string HEADERTEXT = "TextHeader";
	private const string TEXTBODY = "TextBody";	

	void OnEnable() {

	}

	private void ClearNewsfeedObjects() {
		// Destroy is deferred to frame end, so childCount stays fixed during this loop.
		for (int i = 0; i < transform.childCount; i++) {
			Destroy (transform.GetChild(i).gameObject);
		}
	}
}
