/*
 * Builds per-session values once at construction, an empty title, a context from
 * Marker061.Current() and a key source from Marker211.Load(), and exposes the key only when
 * KeyValidator accepts that source.
 */
using System;

namespace App.Markers
{
    public sealed class SessionState : SessionBase, IDisposable
    {
        public SessionState()
        {
            this.titleText = string.Empty;
            this.context = Marker061.Current();
            this.keySource = Marker211.Load();
        }

        static SessionState()
        {
            initialized = true;
        }

        public string Key
        {
            get
            {
                // Returns null instead of throwing when the source fails validation; HasKey runs
                // the same check, so callers can test it before reading Key.
                if (KeyValidator.IsValid(this.keySource))
                {
                    return Marker194.GetKey(this.keySource);
                }
                return null;
            }
        }

        public bool HasKey
        {
            get
            {
                return KeyValidator.IsValid(this.keySource);
            }
        }

        public string Label
        {
            get
            {
                return null;
            }
        }

        public string Tag
        {
            set
            {
                this.tag = value;
            }
        }

        public void Dispose()
        {
        }

        public string Title
        {
            get
            {
                return this.titleText;
            }
        }
    }
}
