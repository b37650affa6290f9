/*
 * Holds integer ids for two reward effects, confetti and trophy background.
 */
using UnityEngine;

public class Effects : MonoBehaviour {

    public const int REWARD_CONFETTI = 0;
    public const int REWARD_TROPHY_BACKGROUND = 1;
    
}
