/*
 * Reads a port, plugin id and register-event value from the command line and writes them, together
 * with the current process id, as one comma-separated line to a text file in the machine-wide
 * common application data folder. The program then stays alive until an external process with a
 * fixed name exits, or until a console line is entered if no such process is running. Any
 * exception is printed to the console and not rethrown.
 */
using System;
using System.Diagnostics;
using Microsoft.VisualBasic.CompilerServices;

namespace calleNo
{
    static class modMain
    {
        /// <summary>
        /// The path is shared across users on the machine, and each run overwrites the previous
        /// contents of the file.
        /// </summary>
        private static string m_Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\vMix\" + "streamdeckapi.txt";
        
        [STAThread()]
        public static void Main()
        {
	        try
	        {
		        string port = "";
		        string id = "";
		        string registerEvent = "";
		        int i = 0;
		        while (i < global::calleNo.My.MyProject.Application.CommandLineArgs.Count)
		        {
			        string str = global::calleNo.My.MyProject.Application.CommandLineArgs[i];
			        // Each recognised flag takes the next argument as its value, and a later
			        // duplicate overwrites an earlier one. A flag given as the last argument makes
			        // the index read throw, which the catch below prints.
			        switch (str)
			        {
				        case "-registerEvent":
					        registerEvent = global::calleNo.My.MyProject.Application.CommandLineArgs[(checked(i + 1))];
					        break;
				        case "-port":
					        port = global::calleNo.My.MyProject.Application.CommandLineArgs[(checked(i + 1))];
					        break;
				        case "-pluginUUID":
					        id = global::calleNo.My.MyProject.Application.CommandLineArgs[(checked(i + 1))];
					        break;
			        }
			        checked
			        {
				        ++i;
			        }
		        }
		        int processId = Process.GetCurrentProcess().Id;
		        // The file is written only when all three values are non-empty. For example, -port
		        // 28196 produces a line starting with "28196,".
		        if (!(string.IsNullOrEmpty(port) | string.IsNullOrEmpty(id) | string.IsNullOrEmpty(registerEvent)))
			        System.IO.File.WriteAllText(m_Path, port + "," + id + "," + registerEvent + "," + Conversions.ToString(processId));
		        else
			        Console.WriteLine("One or more properties are invalid.");

		        Process[] processesByName = Process.GetProcessesByName("StreamDeck");
		        if (processesByName != null && processesByName.Length > 0)
		        {
			        // Only the first process returned is awaited, even if several share the name.
			        processesByName[0].WaitForExit();
		        }
		        else
		        {
			        Console.ReadLine();
		        }

		        Console.WriteLine("Exiting...");
	        }
	        catch (Exception projectError)
	        {
		        ProjectData.SetProjectError(projectError);
		        Console.WriteLine(projectError.ToString());
		        ProjectData.ClearProjectError();
	        }
        }
    }

}
