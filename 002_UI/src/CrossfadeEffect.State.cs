/*
 * Shared crossfade state: the overlay object, its camera and sprite renderer, and the captured
 * texture, plus isActive, which can be set only inside the class.
 */
using NorleTia;
using JetBrains.Annotations;
using UnityEngine;

public static partial class CrossfadeEffect
{
    [CanBeNull] private static GameObject _gameObject;
    [CanBeNull] private static Camera _camera;
    [CanBeNull] private static SpriteRenderer _back;
    [CanBeNull] private static Texture2D _texture;

    static CrossfadeEffect()
    {
        isActive = false;
    }

    public static bool isActive { get; private set; }
}
