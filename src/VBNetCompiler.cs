/*
 * Wraps a VB.NET script body in the Run method of a generated Script class that implements
 * IScript, compiles it in memory with the CodeDom VB provider and hands out an instance. The
 * constructor stores the script, and Compile builds the source in the code buffer and keeps the
 * resulting assembly. Script reads that assembly, so it must follow a successful Compile. On
 * compile errors, the error list and the generated source are written to the console.
 */
using System;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;

using Microsoft.VisualBasic;


namespace ScriptCompiler
{
	public class VBNetCompiler
	{
		private StringBuilder code = new StringBuilder();
		private string script = "";
		
		public string Code
		{ 
			get{return code.ToString();}
			set{code.Append(value);}
		}
		
		private Assembly dynamicAssembly; 

		public VBNetCompiler(string script)
		{			
			this.script = script;
		}
	        	
		public bool Compile()
		{
			code.Append("Imports System\nImports System.Collections\n" );
			code.Append("\nNamespace ScriptCompiler\n" );
			// VB needs the Implements clause on its own line after the Class statement, hence the
			// line break before it.
			code.Append("\n\tPublic Class Script\nImplements IScript" );
			code.Append("\n\t\tPublic Sub Run() Implements IScript.Run\n");
			code.Append(script);
			code.Append("\nEnd Sub" );
			code.Append("\n\tEnd Class" );
			code.Append("\nEnd Namespace");
			
			
			ICodeCompiler comp = new VBCodeProvider().CreateCompiler();
			CompilerParameters param = new CompilerParameters();

			param.ReferencedAssemblies.Add("System.dll");
			// The generated class implements IScript from this executable, so the compiler needs
			// it as a reference.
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
				return false;
			}
			else
			{
				dynamicAssembly = result.CompiledAssembly;
				return true;
			}
		}

		/// <summary>
		/// Needs a prior Compile that returned true, or dynamicAssembly is null; the name matches
		/// the Namespace and Class lines that Compile writes.
		/// </summary>
		public IScript Script()
		{
			return (IScript)dynamicAssembly.CreateInstance("ScriptCompiler.Script");
		}
	}
}
