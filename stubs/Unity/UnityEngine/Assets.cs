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
    internal Texture2D _texture;
    internal Rect _rect;
    internal Vector2 _pivot;

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
    {
        return new Sprite { _texture = texture, _rect = rect, _pivot = pivot, name = texture?.name };
    }
}

public class Texture2D : Object
{
    // RGB24, the one format used: 3 bytes a pixel, rows from the bottom.
    private readonly byte[] _pixels = new byte[0];

    public Texture2D(int width, int height, TextureFormat format, bool mipChain)
    {
        if (width <= 0 || height <= 0 || width > SystemInfo.maxTextureSize || height > SystemInfo.maxTextureSize)
            throw new ArgumentException("Texture has out of range width / height");
        (this.width, this.height) = (width, height);
        _pixels = new byte[width * height * 3];
    }

    // A blank placeholder for missing art.
    internal Texture2D()
    {
    }

    public int width { get; }
    public int height { get; }

    // No renderer exists: the screen is Screen.width x Screen.height of black, and the part of `source` on it is copied.
    public void ReadPixels(Rect source, int destX, int destY)
    {
        for (int y = 0; y < (int)source.height; y++)
        {
            for (int x = 0; x < (int)source.width; x++)
            {
                int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                if (sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height && dx >= 0 && dy >= 0 && dx < width && dy < height)
                    Array.Clear(_pixels, (dy * width + dx) * 3, 3);
            }
        }
    }

    // Unity uploads the pixels to the GPU here; there is none.
    public void Apply()
    {
    }
}

public class AssetBundle : Object
{
    // Objects loaded from the bundle, destroyed by Unload(true).
    internal readonly List<Object> _loaded = new();

    // A bundle of the file's name, holding no assets; null when there is no such file.
    public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;

    public void Unload(bool unloadAllLoadedObjects)
    {
        if (unloadAllLoadedObjects)
            _loaded.ForEach(Engine.DestroyNow);
        _loaded.Clear();
        Engine.DestroyNow(this);
    }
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
