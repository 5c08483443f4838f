/*
 * Lifecycle contract with separate init, start and stop steps.
 */
namespace AllaTo.Framework
{
    public interface IFramework
    {
        void Init();
        void Start();
        void Stop();
    }
}
