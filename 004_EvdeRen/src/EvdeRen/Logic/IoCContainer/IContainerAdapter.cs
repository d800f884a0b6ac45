namespace EvdeRen.Logic.IoCContainer
{
    public interface IContainerAdapter
    {
        T[] ResolveAll<T>() where T : class;
        T Resolve<T>() where T : class;
    }
}
