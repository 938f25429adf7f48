/*
 * Wraps a C# script body in the Run method of a generated Script class that implements IScript,
 * compiles it in memory with the CodeDom C# provider and hands out an instance. The constructor
 * stores the script, and Compile builds the full source in the code buffer and keeps the resulting
 * assembly. Script reads that assembly, so it must follow a successful Compile. On compile errors,
 * the error list and the whole generated source are written to the console instead.
 */
using System;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;

using Microsoft.CSharp;



namespace ScriptCompiler
{
	public class CSharpCompiler
	{
		private StringBuilder code = new StringBuilder();
		private string script = "";
		
		public string Code
		{ 
			get{return code.ToString();}
			set{code.Append(value);}
		}
		
		private Assembly dynamicAssembly; 

		public CSharpCompiler(string script)
		{			
			this.script = script;
		}
	        	
		public bool Compile()
		{
			code.Append("using System;\n" +
				"using System.Collections;\n");
			code.Append("\nnamespace ScriptCompiler" +
				"\n{");
			code.Append("\n\tpublic class Script:IScript{");
			code.Append("\n\t\tpublic Script(){}");
			code.Append("\n\t\tpublic void Run(){");
			code.Append(script);
			code.Append("\n\t\t}");
			code.Append("\n\t}");
			code.Append("\n}");
			
			ICodeCompiler comp = new CSharpCodeProvider().CreateCompiler();
			CompilerParameters param = new CompilerParameters();

			param.ReferencedAssemblies.Add("System.dll");
			// The generated class implements IScript, which is defined in this executable, so the
			// compiler needs it as a reference.
			param.ReferencedAssemblies.Add("ScriptCompiler.exe");

			param.GenerateInMemory = true;
			CompilerResults result = comp.CompileAssemblyFromSource(param, code.ToString());

			if(result.Errors.HasErrors)
			{
				string text = result.Errors.Count.ToString() + " Errors:" ;
				for (int x = 0; x < result.Errors.Count; x++)
				{
					text = text + "\r\nLine: " + result.Errors[x].Line.ToString() + " - " + 
					result.Errors[x].ErrorText;
				}
				// Reported line numbers count the wrapper lines, so the full generated source is
				// printed to map them back to the script.
				text = text + "\r\n" + code;
				Console.Out.Write(text);
				return false ;
			}
			else
			{
				dynamicAssembly = result.CompiledAssembly;
				return true;
			}
		}

		/// <summary>
		/// Needs a prior Compile that returned true, or dynamicAssembly is still null; the type
		/// name matches the namespace and class that Compile writes.
		/// </summary>
		public IScript Script()
		{
			return (IScript)dynamicAssembly.CreateInstance("ScriptCompiler.Script");
		}
	}
}
