/*
 * Five task states, numbered 0 for Init through 4 for Error.
 */
namespace CielaSpike
{
    public enum TaskState
    {
        Init = 0,
        Running,
        Done,
        Cancelled,
        Error,
    }
}
