/*
 * Declares an empty MonoBehaviour with no fields or callbacks of its own.
 */
using UnityEngine;

public class AiControl : MonoBehaviour {

}
