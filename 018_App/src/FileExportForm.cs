using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SharedUtils;

namespace App
{
    public sealed partial class FileExportForm:
        System.Windows.Forms.Form
    {
        public Func<string, Maybe<FileInfo>,
                                    FileInfo,
                                    Union2<Maybe<FileInfo>, Exception>>
                                        ExportFileFunc;

        public Func<string, Maybe<FileInfo>, FileInfo,
                                        Union2<Maybe<FileInfo>, Exception>>
                                            ImportFileFunc;

        public FileExportForm()
        {
            amj();
        }

        [System.Serializable]
        internal sealed class DelegateCache
        {
            public static readonly DelegateCache Instance 
                                                        = new DelegateCache();
            public static Func<bool> falseCondition;
            public static System.Func<System.Exception, bool> errorHandler;
            internal bool AlwaysFalse() =>
                false;

            /// <summary>
            /// Writes the error to debug output and returns false, so the caller treats it as not
            /// handled.
            /// </summary>
            internal bool LogError(System.Exception ex)
            {
                Debug.WriteLine(
                EmbeddedResourceLoader.aki(804) + Environment.NewLine
                                                    + ExceptionPrint.Print(ex));
                
                return 
                    false;
            }
        }
        
        private IEnumerable<FileInfo> EnumerateFiles()
        {
            // Every grid row yields a FileInfo, including the new-row placeholder if the grid
            // shows one.
            foreach (DataGridViewRow row in this.fileGridView.Rows)
            {
                var cell = row.Cells[EmbeddedResourceLoader.aki(1)];
                // Convert.ToString turns a null cell into an empty string, and new FileInfo throws
                // ArgumentException on an empty path when the sequence is enumerated.
                var texturePath = System.Convert.ToString(cell.Value);
                yield return new System.IO.FileInfo(texturePath);
            }
        }
    }
}
