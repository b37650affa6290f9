/*
 * Holds star images assigned through its public array; it adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradeUnlockUI : MonoBehaviour
{
    public Image[] Stars;
}
