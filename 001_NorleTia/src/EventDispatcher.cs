using System;

/// <summary>
/// Raises OnLateUpdate from the engine's LateUpdate every frame.
/// </summary>
public class EventDispatcher : SingletonBehaviour<EventDispatcher>
{
    public event Action OnLateUpdate;

    private void LateUpdate()
    {
        OnLateUpdate.Fire();
    }
}
