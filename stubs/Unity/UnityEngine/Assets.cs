// Stand-in for the Unity engine (UnityEngine): assets (ScriptableObject, Sprite, Texture2D, AudioClip, AssetBundle) and the
// built-in components (Animator, SpriteRenderer, Camera). Nothing is drawn or played: there is no renderer or audio device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public class ScriptableObject : Object
{
}

public class AudioClip : Object
{
}

public class Sprite : Object
{
    internal Rect _rect;

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { _rect = rect, name = texture?.name };
}

public class Texture2D : Object
{
    public Texture2D(int width, int height, TextureFormat format, bool mipChain)
    {
        if (width <= 0 || height <= 0 || width > SystemInfo.maxTextureSize || height > SystemInfo.maxTextureSize)
            throw new ArgumentException("Texture has out of range width / height");
        (this.width, this.height) = (width, height);
    }

    // A blank placeholder for missing art.
    internal Texture2D()
    {
    }

    public int width { get; }
    public int height { get; }

    // No renderer exists: the screen is black, as a new texture is, so there is nothing to copy.
    public void ReadPixels(Rect source, int destX, int destY)
    {
    }

    // Unity uploads the pixels to the GPU here; there is none.
    public void Apply()
    {
    }
}

public class AssetBundle : Object
{
    // A bundle of the file's name, holding no assets; null when there is no such file.
    public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;

    // No assets were loaded from it, so only the bundle goes.
    public void Unload(bool unloadAllLoadedObjects) => Engine.DestroyNow(this);
}

// Keeps the parameters it is given; no animation is played.
public class Animator : Behaviour
{
    private readonly Dictionary<string, object> _parameters = new();

    public void SetBool(string name, bool value) => _parameters[name] = value;

    public void SetInteger(string name, int value) => _parameters[name] = value;

    public void SetTrigger(string name) => _parameters[name] = true;

    public void ResetTrigger(string name) => _parameters[name] = false;

    public int GetInteger(string name) => (int)_parameters.GetValueOrDefault(name, 0);

    public bool GetBool(string name) => (bool)_parameters.GetValueOrDefault(name, false);
}

public class SpriteRenderer : Component
{
    [field: SerializeField]
    public Sprite sprite { get; set; }

    [field: SerializeField]
    public Color color { get; set; } = new Color(1, 1, 1, 1);

    // The sprite's size at 100 pixels a unit, times the world scale.
    public Bounds bounds
    {
        get
        {
            var r = sprite ? sprite._rect : default;
            var s = transform.lossyScale;
            return new Bounds(new Vector3(r.width / 100 * s.x, r.height / 100 * s.y, 0));
        }
    }
}

public class Camera : Behaviour
{
    [field: SerializeField]
    public float orthographicSize { get; set; } = 5;
}
