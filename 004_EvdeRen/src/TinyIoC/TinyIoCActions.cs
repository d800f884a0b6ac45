/*
 * Option enums for the TinyIoC container that choose how it handles duplicate registrations,
 * failed named resolutions and unregistered types. The member set to zero in each enum is the
 * value an uninitialized field of that type holds.
 */
namespace TinyIoC
{
    public enum DuplicateImplementationActions
    {
        RegisterSingle = 0,
        RegisterMultiple = 1,
        Fail = 2
    }

    public enum NamedResolutionFailureActions
    {
        AttemptUnnamedResolution = 0,
        Fail = 1
    }

    public enum UnregisteredResolutionActions
    {
        AttemptResolve = 0,
        Fail = 1,
        GenericsOnly = 2
    }
}
