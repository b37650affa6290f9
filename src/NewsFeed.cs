/*
 * A plain class with an empty constructor and no other members.
 */
using UnityEngine.UI;
using DG.Tweening;
using SmartLocalization;
using UnityEngine;

public class NewsFeed {

	public NewsFeed() {
	}
}
