using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new scene with the main camera as the start makes it.
public class DemoTests
{
    GameObject cam;
    AudioSource music;
    Animation anim;
    posteffect ascii;
    sequence seq;

    public DemoTests()
    {
        Engine.Reset();
        cam = new GameObject("camera");
        Camera.main = cam.AddComponent<Camera>();
        music = cam.AddComponent<AudioSource>();
        music.clip = new AudioClip { length = 50 };
        anim = cam.AddComponent<Animation>();
    }

    static void Run(float seconds)
    {
        // Run steps quarter-second frames while t is below seconds: Run(1.5f) is six frames, and
        // Run(0.1f) is still one.
        for (float t = 0; t < seconds; t += 0.25f) Engine.Frame(0.25f);
    }

    static GameObject Quad()
    {
        var quad = new GameObject("quad");
        quad.SetActive(false);
        quad.AddComponent<MeshFilter>();
        quad.AddComponent<geom>();
        quad.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        return quad;
    }

    void Sequence(params object[] effects)
    {
        ascii = cam.AddComponent<posteffect>();
        seq = cam.AddComponent<sequence>();
        Engine.Set(seq, "asciifx", ascii);
        Engine.Set(seq, "effects", effects);
    }

    object Ascii(string name) => ascii.Material().values[name];
    void AssertPixelSize(float x, float y) => Assert.Equal(new Vector4(x, y, 0, 0), Ascii("_PixelSize"));

    // Escape quits at once; the music's end, the given seconds later, quits again.
    static void AssertQuitsOnEscapeThenAtTheEnd(float left)
    {
        Assert.False(Engine.quit);
        // Engine.Frame clears keys at its end, so Escape lasts this one zero-length frame; after
        // that, the remaining frames must reach the clip's end for quit to rise again.
        Engine.keys.Add(KeyCode.Escape);
        Engine.Frame(0);
        Assert.True(Engine.quit);
        Engine.quit = false;
        Run(left);
        Assert.True(Engine.quit);
    }

    static MaterialAnimation Animate(GameObject o, Material mtl, MaterialAnimation.TYPE type, params float[] timeAndValue)
    {
        var a = o.AddComponent<MaterialAnimation>();
        (a.target, a.attr, a.type, a.playOnEnable) = (mtl, type.ToString(), type, true);
        // Chunk(2) pairs the arguments as time then value, so their count must be even; vVal
        // repeats the value in all four components.
        a.keys = timeAndValue.Chunk(2).Select(k => new MaterialAnimation.VALUE { time = k[0], fVal = k[1], vVal = new Vector4(k[1]) }).ToArray();
        return a;
    }

    [Fact]
    public void AudioTimeIsTheMainCamerasSoundtrackTime()
    {
        music.Play();
        Run(1.5f);
        Assert.Equal(1.5f, AudioTime.Time());
    }

    [Fact]
    public void MaterialAnimationFollowsItsKeysFromItsFirstEnableThenHoldsTheLast()
    {
        music.Play();
        var mtl = new Material();
        var o = new GameObject("quad");
        o.SetActive(false);
        var f = Animate(o, mtl, MaterialAnimation.TYPE.Float, 0, 0, 2, 10);
        Animate(o, mtl, MaterialAnimation.TYPE.Vector, 0, 0, 2, 10);
        Run(1);
        // The object is activated one second in. One second later the test expects 5, halfway from
        // 0 to 10. After the pause, 2.5 s past the first enable, it expects the last key, 10, to
        // be held.
        o.SetActive(true);
        Run(1);
        Assert.Equal(new object[] { 5f, new Vector4(5) }, mtl.values.Values);
        f.enabled = false;
        Run(0.5f);
        f.enabled = true;
        Run(1);
        Assert.Equal(new object[] { 10f, new Vector4(10) }, mtl.values.Values);
    }

    [Fact]
    public void MaterialAnimationKeepsToTheSoundtrackClock()
    {
        var mtl = new Material();
        Animate(new GameObject("quad"), mtl, MaterialAnimation.TYPE.Float, 0, 0, 2, 10, 4, 0);
        // Time.time reaches 1.1 while the stopped music stays at 0. Next, the music at 1.9 gives
        // 9.5 between keys 0 and 10, where Time.time at 3.0 would give 5.
        Engine.Frame(1.1f);
        music.Play();
        Engine.Frame(1.9f);
        Assert.Equal(9.5, (float)mtl.values["Float"], 1e-4);
    }

    [Fact]
    public void RandomizeTextJittersOnItsLine()
    {
        var text = new GameObject("text").AddComponent<RandomizeText>();
        text.max = new Vector3(2, 4, 6);
        Engine.Frame(0.25f);
        Vector3 p = text.transform.localPosition;
        Assert.InRange(p.X, 0, 2);
        // p must be one fraction f of max, (2f, 4f, 6f), which is p.X times (1, 2, 3).
        Assert.Equal(p.X * new Vector3(1, 2, 3), p);
        Engine.Frame(0.25f);
        Assert.NotEqual(p, text.transform.localPosition);
    }

    [Fact]
    public void ScaleLogoCountsFromItsEnable()
    {
        music.Play();
        var mtl = new Material();
        var logo = new GameObject("logo");
        logo.SetActive(false);
        Engine.Set(logo.AddComponent<ScaleLogo>(), "mtl", mtl);
        Run(1);
        logo.SetActive(true);
        // The zero-length frame updates the new logo without moving the clocks: the test expects
        // 25 then and 0 four seconds later, though the music was already a second in.
        Engine.Frame(0);
        Assert.Equal(25f, mtl.values["_Scale"]);
        Run(4);
        Assert.Equal(0f, mtl.values["_Scale"]);
    }

    [Fact]
    public void AllowquitQuitsOnEscapeAndOnceTheMusicStops()
    {
        music.clip.length = 1;
        music.Play();
        new GameObject("shoutouts").AddComponent<allowquit>().target = cam;
        Engine.Frame(0);
        // The music is at 0.75 s of its one-second clip; Engine.Frame stops the source before
        // Update runs, so the frame that ends the clip is the one expected to quit.
        Run(0.75f);
        AssertQuitsOnEscapeThenAtTheEnd(0.25f);
    }

    [Fact]
    public void GeomFillsTheViewportOneUnitInFront()
    {
        var quad = Quad();
        quad.SetActive(true);
        Mesh mesh = quad.GetComponent<MeshFilter>().sharedMesh;
        // With the camera at the origin, (0, 0, 1) maps to about (-1.03, -0.58, 1): h = tan 30°,
        // about 0.577, and x is that times 16/9.
        var corners = new[] { new Vector3(0, 0, 1), new Vector3(0, 1, 1), new Vector3(1, 0, 1), new Vector3(1, 1, 1) };
        Assert.Equal(corners.Select(Camera.main.ViewportToWorldPoint), mesh.vertices);
        Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mesh.triangles);
    }

    [Fact]
    public void PosteffectDrawsThroughItsMaterial()
    {
        var fx = cam.AddComponent<posteffect>();
        Engine.Frame(0.25f);
        // Graphics.drawn is cleared each frame, so Single checks exactly one draw, made with the
        // effect's own material.
        Assert.Same(fx.Material(), Assert.Single(Graphics.drawn));
    }

    [Fact]
    public void Posteffect2PushesItsFade()
    {
        var fx = cam.AddComponent<posteffect2>();
        fx.fade = new Color(1, 0.5f, 0, 1);
        Engine.Frame(0.25f);
        Assert.Equal(fx.fade, fx.Material().values["_Fade"]);
    }

    [Fact]
    public void SequenceSwitchesQuadsByTheSoundtrackAndQuits()
    {
        music.clip.length = 3;
        GameObject a = Quad(), b = Quad();
        Sequence(new { quad = a, pixelData = new Vector4(2, 2, 0, 0), time = 0f, asciiColors = 1 },
                 new { quad = b, pixelData = new Vector4(3, 3, 0, 0), time = 2f, asciiColors = 0 });
        Engine.Frame(0.25f);
        Assert.False(Engine.quit);
        Assert.True(a.activeSelf && !b.activeSelf);
        AssertPixelSize(2, 2);
        Assert.Equal(1, Ascii("_Colorize"));
        music.Play();
        // The music starts one frame behind Time.time, so at music 2.0 Time.time is 2.25, the
        // value expected in _ActivedOn.
        Run(2.5f);
        Assert.True(!a.activeSelf && b.activeSelf);
        Assert.Equal(2.25f, b.GetComponent<MeshRenderer>().sharedMaterial.values["_ActivedOn"]);
        AssertPixelSize(3, 3);
        Assert.Equal(0, Ascii("_Colorize"));
        AssertQuitsOnEscapeThenAtTheEnd(0.5f);
    }

    [Fact]
    public void SequenceFadesOutHalfASecondBeforeAUseFadeEntryOnly()
    {
        music.Play();
        Sequence(new { quad = Quad(), time = 0f }, new { quad = Quad(), time = 2f }, new { quad = Quad(), time = 4f, useFade = true });
        // The music is at 3.5 s, half a second before the useFade entry: nothing has played yet,
        // anim02 is expected one frame later, and nothing plays for the entry at 2 s.
        Run(3.5f);
        Assert.Null(anim.played);
        Engine.Frame(0.25f);
        Assert.Equal("anim02", anim.played);
    }

    [Fact]
    public void SequenceRampsThePixelSizeFrom5And40Seconds()
    {
        music.Play();
        Sequence(new { quad = Quad(), pixelData = new Vector4(2, 2, 0, 0), time = 0f });
        Run(5);
        AssertPixelSize(2, 2);
        Run(2);
        AssertPixelSize(2.5f, 3.75f);
        Run(35);
        AssertPixelSize(5.5f, 9.25f);
        Run(6.5f);
        AssertPixelSize(1, 1);
    }

    [Fact]
    public void ShoutoutsShowsEachChildInTurnThenEnds()
    {
        music.Play();
        var before = new GameObject("quad");
        Sequence(new { quad = before, time = 0f });
        var greets = new GameObject("shoutouts");
        greets.SetActive(false);
        var shout = greets.AddComponent<shoutouts>();
        (shout.duration, shout.asciifx, shout.origin, shout.disableThis) = (1, ascii, seq, before);
        var texts = new[] { new GameObject("greets1"), new GameObject("greets2") };
        foreach (var text in texts)
        {
            text.SetActive(false);
            text.transform.SetParent(greets.transform);
        }
        // Activation wakes shoutouts at once; the test expects the sequence disabled and the
        // earlier quad hidden before any further frame.
        Engine.Frame(0.25f);
        greets.SetActive(true);
        Assert.False(seq.enabled || before.activeSelf);
        Assert.Equal(0, Ascii("_Colorize"));
        // A zero-length frame runs Update on still clocks: the first text is expected shown at
        // 7×12, easing to 4×6.5 half a second on.
        Engine.Frame(0);
        Assert.True(texts[0].activeSelf);
        AssertPixelSize(7, 12);
        Run(0.5f);
        AssertPixelSize(4, 6.5f);
        Run(0.5f);
        Assert.True(!texts[0].activeSelf && texts[1].activeSelf);
        // Each text lasts the duration of 1 s; a second after the last one starts, anim04 and a
        // disabled shoutouts are expected.
        Run(1);
        Assert.Equal("anim04", anim.played);
        Assert.False(shout.enabled);
    }
}
