/*
 * On start, computes the screen's aspect ratio and rounds it to one decimal. For two of the ratios
 * it then adjusts the viewport rect, position or orthographic size, depending on whether this
 * object is named "Scroll Camera" or "GUI Camera". Once per run, on the single device name it
 * checks for, it also narrows the screen resolution.
 */
using UnityEngine;

public class ScreenResolutionControl : MonoBehaviour
{
    /// <summary>
    /// Being static, this flag is shared by every instance and survives scene loads, so the
    /// resolution change happens at most once.
    /// </summary>
    private static bool ResolutionChanged = false;

    private const string RES_43 = "1.3"; //"1.33333348 "
    private const string RES_32 = "1.5"; //"1.49999988 " 
    private const string RES_1610 = "1.6"; //"1.60000002 "
    private const string RES_169 = "1.8"; //"1.77777779 "

    private const string LUMIA_635 = "RM-974_1040";

    private float DeviceResolution;
    private string ResolutionString;

    private Vector3 NewPosition;

    void Start()
    {
        DeviceResolution = (float)Screen.width / (float)Screen.height;
        // The invariant culture forces "." as the separator; under a culture that uses a comma,
        // "1,3" would match none of the constants. For example, 1024/768 = 1.333 gives "1.3" and
        // 16:9 gives "1.8".
        ResolutionString = DeviceResolution.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);

        if (ResolutionString.Equals(RES_43))
        {
            if (this.gameObject.name == "Scroll Camera")
            {
                GetComponent<Camera>().rect = new Rect(0.01f, 0.3f, 2f, 0.52f);
                GetComponent<Camera>().orthographicSize = 3;
            }
            else if (this.gameObject.name == "GUI Camera")
            {
                NewPosition = this.gameObject.transform.position;
                NewPosition.y = -15.4f;
                GetComponent<Camera>().gameObject.transform.position = NewPosition;
                GetComponent<Camera>().orthographicSize = 6;
            }


        }
        else if (ResolutionString.Equals(RES_32))
        {
            if (this.gameObject.name == "Scroll Camera")
            {
                GetComponent<Camera>().rect = new Rect(0.145f, 0.22f, .72f, 0.59f);   
            }
            else if (this.gameObject.name == "GUI Camera")
            {
                NewPosition = this.gameObject.transform.position;
                NewPosition.y = -14.8f;
                GetComponent<Camera>().gameObject.transform.position = NewPosition;
                GetComponent<Camera>().orthographicSize = 5.3f;
            }
        }

        if (!ResolutionChanged)
        {
            if (SystemInfo.deviceName == LUMIA_635)
            {
                // The width is scaled and truncated to an integer while the height is kept, in
                // full screen. For example, a width of 800 becomes 749.
                Screen.SetResolution((int)(Screen.width * 0.9367682f), Screen.height, true);
            }

            ResolutionChanged = true;
        }

    }
}
