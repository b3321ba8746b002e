// The start: it does a scene's part (the objects and their fields), then runs frames until quit.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

// AddComponent wakes a script at once, Awake then OnEnable, when its object is active, so the
// scripts on this camera start in the order they are added.
var cam = new GameObject("camera");
Camera.main = cam.AddComponent<Camera>();
var music = cam.AddComponent<AudioSource>();
// Engine.Frame stops this source when its time reaches 50 and puts the time back at 0.
music.clip = new AudioClip { length = 50 }; // a silent placeholder soundtrack
music.Play();
var anim = cam.AddComponent<Animation>();
var ascii = cam.AddComponent<posteffect>();
var fade = cam.AddComponent<posteffect2>();
var seq = cam.AddComponent<sequence>();

GameObject Quad(string name, Material mtl)
{
    var quad = new GameObject(name);
    // The quad is made inactive before its scripts are added, so their Awake and OnEnable wait
    // until the quad is activated.
    quad.SetActive(false);
    quad.AddComponent<MeshFilter>();
    quad.AddComponent<geom>();
    quad.AddComponent<MeshRenderer>().sharedMaterial = mtl;
    return quad;
}

Material plasmaMtl = new(), logoMtl = new();
var plasma = Quad("plasma", plasmaMtl);
var wave = plasma.AddComponent<MaterialAnimation>();
(wave.target, wave.attr, wave.type, wave.playOnEnable) = (plasmaMtl, "_Wave", MaterialAnimation.TYPE.Float, true);
// _Wave goes from 0 at 0 s to 1 at 10 s and back to 0 at 20 s; an fVal that is left out is 0.
wave.keys = new MaterialAnimation.VALUE[] { new() { time = 0 }, new() { time = 10, fVal = 1 }, new() { time = 20 } };
var logo = Quad("logo", logoMtl);
Engine.Set(logo.AddComponent<ScaleLogo>(), "mtl", logoMtl);

var greets = new GameObject("shoutouts");
greets.SetActive(false);
var shout = greets.AddComponent<shoutouts>();
(shout.duration, shout.asciifx, shout.origin, shout.disableThis) = (2, ascii, seq, logo);
greets.AddComponent<allowquit>().target = cam;
var texts = new[] { new GameObject("greets1"), new GameObject("greets2"), new GameObject("greets3") };
foreach (var text in texts)
{
    text.SetActive(false);
    text.transform.SetParent(greets.transform);
    text.AddComponent<RandomizeText>().max = new Vector3(0.1f, 0.1f, 0);
}

Engine.Set(seq, "asciifx", ascii);
// Each anonymous object becomes one element, with every property copied into the field of the same
// name; fields that are left out keep their defaults.
Engine.Set(seq, "effects", new object[]
{
    new { quad = plasma, pixelData = new Vector4(1, 1, 0, 0), time = 0f, asciiColors = 1 },
    new { quad = logo, pixelData = new Vector4(1, 1, 0, 0), time = 20.4f, useFade = true },
    new { quad = greets, time = 42f },
});

var objects = new[] { cam, plasma, logo, greets }.Concat(texts);
string Show(Material mtl) => string.Join(" ", mtl.values.Select(v => $"{v.Key}={(v.Value as IFormattable)?.ToString("0.##", null) ?? v.Value}"));
var start = DateTime.Now;
for (int second = -1; !Engine.quit; Thread.Sleep(15))
{
    // The step is the wall-clock time since start minus Time.time, so a slow frame is caught up:
    // 1.03 s elapsed with Time.time at 1.0 gives a step of 0.03.
    Engine.Frame((float)(DateTime.Now - start).TotalSeconds - Time.time);
    if (second < 0)
        Console.WriteLine("quad corners: " + string.Join(" ", plasma.GetComponent<MeshFilter>().sharedMesh.vertices.Select(v => v.ToString("0.##", null))));
    // The log is written once per whole second of music time; second starts at -1 so the first
    // frame is logged too.
    if ((int)music.time == second)
        continue;
    second = (int)music.time;
    Console.WriteLine($"{music.time:0.0}s [{string.Join(",", objects.Where(o => o.activeInHierarchy).Select(o => o.name))}] ascii: {Show(ascii.Material())}" +
        $" | fade: {Show(fade.Material())} | plasma: {Show(plasmaMtl)} | logo: {Show(logoMtl)} | anim: {anim.played} | greets1 at {texts[0].transform.localPosition:0.00}");
}
