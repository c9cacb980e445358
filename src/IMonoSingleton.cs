/// <summary>
/// Marks a session-long manager: SingletonContainer adds one of each implementer to its lasting
/// object at boot.
/// </summary>
public interface IMonoSingleton
{
}
