using UnityEngine;

/// <summary>
/// The player's car. It measures its own speed from how far it moved during the last frame.
/// </summary>
public class PlayerControl : MonoBehaviour
{
    public static PlayerControl instance;

    private Vector3 lastPosition;
    private float speed;

    void Awake()
    {
        instance = this;
        lastPosition = transform.position;
    }

    void Update()
    {
        if (Time.deltaTime > 0)
        {
            speed = (transform.position - lastPosition).magnitude / Time.deltaTime;
        }
        lastPosition = transform.position;
    }

    /// <summary>
    /// One world unit is a metre, so 10 units a second read as 36 km/h.
    /// </summary>
    public int GetCarKMHSpeed()
    {
        return Mathf.FloorToInt(speed * 3.6f);
    }
}
