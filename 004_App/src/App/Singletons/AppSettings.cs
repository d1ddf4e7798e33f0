/*
 * Provides one shared AppSettings object, typed as its base, created on first access. Description
 * and IsEnabled forward to other holders' methods, Name returns the field the private constructor
 * sets to empty, and Prefix can only be written.
 */
namespace App.Singletons
{
    public sealed class AppSettings : __n1bcee686893caf3ffcff659a
    {
        static AppSettings()
        {
            cwe = true;
        }

        private AppSettings()
        {
            cwf = string.Empty;
        }

        public static __n1bcee686893caf3ffcff659a Instance
        {
            get
            {
                // The first read of Instance builds the object, and later reads return that same
                // one.
                if (cwg == null)
                {
                    cwg = new AppSettings();
                }
                return cwg;
            }
        }

        public string Description => Holder132.oqd();

        public bool IsEnabled => SingletonHolder258.jpy();

        public string Token => null;

        public string Prefix
        {
            set
            {
                cwh = value;
            }
        }

        public string Name => cwf;
    }
}
