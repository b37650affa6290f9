using UnityEngine;

/// <summary>
/// Spins about the z axis at 100 degrees per second, independent of frame rate.
/// </summary>
public class Rotator : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * 100.0f);
    }
}
