using System;

namespace App.Singletons
{
    public sealed class DocumentSource : IResultSource, IDisposable
    {
        private string cachedResponse;
        private string requestId;
        private string sourcePath;
        private static bool isEnabled;
        private string credential;

        public DocumentSource()
        {
            cachedResponse = string.Empty;
            requestId = IdGenerator.iiv();
            sourcePath = SingletonHolder2652.jnc();
        }

        static DocumentSource()
        {
            DocumentSource.isEnabled = true;
        }

        public String ResolvedPath
        {
            get
            {
                // Returns null when there is no source, same condition as HasSource.
                if (SingletonHolder0932.izk(sourcePath))
                {
                    return InstanceHolder172.kpp(sourcePath);
                }
                return null;
            }
        }

        public bool HasSource => SingletonHolder0932.izk(sourcePath);

        public String LegacyValue
        {
            get
            {
                return null; 
            }
        }

        public String Label
        {
            set  { credential = value; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// With no source, returns the current cache unchanged and issues no request.
        /// </summary>
        public string Response
        {
            get
            {
                if (HasSource)
                {
                    // Refetch only while the cache reads as unset by this check; the constructor
                    // starts it at string.Empty, so the first read with a source performs the GET.
                    if (SingletonHolder117.ndf(this.cachedResponse))
                    {

                        // The stored credential from Label goes with the request, so set Label
                        // before the first Response read; a later change does not refetch once a
                        // reply is cached.
                        this.cachedResponse = SingletonHolder305.jqi(sourcePath, credential, SingletonHolder2522.jmc(), Autodesk.Revit.HttpMethod.Get,
                                Autodesk.Revit.ParsingMode.Json, String.Empty, String.Empty);

                    }

                }
                return this.cachedResponse;
            }
        }
    }
}
