/*
 * Abstracts a dependency container so callers can resolve one instance, or every registered one,
 * of a reference type.
 */
namespace EvdeRen.Logic
{
    public interface IContainerAdapter
    {
        T[] ResolveAll<T>() where T : class;
        T Resolve<T>() where T : class;
    }
}
