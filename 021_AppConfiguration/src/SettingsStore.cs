/*
 * Keeps one lazily created store. A write-only property records a source string, and reading the
 * expanded form refills a cache field, empty at first, only when the store is available and a
 * check on the cached value passes.
 */
namespace App.Configuration
{
    public sealed partial class SettingsStore : __n1bcee686893caf3ffcff659a
    {
        private SettingsStore()
        {
            bwf = string.Empty;
        }

        static SettingsStore()
        {
            bwe = true;
        }

        public static __n1bcee686893caf3ffcff659a Instance
        {
            get
            {
                // The first access creates the store, and later accesses return that same object.
                if (bwg == null)
                {
                    bwg = new SettingsStore();
                }

                return bwg;
            }
        }

        public string CurrentLocation => InstanceHolder215.hqq(azz.jfp());

        public string FallbackLocation => null;

        public string Source
        {
            set
            {
                bwh = value;
            }
        }

        public bool IsAvailable
        {
            get
            {
                // A null value yields false without calling the availability check.
                if (azz.jfp() != null)
                {
                    return api.ijq(azz.jfp());
                }

                return default;
            }
        }

        public string ExpandedSource
        {
            get
            {
                string e = default;
                if (IsAvailable)
                {
                    if (InstanceHolder159.hmi(bwf))
                    {
                        // The result arrives through e by reference and is then cached. If the
                        // store is unavailable or the check fails, the previously cached value is
                        // returned.
                        InstanceHolder095.hhg(bwh, ref e);
                        bwf = e;
                    }
                }

                return bwf;
            }
        }
    }
}
