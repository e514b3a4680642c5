/*
 * Items that save to and restore from an IInfoStorage.
 */
namespace NorleTia.Data
{
    public interface IInfo
    {
        void Store(IInfoStorage storage);

        void Restore(IInfoStorage storage);
    }
}
