/*
 * Console entry point that reads the file named by the first argument and picks the C# or VB.NET
 * wrapper by its .scs or .svb extension. It then compiles the file and, if that succeeds, runs the
 * script.
 */
using System;
using System.IO;

namespace ScriptCompiler
{
	class ScriptCompiler
	{
		// The entry point for the application.
		[STAThread]
		static void Main(string[] args)
		{
			// With no arguments, the program ends at once without the ENTER prompt.
			if (args.Length > 0)
			{
				string path = args[0];
				FileInfo f = new FileInfo(path);
				if (f.Exists)
				{
					string script = ReadFile(path);
					// The comparison is exact and case-sensitive, and a file with any other
					// extension is read but never compiled.
					if (f.Extension == ".scs")
					{
						CSharpCompiler cCompiler = new CSharpCompiler(script);
						if (cCompiler.Compile())
						{
							IScript s = cCompiler.Script();
							s.Run();
						}
					}
					else if (f.Extension == ".svb")
					{
						VBNetCompiler vCompiler = new VBNetCompiler(script);
						if (vCompiler.Compile())
						{
							IScript s = vCompiler.Script();
							s.Run();
						}
					}
				}
				System.Console.Out.WriteLine("Press ENTER to quit");
				System.Console.Read();
			}
		}

		/// <summary>
		/// Prints the exception and returns an empty string when reading fails, so the caller goes
		/// on and compiles an empty Run body.
		/// </summary>
		static private string ReadFile(string path)
		{
			string text = "";
			try
			{
				StreamReader reader = new StreamReader(path);
				text = reader.ReadToEnd();
				reader.Close();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace);
			}
			return text;
		}
	}
}
