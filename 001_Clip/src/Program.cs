using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;

namespace  Clip
{
	public  class App
	{
		// wee need to run in a STA thread to get the right results
		[STAThread]
		private static int Main(string[] args)
		{
			// Exit code is 1 when files went to the clipboard and 0 when none did, the reverse of
			// the usual success code.
			int result = 0;
			Console.Write("running Clip");

			// files to place in clipboard
			var files = new System.Collections.Specialized.StringCollection();
			// files
			foreach (string s in args)
			{
				// if selected item is an existing folder
				if(Directory.Exists(s))
				{
					// check the folder for any files and get their paths
					foreach (var item in Directory.GetFiles(s))
					{
						// add file path to 'files' collection
						files.Add(item);
					}
					// Folder contents are added without the folder itself; GetFiles lists only the
					// files directly inside it, so subfolders and their files are never included.
					continue;
				}
				// a path that is neither a folder nor an existing file is skipped
				if(!File.Exists(s))
					continue;
				// check if full path is present
				string destfile = Path.IsPathRooted (s) ?  s : Directory.GetCurrentDirectory() + @"\" + s;
				// add file path to 'files' collection
				files.Add(destfile);
			}

			// check to see if user selected
			if(files.Count > 0)
			{
				// pass 'files' collection to the clipboard
				Clipboard.SetFileDropList(files);
				Console.Write("Es wurden Dateien gefunden, sie wurden in die Zwischenablage kopiert.");
				result = 1;
			}
			else
			{
				Console.Write("Es wurden keine Dateien gefunden um sie in die Zwischenablage zu kopieren.");
			}

			return result;
		}
	}
}
