/*
 * Contract the generated Script classes implement, so the host can call Run.
 */
namespace ScriptCompiler
{
	public interface IScript
	{
		void Run();
	}
}
