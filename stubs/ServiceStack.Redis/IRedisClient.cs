// Stand-in for the ServiceStack.Redis package, which the NuGet registry here does not serve.
// It holds only the type that RedisFactory keeps; no line of the library calls a member of it.
namespace ServiceStack.Redis
{
    /// <summary>
    /// Empty here, unlike ServiceStack.Redis, whose IRedisClient declares the client's commands.
    /// </summary>
    public interface IRedisClient
    {
    }
}
