/*
 * Abstract contract to snapshot some state, force a desired state, and later restore the snapshot.
 */
namespace NorleTia.ObjectState
{
    public abstract class EntityState
    {
        public abstract void RememberState();

        public abstract void RestoreState();

        public abstract void SetToDesiredState();
    }
}
