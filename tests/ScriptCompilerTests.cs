/*
 * Drives the built program end to end: each test writes a script into the temp folder, runs the
 * program on its quoted path and compares the captured standard output, which is the only result
 * checked.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ScriptCompiler.Tests
{
	public class ScriptCompilerTests
	{
		// Runs the built program as a user does, in its own folder, with standard input closed.
		static string Run(string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "ScriptCompiler.exe " + arguments);
			info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			Process process = Process.Start(info);
			// Input is closed before output is read, so the program sees end of input rather than
			// an open pipe.
			process.StandardInput.Close();
			// Reading all output before waiting keeps a full output pipe from blocking the child
			// while the test waits for exit.
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}

		static string Script(string name, string text)
		{
			string path = Path.Combine(Path.GetTempPath(), name);
			File.WriteAllText(path, text);
			// The quotes keep a temp path that contains spaces as one argument.
			return "\"" + path + "\"";
		}

		static int Count(string text, string part)
		{
			// Splitting gives one more piece than there are matches: "a-b-c" split on "-" gives
			// three pieces, so the count is two.
			return text.Split(new string[] { part }, StringSplitOptions.None).Length - 1;
		}

		[Fact]
		public void CSharpScriptRuns()
		{
			string output = Run(Script("sum.scs", "int a = 2;\nint b = 3;\nConsole.WriteLine(\"sum \" + (a + b));"));
			Assert.Equal("sum 5\nPress ENTER to quit\n", output);
		}

		[Fact]
		public void VBScriptRuns()
		{
			string output = Run(Script("product.svb", "Dim x As Integer = 6\nConsole.WriteLine(\"product \" & (x * 7))"));
			Assert.Equal("product 42\nPress ENTER to quit\n", output);
		}

		[Theory]
		[InlineData("errors.scs", "foo();\nbar();", 8, "public class Script:IScript{", "bar();\n\t\t}\n\t}\n}")]
		[InlineData("errors.svb", "foo()\nbar()", 9, "Public Class Script", "End Class\nEnd Namespace")]
		public void ErrorsReportEachLineAndTheSourceOnce(string name, string script, int line, string header, string end)
		{
			string output = Run(Script(name, script));
			// The two one-line statements must give errors on consecutive source lines, and the
			// header must appear once.
			Assert.StartsWith("2 Errors:\r\nLine: " + line + " - ", output);
			Assert.Contains("\r\nLine: " + (line + 1) + " - ", output);
			Assert.Equal(1, Count(output, header));
			Assert.EndsWith(end + "Press ENTER to quit\n", output);
		}

		[Fact]
		public void MissingPathOrOtherExtensionRunsNothing()
		{
			Assert.Equal("Press ENTER to quit\n", Run("missing.scs"));
			Assert.Equal("Press ENTER to quit\n", Run(Script("other.txt", "Console.WriteLine(\"ran\");")));
			// With an empty argument, even the quit prompt is absent.
			Assert.Equal("", Run(""));
		}
	}
}
