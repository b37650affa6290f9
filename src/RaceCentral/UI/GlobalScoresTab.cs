/*
 * Adds no behaviour to BaseMenu and only supplies a distinct component type.
 */
using UnityEngine;
using RaceCentral.Azure.Models;

namespace RaceCentral.UI
{
    public class GlobalScoresTab : BaseMenu {
    }
}
