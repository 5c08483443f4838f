/*
 * Common contract for anything that runs its work through one DoWork call.
 */
namespace AllaTo.Framework
{
    public interface IWorkable
    {
        void DoWork();
    }
}
