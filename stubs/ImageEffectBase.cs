// A stand-in for the engine's standard image-effect base class: each effect's own material, made once.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    Material made;
    protected Material material => made ??= new Material();
}
