/*
 * Asks the user through message boxes whether an existing file may be replaced, deletes it if so,
 * and returns whether the caller may go on to write the file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace JalreTec
{
    public class FileUtils
    {
        public static bool CanOverwriteFile(FileInfo f)
        {
            bool retval;
            if (f.Exists)
            {
                // Answering No returns false at once, while Yes deletes the file now, so true
                // means the path is free for writing.
                if (MessageBox.Show(@"That file already exists, would you like to overwrite it?", "File exists", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // delete it so it can be overwritten
                    try
                    {
                        f.Delete();
                        retval = true;
                    }
                    catch (Exception ex)
                    {
                        // A failed delete, for example while another program holds the file open,
                        // is reported to the user and gives false.
                        MessageBox.Show("Could not remove the existing file, please ensure that you do not have it open." + Environment.NewLine + ex.Message);
                        retval = false;
                    }
                }
                else
                {
                    // don't overwrite
                    return false;
                }
            }
            else
            {
                // it doesn't exist, go ahead and write file
                return true;
            }

            return retval;

        }
    }
}
