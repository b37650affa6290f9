/*
 * Tests three per-frame behaviours by running the simulated player loop with chosen frame times.
 * Rotator spins at a fixed angular speed, SmoothCameraControl eases toward its target on fixed
 * steps, and ScreenResolutionControl sets the camera rects and orthographic sizes for the screen's
 * aspect. Each test resets the loop first, so no earlier objects or time carry over.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class MotionTests
{
    [Fact]
    public void Rotator_Turns100DegreesASecondAboutZ()
    {
        PlayerLoop.Reset();
        var rotator = new GameObject("Wheel").AddComponent<Rotator>();

        // 20 frames of 0.025 s make 0.5 s, which at 100 degrees a second is 50 degrees.
        PlayerLoop.RunFrames(20, 0.025f);

        Quaternion q = rotator.transform.rotation;
        // 50 degrees about z: a unit quaternion with these z and w has x = y = 0.
        Assert.Equal(Mathf.Sin(25f * Mathf.Deg2Rad), q.z, 4);
        Assert.Equal(Mathf.Cos(25f * Mathf.Deg2Rad), q.w, 4);
    }

    /// <summary>
    /// With the target at (10, 5) and the camera at (0, 0), an offset of (1, 0.5) puts the goal at
    /// (11, 5.5). That gives the x/y gaps of 11 and 5.5 used below.
    /// </summary>
    static SmoothCameraControl Camera(Vector3 offset, out GameObject target)
    {
        target = new GameObject("Kart");
        target.transform.position = new Vector3(10f, 5f, 0f);
        var cam = new GameObject("Main Camera").AddComponent<SmoothCameraControl>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.target = target;
        cam.offset = offset;
        return cam;
    }

    [Fact]
    public void SmoothCamera_StepsOnTheFixedClockAndSettlesAtItsOffsetFromTheTargetKeepingItsDepth()
    {
        PlayerLoop.Reset();
        var cam = Camera(new Vector3(1f, 0.5f, -10f), out var target);

        // A 0.1 s frame is five fixed steps, each closing 9.5 % of the x/y gap to target + offset.
        PlayerLoop.RunFrame(0.1f);
        // After five steps 0.905^5 ≈ 0.607 of the gap is left. That puts the camera at about 11 ×
        // 0.393 ≈ 4.32 on x and 5.5 × 0.393 ≈ 2.16 on y.
        float left = (float)System.Math.Pow(0.905, 5);
        Assert.Equal(11f * (1 - left), cam.transform.position.x, 3);
        Assert.Equal(5.5f * (1 - left), cam.transform.position.y, 3);
        Assert.Equal(-10f, cam.transform.position.z, 3);

        // 300 frames of 1/60 s make 5 s, or 250 fixed steps at five steps per 0.1 s. That leaves
        // 0.905^250 of the gap, far below 1e-3.
        PlayerLoop.RunFrames(300, 1f / 60f);
        Assert.True((cam.transform.position - new Vector3(11f, 5.5f, -10f)).magnitude < 1e-3f);
    }

    [Fact]
    public void SmoothCamera_StopsWhenTheTargetIsDestroyed()
    {
        PlayerLoop.Reset();
        var cam = Camera(Vector3.zero, out var target);
        Object.Destroy(target); // gone when this frame ends
        PlayerLoop.RunFrame(0.02f);
        // The position is taken after the target is gone, and two more frames must leave it
        // unchanged.
        Vector3 stopped = cam.transform.position;
        PlayerLoop.RunFrames(2, 0.02f);

        Assert.Equal(stopped, cam.transform.position);
    }

    /// <summary>
    /// Every camera starts with size 5 and a full rect. The ScreenResolutionControl on it adjusts
    /// it in the first frame.
    /// </summary>
    static Camera ResolutionCamera(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var cam = go.AddComponent<Camera>();
        cam.orthographicSize = 5f;
        cam.rect = new Rect(0f, 0f, 1f, 1f);
        go.AddComponent<ScreenResolutionControl>();
        return cam;
    }

    /// <summary>
    /// 1024×768 is 4:3, 960×640 is 3:2 and 1920×1080 is 16:9. In the 16:9 row every value equals
    /// its start, so that screen leaves the cameras as built.
    /// </summary>
    [Theory]
    [InlineData(1024, 768, 0.01f, 0.3f, 2f, 0.52f, 3f, -15.4f, 6f)]
    [InlineData(960, 640, 0.145f, 0.22f, 0.72f, 0.59f, 5f, -14.8f, 5.3f)]
    [InlineData(1920, 1080, 0f, 0f, 1f, 1f, 5f, 2f, 5f)]
    public void ScreenResolution_SetsTheCamerasForTheAspect(int w, int h, float rx, float ry, float rw, float rh,
        float scrollSize, float guiY, float guiSize)
    {
        PlayerLoop.Reset();
        CultureInfo old = CultureInfo.CurrentCulture;
        // The adjusting frame runs under a culture that writes decimals with a comma. The finally
        // block restores the previous culture even if the frame throws.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Screen.width = w;
        Screen.height = h;
        var scroll = ResolutionCamera("Scroll Camera", new Vector3(1f, 2f, -10f));
        var gui = ResolutionCamera("GUI Camera", new Vector3(1f, 2f, -10f));

        try { PlayerLoop.RunFrame(0.02f); }
        finally { CultureInfo.CurrentCulture = old; }

        Assert.Equal(new Rect(rx, ry, rw, rh), scroll.rect);
        Assert.Equal(scrollSize, scroll.orthographicSize, 3);
        Assert.Equal(new Vector3(1f, guiY, -10f), gui.transform.position);
        Assert.Equal(guiSize, gui.orthographicSize, 3);
        // Only the scroll camera's rect and size and the GUI camera's y and size are expected to
        // change. The GUI camera keeps its full rect and its x and z.
        Assert.Equal(new Rect(0f, 0f, 1f, 1f), gui.rect);
    }
}
