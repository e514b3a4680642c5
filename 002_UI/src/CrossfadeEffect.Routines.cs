/*
 * Covers scene changes with a screenshot. The screen is captured at the end of a frame and placed
 * as a sprite on a persistent overlay with its own camera; later the sprite's alpha fades to zero
 * and everything is destroyed. BeginEffect only captures, EndEffect only fades, and StartEffect
 * does both. While isActive is set, begin and start calls just fire their callbacks. All work runs
 * through CoroutineHelper, so callers need not be coroutines.
 */
using System.Collections;
using NorleTia;
using UnityEngine;

public static partial class CrossfadeEffect
{
    private static IEnumerator GetScreenShot()
    {
        // Reading pixels after the frame has rendered makes the capture hold the finished frame.
        yield return new WaitForEndOfFrame();

        _texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        _texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        _texture.Apply();
    }

    private static IEnumerator Start(float fadeTime = 0.3f, System.Action onBeforeFade = null,
        System.Action onAfterFade = null)
    {
        // Set before the duplicate check, so another call in the same frame takes the
        // callback-only branch of StartEffect.
        isActive = true;

        if (_gameObject != null)
            throw new System.Exception("Multiple CrossfadeEffect calling");

        // Without render target support nothing is captured or shown; the callbacks fire at once
        // and isActive stays set until EndEffect runs.
        if (SystemInfo.supportedRenderTargetCount <= 0)
        {
            onBeforeFade.Fire();
            onAfterFade.Fire();
            yield break;
        }

        yield return CoroutineHelper.Start(GetScreenShot());

        onBeforeFade.Fire();
        CreateObjects();

        // If the prefab failed to load, no fade starts and isActive stays set.
        if (_gameObject != null)
            CoroutineHelper.Start(EffectRoutine(fadeTime, onAfterFade));
    }

    private static IEnumerator Begin(System.Action onBeforeFade = null)
    {
        isActive = true;

        if (_gameObject != null)
            throw new System.Exception("Multiple CrossfadeEffect calling");

        if (SystemInfo.supportedRenderTargetCount <= 0)
        {
            onBeforeFade.Fire();
            yield break;
        }

        yield return CoroutineHelper.Start(GetScreenShot());

        onBeforeFade.Fire();
        CreateObjects();
    }

    public static void BeginEffect(System.Action onBeforeFade = null)
    {
        // While an effect is active, no second capture starts; only the callback runs.
        if (!isActive)
            CoroutineHelper.Start(Begin(onBeforeFade));
        else
            onBeforeFade.Fire();
    }

    public static void EndEffect(float fadeTime = 0.5f, System.Action onAfterFade = null)
    {
        if (isActive)
            CoroutineHelper.Start(EffectRoutine(fadeTime, onAfterFade));
        else
            onAfterFade.Fire();
    }
    
    public static IEnumerator EndEffectAndWaitWhileActive(float fadeTime = 0.5f)
    {

        // Returns at once if no effect is active; otherwise waits until EffectRoutine clears
        // isActive.
        if (!isActive)
            yield break;

        EndEffect(fadeTime);

        while (isActive)
            yield return null;
    }

    public static void StartEffect(float fadeTime = 0.3f, System.Action onBeforeFade = null,
        System.Action onAfterFade = null)
    {
        if (!isActive)
            CoroutineHelper.Start(Start(fadeTime, onBeforeFade, onAfterFade));
        else
        {
            onBeforeFade.Fire();
            onAfterFade.Fire();
        }
    }

    private static GameObject Instantiate()
    {
        var prefab = Resources.Load("CrossfadeEffect") as GameObject;
        if (prefab != null)
            return Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);

        Log.Error("CrossfadeEffect prefab not loaded!");
        return null;
    }

    private static void CreateObjects()
    {
        _gameObject = Instantiate();

        if (_gameObject == null)
            return;

        // Kept across scene loads, so the overlay stays visible while the scene changes.
        Object.DontDestroyOnLoad(_gameObject);
        _camera = _gameObject.GetComponentInChildren<Camera>();
        _back = _gameObject.GetComponentInChildren<SpriteRenderer>();

        if (_back == null)
            return;

        if (_texture != null)
            _back.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height),
                new Vector2(0.5f, 0.5f));
        _back.transform.position = new Vector3(0, 0, 1);

        // An orthographic size of half the sprite height makes the capture fill the screen
        // vertically.
        if (_camera != null)
            _camera.orthographicSize = _back.bounds.size.y / 2;
    }

    private static IEnumerator EffectRoutine(float fadeTime, System.Action onAfterFade)
    {
        var time = fadeTime;
        yield return new WaitForEndOfFrame();

        while (time > 0)
        {
            // Alpha falls linearly from 1 to 0 over fadeTime: with fadeTime 0.5 and a 0.1 s frame,
            // alpha is 0.8 after the first step.
            time -= Time.deltaTime;

            if (_back != null)
                _back.color = new Color(1, 1, 1, time / fadeTime);
            yield return new WaitForEndOfFrame();
        }

        // isActive is cleared only after the overlay, its sprite and the capture are destroyed, so
        // a new effect never finds a live object.
        if (_back != null)
            Object.Destroy(_back.sprite);
        Object.Destroy(_texture);
        _texture = null;
        _camera = null;
        _back = null;

        Object.Destroy(_gameObject);

        isActive = false;

        onAfterFade.Fire();
    }
}
