// Proto: result enums of the responses that do not answer with Proto.Result.
namespace Proto
{
    public enum ResultCode
    {
        SUCCESS = 0,
        ERROR = 1
    }

    public enum RequestResult
    {
        Ok = 0,
        NotFound = 2
    }

    public enum CommandResultProto
    {
        SUCCESS = 0
    }
}

namespace Proto.API
{
    public enum Status
    {
        OK = 0,
        ERROR = 1
    }
}
