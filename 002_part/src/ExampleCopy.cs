/*
 * Copies one file to another from two command-line arguments, replacing any existing destination,
 * and reports the outcome on the console and in the exit code.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

public class ExampleCopy {
    [global::System.STAThreadAttribute()]
    public static int Main(string[] args) {
        string copyFromFileName = string.Empty;
        string copyToFileName = string.Empty;
        int result;
        try {
            // A wrong argument count and any caught exception both exit with -1, while a missing
            // source exits with 1.
            if (args.Length != 2) {
                Console.WriteLine("Usage:  ExampleCopyFile copyFromFileName copyToFileName");
                return -1;
            }
            copyFromFileName = args[0];
            copyToFileName = args[1];
            if (!System.IO.File.Exists(copyFromFileName)) {
                Console.WriteLine(string.Format("The file ({0}) does not exist", copyFromFileName));
                return 1;
            }
            // The two-argument File.Copy throws when the destination exists, so the destination is
            // deleted first.
            if (System.IO.File.Exists(copyToFileName) == true) {
                System.IO.File.Delete(copyToFileName);
                Console.WriteLine(string.Format("Deleted the existing file {0}.", copyToFileName));
            }
            System.IO.File.Copy(copyFromFileName, copyToFileName);
            Console.WriteLine(string.Format("Copied {0} to {1}", copyFromFileName, copyToFileName));
            result = 0;
        }
        catch (global::System.Exception e) {
            // Any exception is printed and turns into exit code -1.
            ProjectData.SetProjectError(e);
            Console.WriteLine(e.Message);
            result = -1;
            ProjectData.ClearProjectError();
        }
        return result;
    }
}
