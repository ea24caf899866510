using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Error group a service reports (ErrorCode) and the code within it (ErrorLevel), as the
    /// physics environment service raises them through OnServiceFailed.
    /// </summary>
    public static class ErrorCode
    {
        public const int DEFAULT = ErrorCodes.GROUP_SERVICES;
        public const int SCENE_INITIALIZATION_VARIABLE_NOT_INITIALIZE = ErrorCodes.GROUP_ENVIRONMENT;
    }

    public static class ErrorLevel
    {
        public const int DEFAULT = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
        public const int CRITICAL = ErrorCodes.CODE_GROUNDMANAGER_NOT_FOUND;
    }

    /// <summary>
    /// Configuration keys read by name.
    /// </summary>
    public static class StringValues
    {
        public static class Config
        {
            public const string Configuration_RumbleEffect = ConfigurationParamKeys.CONFIG_KEY_RUMBLE_EFFECT;
        }
    }

    /// <summary>
    /// Tyre pressure conditions: the keys of the pressure table of the physics environment.
    /// </summary>
    public static class PresureTireCondition
    {
        public const string Default = "Default";
        public const string Road = "Road";
        public const string Trail = "Trail";
        public const string Sand = "Sand";
        public const string Critic = "Critic";
    }

    /// <summary>
    /// A dictionary whose entries are reached by either of two keys: a primary key and a sub key.
    /// Each key maps to one entry; adding a key that is already present throws.
    /// </summary>
    public class MultiKeyDictionary<K1, K2, V>
    {
        private readonly Dictionary<K1, V> values = new Dictionary<K1, V>();
        private readonly Dictionary<K2, K1> primaryBySub = new Dictionary<K2, K1>();
        private readonly Dictionary<K1, K2> subByPrimary = new Dictionary<K1, K2>();

        public void Add(K1 primaryKey, K2 subKey, V value)
        {
            values.Add(primaryKey, value);
            primaryBySub.Add(subKey, primaryKey);
            subByPrimary.Add(primaryKey, subKey);
        }

        public V this[K1 primaryKey] => values[primaryKey];

        public V this[K2 subKey] => values[primaryBySub[subKey]];

        public K1 GetPrimaryKey(K2 subKey) => primaryBySub[subKey];

        public K2 GetSubKey(K1 primaryKey) => subByPrimary[primaryKey];

        public void Clear()
        {
            values.Clear();
            primaryBySub.Clear();
            subByPrimary.Clear();
        }
    }
}
