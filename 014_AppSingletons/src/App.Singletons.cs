/*
 * Holds a lazily created single settings object whose values come from
 * SingletonHolder392.GetCurrent(). ResolvedValue runs ValueResolver on the stored override only
 * while IsAvailable is true and Singleton138.IsEmpty accepts the stored result, so OverrideValue
 * should be set before that first resolution.
 */
using System.CodeDom.Compiler;

namespace App.Singletons
{
    public sealed class SettingsSource : SettingsBase
    {
        private static readonly bool isInitialized;
        private static SettingsBase instance;
        private string resolvedValue;
        private string overrideValue;

        private SettingsSource()
        {
            resolvedValue = string.Empty;
        }
        static SettingsSource()
        {
            isInitialized = true;
        }
        /// <summary>
        /// Created on first read; every later read returns that same object.
        /// </summary>
        public static SettingsBase Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingsSource();
                }
                return instance;
            }
        }
#pragma warning disable CS0108
        public string CurrentValue
        {
            get
            {
                // Formats the holder's current value afresh on each read, with nothing cached.
                return ValueFormatter.Format(SingletonHolder392.GetCurrent());
            }
        }

        public string FallbackValue
        {
            get
            {
                return null;
            }
        }

        public string OverrideValue
        {
            set
            {
                overrideValue = value;
            }
        }

        public bool IsAvailable
        {
            get
            {
                // A null holder value gives false without calling AvailabilityCheck.
                if (SingletonHolder392.GetCurrent() != null)
                {
                    return AvailabilityCheck.IsValid(SingletonHolder392.GetCurrent());
                }
                return false;
            }
        }

        public string ResolvedValue
        {
            get
            {
                string value = default;
                // When unavailable, the stored value is returned as is, which starts as the empty
                // string set in the constructor.
                if (IsAvailable)
                {
                    if (Singleton138.IsEmpty(resolvedValue))
                    {
                        bool resolved = ValueResolver.TryResolve(overrideValue, ref value);
                        // The resolved value is stored whatever TryResolve returns.
                        resolvedValue = value;
                    }
                }
                return resolvedValue;
            }
        }
#pragma warning restore CS0108
    }
}
