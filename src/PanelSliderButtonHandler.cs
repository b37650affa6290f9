/*
 * A Unity component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelSliderButtonHandler : MonoBehaviour {

}
