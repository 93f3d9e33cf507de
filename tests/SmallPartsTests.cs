/*
 * Checks four small components, each on its own fresh scene. It covers the camera aspect fitter at
 * two screen sizes, the log silencer and a canvas across a load of a demo scene, outline
 * registration with every outline effect, and a page's show, hide, load event and screenshot.
 */
using UnityEngine;
using Xunit;

public class SmallPartsTests
{
    static Camera AspectCamera(int width, int height)
    {
        Scene.Fresh();
        // The resolution is set before the camera is activated, so the fitter sees it from its
        // first frame.
        Screen.SetResolution(width, height, true);
        Camera cam = Scene.Obj("Main Camera", null, "MainCamera").With<Camera>();
        cam.gameObject.AddComponent<ControllingCameraAspect>();
        Scene.Activate();
        Scene.Step();
        return cam;
    }

    [Fact]
    public void CameraIsLetterboxedOnTallScreensAndPillarboxedOnWideOnes()
    {
        // For 1600x1200 (4:3) the viewport is full width and 0.75 high, centred at y = (1 - 0.75)
        // / 2 = 0.125. For 2400x1080 the width is 0.8, centred at x 0.1. Both results match a 16:9
        // target.
        Rect letterbox = AspectCamera(1600, 1200).rect;
        Assert.Equal(1f, letterbox.width, 4);
        Assert.Equal(0.75f, letterbox.height, 4);
        Assert.Equal(0.125f, letterbox.y, 4);

        Rect pillarbox = AspectCamera(2400, 1080).rect;
        Assert.Equal(0.8f, pillarbox.width, 4);
        Assert.Equal(1f, pillarbox.height, 4);
        Assert.Equal(0.1f, pillarbox.x, 4);
        Scene.NoErrors();
    }

    [Fact]
    public void DisableLogSilencesTheLogCanvasOutlivesSceneLoadsAndDemoLoadsItsScene()
    {
        // The scene builder adds the demo object only when "Menu" is loaded; every load activates
        // whatever was built.
        Scene.Fresh(name => { if (name == "Menu") Scene.Obj("Demo").With<Demo00>(); Scene.Activate(); });
        Scene.Obj("Canvas").With<Canvas>();
        Scene.Obj("Logs").With<DisableLog>();
        Scene.Activate();
        Scene.Step();
        Debug.Log("hidden");
        Assert.DoesNotContain("hidden", EngineHost.Log);

        EngineHost.LoadScene("Menu");
        Scene.Step(2);
        // Loading "Menu" ends in a scene with another name, so the demo loads its own scene. The
        // canvas is still found after the loads and the log object is not.
        Assert.Equal("GA UUI - Demo01 (960x600px)", Scene.ActiveScene);
        Assert.False(GUIAnimSystem.Instance.m_AutoAnimation);
        Assert.NotNull(GameObject.Find("Canvas"));
        Assert.Null(GameObject.Find("Logs"));
        Scene.NoErrors();
    }

    [Fact]
    public void OutlineJoinsEveryOutlineEffectWhileEnabled()
    {
        Scene.Fresh();
        var first = Scene.Obj("Main Camera").With<cakeslice.OutlineEffect>();
        var second = Scene.Obj("Other Camera").With<cakeslice.OutlineEffect>();
        GameObject target = Scene.Obj("Fossil");
        target.AddComponent<MeshRenderer>();
        var outline = target.With<cakeslice.Outline>();
        Scene.Activate();
        // Activation adds the outline to both effects' lists, and its renderer is the object's
        // MeshRenderer.
        Assert.Contains(outline, first.outlines);
        Assert.Contains(outline, second.outlines);
        Assert.Same(target.GetComponent<MeshRenderer>(), outline.Renderer);

        // Disabling removes it from both lists, and toggling the object while disabled does not
        // add it back. Re-enabling adds it again.
        outline.enabled = false;
        Assert.Empty(first.outlines);
        Assert.Empty(second.outlines);
        target.SetActive(false);
        target.SetActive(true);
        Assert.Empty(first.outlines);
        outline.enabled = true;
        Assert.Single(second.outlines);
        Scene.NoErrors();
    }

    [Fact]
    public void PageShowsHidesReportsLoadingAndTakesItsOwnScreenshot()
    {
        Scene.Fresh();
        HojaAbs page = Scene.Ui("Page").With<HojaDatosFosil>();
        Scene.Activate();
        HojaAbs loaded = null;
        page.PageLoaded += p => loaded = p;
        // LoadPage raises PageLoaded with the page itself. Hide returns false and Show returns
        // true.
        page.LoadPage();
        Assert.Same(page, loaded);
        Assert.False(page.Hide());
        Assert.True(page.Show());

        page.TakeScreenShot();
        // The picture stays null until the next frame. It then starts with the four listed bytes,
        // and the page's object is inactive.
        Assert.Null(page.Pic);
        Scene.Step();
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, page.Pic[..4]);
        Assert.False(page.gameObject.activeSelf);
        Scene.NoErrors();
    }
}
