/*
 * Process-wide holder for one Redis client. It stays null until something assigns it, and setting
 * it replaces the shared instance.
 */
using ServiceStack.Redis;

namespace ZENDARIX.MagicData.Common
{
    public class RedisFactory
    {
        private static IRedisClient redis;
        public static IRedisClient Redis
        {
            get { return RedisFactory.redis; }
            set { RedisFactory.redis = value; }
        }
    }
}
